/*
 * Carries a code and a from/to version pair, readable both as a range and, through IVersionData,
 * as a single version that maps to the from value.
 */
namespace Catalog.Service
{
    using Catalog.Core;
    using System;

    [Serializable]
    public sealed class RangedDataRequest : IRangeVersionData, IVersionData, ICloneable
    {
        #region - Fields -

        private string __code;
        private int __ver1;
        private int __ver2;

        #endregion

        #region -  Constructors  -

        public RangedDataRequest()
        { 
        }

        public RangedDataRequest(string code, int ver1, int ver2)
	    {
            __code = code;
            __ver1 = ver1;
            __ver2 = ver2;
	    }

        #endregion

        #region -  Overrides  -

        public override string ToString()
        {
 	        return string.Format("{0} | from {1} | to {2}", __code, __ver1, __ver2);
        }

        #endregion

        #region -  Methods  -

        public object Clone()
        {
            // A shallow copy yields an independent request, because the fields are a string and
            // two ints.
            return this.MemberwiseClone();
        }

        #endregion

        #region -   Properties   -

        public int FromVersion
        {
            get { return __ver1; }
            set { __ver1 = value; }
        }

        public int ToVerion
        {
            get { return __ver2; }
            set { __ver2 = value; }
        }

        public bool HasToVersion
        {
            // True only for a real upper bound above the start: (2, 5) gives true, while (2, -1)
            // and (3, 3) give false.
            get { return (-1 < __ver2) && (__ver1 < __ver2); }
        }

        #endregion

        /// <summary>
        /// Reads and writes the same field as FromVersion, so setting one changes the other.
        /// </summary>
        int IVersionData.Version
        {
            get { return __ver1; }
            set { __ver1 = value; }
        }

        public string Code
        {
            get { return __code; }
        }
    }
}
