/*
 * Wraps the scheduler status category with named accessors for fixed status codes and predicates
 * that match against them. Each accessor calls ByCode on every access, and nothing is cached here.
 * Each predicate compares a raw code string with one of those entries through IsCode, passing
 * Types.Code as the match kind.
 */
using System.Collections.Generic;

namespace Catalog.Code
{
    /// <summary>
    /// Sealed, and built from a category name and its entries, which go straight to the base class.
    /// </summary>
    public sealed class SchedulerStatusTypes : AbstractCodeTypes
    {
        public SchedulerStatusTypes(string category, ICollection<CodeInfo> collection)
            : base(category, collection) {}

        // Properties
        public CodeInfo None           { get { return ByCode("100"); } }
        public CodeInfo Wait           { get { return ByCode("101"); } }
        public CodeInfo PrepareSending { get { return ByCode("102"); } }
        public CodeInfo Sending        { get { return ByCode("103"); } }
        public CodeInfo SendCompleted  { get { return ByCode("201"); } }
        public CodeInfo ScheduleMerged { get { return ByCode("301"); } }
        public CodeInfo PartialFailed  { get { return ByCode("901"); } }
        public CodeInfo ProcFailed     { get { return ByCode("902"); } }

        // Methods
        public bool IsWait          (string code) { return IsCode(Wait          , code, Types.Code); }
        public bool IsPrepareSending(string code) { return IsCode(PrepareSending, code, Types.Code); }
        public bool IsSending       (string code) { return IsCode(Sending       , code, Types.Code); }
        public bool IsSendCompleted (string code) { return IsCode(SendCompleted , code, Types.Code); }
        /// <summary>
        /// PartialFailed and ProcFailed have separate predicates, so a caller who wants any failure
        /// must test both.
        /// </summary>
        public bool IsPartialFailed (string code) { return IsCode(PartialFailed , code, Types.Code); }
        public bool IsProcFailed    (string code) { return IsCode(ProcFailed    , code, Types.Code); }
    }
}
