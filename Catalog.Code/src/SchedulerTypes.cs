/*
 * Wraps the scheduler type category with named accessors for its three scheduling codes and one
 * predicate for each of those codes.
 */
using System.Collections.Generic;

namespace Catalog.Code
{
    public sealed class SchedulerTypes : AbstractCodeTypes
    {
        public SchedulerTypes(string category, ICollection<CodeInfo> collection)
            : base(category, collection) { }

        // Properties
        public CodeInfo JIT       { get { return ByCode("101"); } }
        public CodeInfo Scheduled { get { return ByCode("102"); } }
        public CodeInfo Periodic  { get { return ByCode("103"); } }

        // Methods
        public bool IsJIT      (string code) { return IsCode(JIT      , code, Types.Code); }
        /// <summary>
        /// Each predicate compares the caller's code with the entry that ByCode returns, passing
        /// Types.Code to IsCode as the match kind.
        /// </summary>
        public bool IsScheduled(string code) { return IsCode(Scheduled, code, Types.Code); }
        public bool IsPeriodic (string code) { return IsCode(Periodic , code, Types.Code); }
    }
}
