using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Galtalix.Core;
using Feather.Core.Data;
namespace Feather.Core.SetUp
{
    /// <summary>
    /// 타입 정의에 대한 정의자
    /// </summary>
    [Serializable]
    [XmlType("type_def", Namespace = "http://lwf.example/1.0.0.0")]
    public abstract class TypeDefinition : CoreObject
    {
        /// <summary>
        /// 초기화 하는, <see cref="TypeDefinition"/> 클래스의 인스턴스를 생성합니다.
        /// </summary>
        protected TypeDefinition()
        {}

        /// <summary>
        /// <paramref name="type"/>에 대한 타입 정의자를 초기화 하는, <see cref="TypeDefinition"/> 클래스의 인스턴스를 생성합니다.
        /// </summary>
        /// <param name="type">타입 정의자 초기화 정보자</param>
        protected TypeDefinition(Type type)
        {
            // The type name, assembly file name and directory are recorded so GetObjectType can
            // reload the type later from disk.
            Type = type.FullName;
            File = (CData)Path.GetFileName(type.Assembly.CodeBase);
            // CodeBase is a file URI; Uri.LocalPath turns it back into a local path, then its directory is taken.
            ProbingPath = (CData)Path.GetDirectoryName(new Uri(type.Assembly.CodeBase).LocalPath);
        }

        protected TypeDefinition(CoreObject o)
            : base(o)
        {}

        /// <summary>
        /// 식별되는<see cref="System.Type"/> 반환합니다.
        /// 식별 타입을 찾지 못한 경우, <c>null</c> 를 반환합니다.
        /// </summary>
        /// <returns>식별되는 <see cref="System.Type"/></returns>
        public Type GetObjectType()
        {
            // Returns null without attempting a load when the type name is empty or the assembly
            // file is missing.
            if (string.IsNullOrEmpty(Type) || !System.IO.File.Exists(GetAbsoluteFilePath())) return null;

            try
            {
                var asm = Assembly.LoadFrom(GetAbsoluteFilePath());
                if (null != asm)
                {
                    // throwOnError makes a missing type throw; the catch below turns that, and any
                    // load failure, into null.
                    return asm.GetType(Type, true /* throws exception if not found */, false /* case sensitive */);
                }
            }
            catch (Exception)
            {}

            return null;
        }

        /// <summary>
        /// 식별되는 <see cref="Type"/> 에 대한 절대 파일 경로를 반환합니다.
        /// </summary>
        /// <returns>식별되는 <see cref="Type"/> 에 대한 절대 파일 경로</returns>
        public string GetAbsoluteFilePath()
        {
            // A relative or empty ProbingPath is resolved against the current working directory.
            var probingPath = (string)ProbingPath;
            return Path.Combine(string.IsNullOrEmpty(probingPath) ? Directory.GetCurrentDirectory() : Path.GetFullPath(probingPath), (string)File);
        }

        /// <summary>
        /// 타입 정의자 식별자를 참조 또는 설정합니다.
        /// </summary>
        [XmlAttribute("id")]
        public string Id
        {
            get { return Storage.SetWhenNull("id", string.Empty).Get<string>("id"); }
            set { Storage.Set("id", value); }
        }

        /// <summary>
        /// 대상 타입의 METADATA를 포함한, 타입에 대한 정규화된 이름을 참조 또는 설정합니다.
        /// </summary>
        [XmlElement("type", Order = 1)]
        public string Type
        {
            get { return Storage.Get<string>("type"); }
            set { Storage.Set("type", value); }
        }

        /// <summary>
        /// 대상 타입이 정의되어 있는 어셈블리 파일의 파일 이름을 참조 또는 설정합니다.
        /// </summary>
        [XmlElement("file", Order = 2)]
        public CData File
        {
            // When nothing is stored this returns an empty CData, so GetAbsoluteFilePath still has
            // a value to combine.
            get { return Storage.Get<CData>("file", (CData)string.Empty); }
            set { Storage.Set("file", value); }
        }

        /// <summary>
        /// 대상 타입이 로드될 경로(<seealso cref="Path"/>)를 참조 또는 설정합니다.
        /// </summary>
        [XmlElement("path", Order = 3)]
        public CData ProbingPath
        {
            get { return Storage.Get<CData>("path", (CData)string.Empty); }
            set { Storage.Set("path", value); }
        }
    }
}
