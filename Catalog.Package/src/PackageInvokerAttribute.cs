/*
 * Marks a class with the id, SIN, MIN and User flag that DataPackage.AddInvoker<T>() reads to
 * register it as an invoker. Only one attribute is allowed per class, and subclasses inherit it.
 */
using System;

namespace Catalog.Package
{

    /// <summary>
    /// Because AllowMultiple is false, the SingleOrDefault lookup in AddInvoker&lt;T&gt;() cannot
    /// meet more than one attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class PackageInvokerAttribute : Attribute
    {
        #region Field(s)

        private string __id;
        private string __name;

        private int __sin;
        private int __min; 

        private bool __user; 

        #endregion 

        #region Init

        public PackageInvokerAttribute(string id, int sin, int min = 0, bool user = true)
        {
            // A null id becomes empty, which AddInvoker<T>() treats as missing, returning null.
            __id = id == null ? string.Empty : id;

            __sin = sin;
            __min = min; 

            __user = user; 
        }

        #endregion 

        #region Properties

        public string Id
        {
            get
            {
                return __id; 
            }
        }

        /// <summary>
        /// AddInvoker&lt;T&gt;() does not read Name.
        /// </summary>
        public string Name
        {
            get
            {
                return __name; 
            }
            set
            {
                __name = value; 
            }
        }

        public int SIN
        {
            get
            {
                return __sin; 
            }
        }

        public int MIN
        {
            get
            {
                return __min; 
            }
            set
            {
                __min = value; 
            }
        }

        /// <summary>
        /// Defaults to true, which makes AddInvoker&lt;T&gt;() record the marked class as the
        /// invoker's type.
        /// </summary>
        public bool User
        {
            get
            {
                return __user; 
            }
            set
            {
                __user = value; 
            }
        }

        #endregion 
    }
}
