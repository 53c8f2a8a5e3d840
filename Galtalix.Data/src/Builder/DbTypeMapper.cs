/*
 * Maps CLR types to ADO.NET DbType values. The static constructor creates one instance per
 * supported type, then reflects over the class's own public static fields and copies each
 * instance's SystemType and DbType pair into a private dictionary. Find is the only lookup path:
 * it strips Nullable<T> down to its underlying type, reads that dictionary, and falls back to
 * DbType.String for any type it does not list.
 */
#region Imported Types

using System;
using System.Reflection;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlTypes;


#endregion

namespace Galtalix.Data.Builder
{
    internal sealed class DbTypeMapper
    {
        /// <summary>
        /// Gets system type
        /// </summary>
        public Type SystemType
        {
            get { return __systype; }
        }

        /// <summary>
        /// Gets dbtype
        /// </summary>
        public DbType DbType
        {
            get { return __dbtype; }
        }

        public static readonly DbTypeMapper Single;
        public static readonly DbTypeMapper Double;
        public static readonly DbTypeMapper Int64;
        public static readonly DbTypeMapper Uint64;
        public static readonly DbTypeMapper Int32;
        public static readonly DbTypeMapper UInt32;
        public static readonly DbTypeMapper Int16;
        public static readonly DbTypeMapper UInt16;
        public static readonly DbTypeMapper String;
        public static readonly DbTypeMapper CharArray;
        public static readonly DbTypeMapper Char;
        public static readonly DbTypeMapper Boolean;
        public static readonly DbTypeMapper Binary;
        public static readonly DbTypeMapper Binary2;
        public static readonly DbTypeMapper Byte;
        public static readonly DbTypeMapper DateTime;
        public static readonly DbTypeMapper DateTimeOffset;
        public static readonly DbTypeMapper Decimal;
        public static readonly DbTypeMapper TimeSpan;
        public static readonly DbTypeMapper Guid;

        private static readonly IDictionary<Type, DbType> __lookup1;

        static DbTypeMapper()
        {
            Single = new DbTypeMapper(typeof(float), DbType.Single);
            Double = new DbTypeMapper(typeof(double), DbType.Double);
            Int64 = new DbTypeMapper(typeof(long), DbType.Int64);
            // Unsigned types map to signed DbTypes: uint goes to Int64 and ushort to Int32, one
            // size up, while ulong shares Int64 with long.
            Uint64 = new DbTypeMapper(typeof(ulong), DbType.Int64);
            Int32 = new DbTypeMapper(typeof(int), DbType.Int32);
            UInt32 = new DbTypeMapper(typeof(uint), DbType.Int64);
            Int16 = new DbTypeMapper(typeof(short), DbType.Int16);
            UInt16 = new DbTypeMapper(typeof(ushort), DbType.Int32);
            String = new DbTypeMapper(typeof(string), DbType.String);
            // char[] and char both map to String, which is also the fallback that Find uses.
            CharArray = new DbTypeMapper(typeof(char[]), DbType.String);
            Char = new DbTypeMapper(typeof(char), DbType.String);
            Boolean = new DbTypeMapper(typeof(bool), DbType.Boolean);
            Binary = new DbTypeMapper(typeof(byte[]), DbType.Binary);
            // List<byte> maps to Binary just like byte[].
            Binary2 = new DbTypeMapper(typeof(List<byte>), DbType.Binary);
            Byte = new DbTypeMapper(typeof(byte), DbType.Byte);
            DateTime = new DbTypeMapper(typeof(System.DateTime), DbType.DateTime);
            DateTimeOffset = new DbTypeMapper(typeof(System.DateTimeOffset), DbType.DateTimeOffset);
            Decimal = new DbTypeMapper(typeof(decimal), DbType.Decimal);
            TimeSpan = new DbTypeMapper(typeof(System.TimeSpan), DbType.Time);
            Guid = new DbTypeMapper(typeof(System.Guid), DbType.Guid);

            // Every public static field must already be assigned at this point. An unassigned
            // field reads as null and is skipped by the null check, so its type would silently
            // fall back to String.
            __lookup1 = new Dictionary<Type, DbType>();

            foreach (FieldInfo fi in typeof(DbTypeMapper).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // The object argument is ignored for static fields. The private __lookup1 field is
                // excluded by the Public filter, and the as cast skips any field that is not a
                // DbTypeMapper.
                DbTypeMapper tm = fi.GetValue(typeof(DbTypeMapper)) as DbTypeMapper;
                if (tm != null)
                {
                    // Two fields with the same SystemType would make Add throw ArgumentException
                    // inside the type initializer.
                    __lookup1.Add(tm.SystemType, tm.DbType);
                }
            }
        }

        private readonly Type __systype;
        private readonly DbType __dbtype;

        private DbTypeMapper(Type systype, DbType dbtype)
        {
            __systype = systype;
            __dbtype = dbtype;
        }

        public static DbType Find(Type type)
        {
            // type must not be null. For int? the generic argument int is used, so
            // Find(typeof(int?)) returns DbType.Int32.
            if (type.IsGenericType && typeof(Nullable<>) == type.GetGenericTypeDefinition())
            {
                type = type.GetGenericArguments().ElementAt(0);
            }

            if (__lookup1.ContainsKey(type))
            {
                return __lookup1[type];
            }
            
            // Types with no entry, such as object or any enum type, are treated as strings.
            return DbType.String;
        }

        
    }
}
