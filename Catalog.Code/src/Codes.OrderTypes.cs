/*
 * Two fixed code sets, order processing status and order type. Each property looks up one code in
 * its category's rows on every read and returns null when that code was not loaded.
 */
using System.Collections.Generic;

namespace Catalog.Code
{
    public sealed class OrderProcStatusCodes : AbstractCodeTypes
    {
        /// <summary>
        /// Internal, so instances are created inside this assembly, as CatalogCodes.Initialize
        /// does.
        /// </summary>
        internal OrderProcStatusCodes(string category, ICollection<CodeInfo> collection) : base(category, collection) { }

        public CodeInfo None { get { return ByCode("000"); } }
        public CodeInfo Valid { get { return ByCode("100"); } }
        public CodeInfo Invalid { get { return ByCode("200"); } }
        public CodeInfo NonReg { get { return ByCode("300"); } }
    }

    public sealed class OrderTypeCodes : AbstractCodeTypes
    {
        internal OrderTypeCodes(string category, ICollection<CodeInfo> collection) : base(category, collection) { }

        public CodeInfo None { get { return ByCode("000"); } }
        public CodeInfo AOS { get { return ByCode("100"); } }
        public CodeInfo NonAOS { get { return ByCode("200"); } }
        public CodeInfo UpdateRequest { get { return ByCode("300"); } }
        public CodeInfo Stock { get { return ByCode("400"); } }
    }
}
