/*
 * Wraps the user type category with named accessors and paired predicates for four user codes.
 * Each string overload returns false for null or empty input. Otherwise it looks the code up
 * through ByCode and passes the resulting entry to the matching CodeInfo overload.
 */
using System.Collections.Generic;

namespace Catalog.Code
{
    public sealed class UserTypes : AbstractCodeTypes
    {
        public UserTypes(string category, ICollection<CodeInfo> collection)
            : base(category, collection) { }

        public CodeInfo Torvelin     { get { return ByCode("101"); } }
        public CodeInfo ShipOwner { get { return ByCode("102"); } }
        public CodeInfo IMO       { get { return ByCode("103"); } }
        public CodeInfo Ship      { get { return ByCode("104"); } }

        public bool IsTorvelin(CodeInfo info) { return IsCode(info, "101", Types.Code); }
        /// <summary>
        /// For example, IsTorvelin("101") calls ByCode("101") and then checks that entry against
        /// "101" through IsCode. An empty string returns false without any lookup.
        /// </summary>
        public bool IsTorvelin(string code) { return string.IsNullOrEmpty(code) ? false : IsTorvelin(ByCode(code)); }

        public bool IsShipOwner(CodeInfo info) { return IsCode(info, "102", Types.Code); }
        public bool IsShipOwner(string code) { return string.IsNullOrEmpty(code) ? false : IsShipOwner(ByCode(code)); }

        public bool IsIMO(CodeInfo info) { return IsCode(info, "103", Types.Code); }
        public bool IsIMO(string code) { return string.IsNullOrEmpty(code) ? false : IsIMO(ByCode(code)); }

        public bool IsVessel(CodeInfo info) { return IsCode(info, "104", Types.Code); }
        public bool IsVessel(string code) { return string.IsNullOrEmpty(code) ? false : IsVessel(ByCode(code)); }
    }
}
