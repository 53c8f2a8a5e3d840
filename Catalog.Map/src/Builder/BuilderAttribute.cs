/*
 * Defines a class-level marker attribute, allowed once per class and inherited by subclasses. It
 * carries a group name fixed at construction and an optional type name that defaults to null and
 * can be reassigned later.
 */
using System;

namespace Catalog.Map.Builder
{
    /// <summary>
    /// 그룹 명칭(코드)
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class BuilderAttribute
        : Attribute
    {
        string __gname, __type;

        /// <summary>
        /// <see cref="BuilderAttribute"/>
        /// </summary>
        public BuilderAttribute(string gname, string type = null)
        {
            __gname = gname;
            __type = type;
        }

        /// <summary>
        /// 그룹명
        /// </summary>
        public string GroupName { get { return __gname; } }

        /// <summary>
        /// 타입명
        /// </summary>
        public string Type { get { return __type; } set { __type = value; } }
    }
}
