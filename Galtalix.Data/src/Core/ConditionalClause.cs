/*
 * Base for SQL condition clauses that hold a copied column, an array of values and an optional
 * tree of child clauses. Prepare walks that tree and gives every value a ClauseParameter, drawing
 * unique indexes from one shared counter so that names do not collide across the tree. Subclasses
 * render SQL through CreateText, and Text and ToString rebuild that text on each call.
 * ParameterName looks up the prepared parameters, so it returns names only after Prepare.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Galtalix.Data.Builder;
using Galtalix.Data.Columns;
using System.ComponentModel;

namespace Galtalix.Data.Core
{
    [Serializable]
    public abstract class ConditionalClause: IDisposable, IDBColumnText, ICloneable
    {
        DBColumn __column;
        object[] __values;

        IList<ConditionalClause> __caluses = new List<ConditionalClause>();
        IList<ClauseParameter> __parameters = new List<ClauseParameter>();

        protected abstract StringBuilder CreateText(StringBuilder query);
        protected abstract object Clone();

        protected ConditionalClause(DBColumn column, object[] values)
        {
            // With a null column the clause keeps no column and no values, and members that use
            // the column cannot be used.
            if (null == column) return;

            // The column is cloned and its alias cleared so the clause renders the bare column
            // without changing the caller's column.
            __column = (((ICloneable)column).Clone() as DBColumn);
            __column.ColumnAliasName = "";
            __values = values;
            // Failures of the subclass value hook are only traced, so construction still succeeds
            // with the raw values.
            try
            {
                InitializeValues(__values);
            }
            catch (Exception fe)
            {
                Trace.WriteLine(fe.ToString());
                Trace.WriteLine(fe.StackTrace);
            }
        }

        protected virtual void InitializeValues(object[] values) { }
        /// <summary>
        /// Gives each value an ordinal and the next unique index, then recurses into children with
        /// the same list and counter. For example, starting at 0 with two values and one child
        /// holding one value gives indexes 0 and 1 here and 2 in the child.
        /// </summary>
        protected virtual void InitializeParameterNames(IList<ClauseParameter> parameters, ref int uniqueIdx)
        {
            var idx = 0;
            // Clearing first makes repeated Prepare calls rebuild the parameters instead of
            // appending duplicates.
            InnerParameters.Clear();
            foreach (var value in Values)
            {
                var p = new ClauseParameter(this, __column, idx++, uniqueIdx++);
                parameters.Add(p);
                // When a parent passes its own list down, each child also records its own
                // parameters, so the parent's list collects the whole tree.
                if (false == ReferenceEquals(parameters, InnerParameters))
                    InnerParameters.Add(p);
            }

            if (HasChildClauses)
            {
                foreach(var caulse in InnerCaluses)
                    caulse.InitializeParameterNames(parameters, ref uniqueIdx);
            }
        }

        /// <summary>
        /// A clause already present, by Contains, is not added again, but it is still returned so
        /// calls can be chained.
        /// </summary>
        public ConditionalClause AddClause(ConditionalClause clause)
        {
            if (false == InnerCaluses.Contains(clause))
                InnerCaluses.Add(clause);

            return clause;
        }

        public ConditionalClause AddClause(Func<ClauseQuerier, ConditionalClause> func)
        {
            if (null == func) throw new ArgumentNullException("clause");
            // The factory receives the querier of the clause column's container.
            var clause = func(__column.Container.Querier);

            if (false == InnerCaluses.Contains(clause))
                InnerCaluses.Add(clause);

            return clause;
        }

        public bool RemoveClause(ConditionalClause clause)
        {
            return InnerCaluses.Remove(clause);
        }

        public bool ContainsClause(ConditionalClause clause)
        {
            return InnerCaluses.Contains(clause);
        }

        /// <summary>
        /// Removes children and prepared parameters but leaves Values as they are.
        /// </summary>
        public void Clear()
        {
            __caluses.Clear();
            __parameters.Clear();
        }

        public string ParameterName(int ordinal)
        {
            // The lookup matches this clause, the ordinal and the current value with ==, which
            // compares object references. It returns an empty string when nothing is found, for
            // example before Prepare.
            var param = InnerParameters.FirstOrDefault(p => p.Clause == this && p.Ordinal == ordinal && p.Value == Values[ordinal]);
            return (null == param) ? string.Empty : param.QueryParameterName;
        }

        public bool Prepare()
        {
            try
            {
                // A standalone clause numbers its parameters from 0.
                var UniqueID = 0;
                return Prepare(ref UniqueID);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Exceptions are traced and reported as false, so callers must check the result.
        /// </summary>
        public bool Prepare(ref int uniqueIdx)
        {
            try
            {
                InitializeParameterNames(InnerParameters, ref uniqueIdx);
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                return false;
            }
        }

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            // The object can no longer be used after dispose, because the lists, values and column
            // are set to null.
            try
            {
                __caluses.Clear();
                __caluses = null;
            }
            catch
            {
            }
            try
            {
                __parameters.Clear();
                __parameters = null;
            }
            catch
            {
            }
            __values = null;
            __column = null;
        }
        #endregion

        public override string ToString()
        {
            return this.Text;
        }

        public object[] Values
        {
            get { return __values; }
            protected internal set { __values = value; }
        }

        internal string Tag { get; set; }

        /// <summary>
        /// Both collections are read-only wrappers over the live internal lists, so they show later
        /// changes.
        /// </summary>
        public ReadOnlyCollection<ClauseParameter> Parameters { get { return new ReadOnlyCollection<ClauseParameter>(InnerParameters); } }
        public ReadOnlyCollection<ConditionalClause> Clauses { get { return new ReadOnlyCollection<ConditionalClause>(InnerCaluses); } }

        protected internal virtual bool HasChildClauses { get { return 0 < InnerCaluses.Count; } }
        /// <summary>
        /// A bracket is needed when there are child clauses or when the column has a non-blank
        /// name.
        /// </summary>
        protected internal bool RequiresBracket { get { return (HasChildClauses || (false == string.IsNullOrWhiteSpace(__column.ColumnName))); } }
        protected internal IList<ConditionalClause> InnerCaluses { get { return __caluses; } }
        protected internal IList<ClauseParameter> InnerParameters { get { return __parameters; } }
        protected internal SqlQueryBuilder Container { get { return __column.Container; } }
        protected internal DBColumn Column { get { return __column; } }

        protected internal string ColumnText { get { return __column.Text; } }
        public string Text { get { return CreateText(new StringBuilder()).ToString(); } }

        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
