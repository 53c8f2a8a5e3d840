using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using Galtalix.Core;
using Feather.Core.Data;
namespace Feather.Core.SetUp
{
    /// <summary>
    /// 타입 정의에 대한 정의자에 대한 컬렉션
    /// </summary>
    [Serializable]
    [XmlType("type_defs", Namespace = "http://lwf.example/1.0.0.0")]
    public sealed class TypeDefinitionCollection : Collection<TypeDefinition>, ICloneable
    {
        /// <summary>
        /// 타입 정의에 대한 정의자에 대한 컬렉션을 초기화 하는, <see cref="TypeDefinitionCollection"/> 클래스의 인스턴스를 생성합니다.
        /// </summary>
        public TypeDefinitionCollection()
        {}

        /// <summary>
        /// <paramref name="list"/>에서 구성되는 타입 정의에 대한 정의자에 대한 컬렉션을 초기화 하는, <see cref="TypeDefinitionCollection"/> 클래스의 인스턴스를 생성합니다.
        /// </summary>
        /// <param name="list">타입 정의에 대한 정의자에 대한 컬렉션을 초기화 하는 정보자</param>
        public TypeDefinitionCollection(IList<TypeDefinition> list)
            : base(list)
        {}

        /// <summary>
        /// <paramref name="id"/>에 해당하는 타입 정의에 대한 정의자를 찾습니다.
        /// </summary>
        /// <param name="id">식별자</param>
        /// <returns>찾아진 타입 정의에 대한 정의자</returns>
        public TypeDefinition FindType(string id)
        {
            // An item with a null Id throws here. A null id matches nothing and returns null.
            return Items.FirstOrDefault(i => i.Id.Equals(id, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// 현재 컬렉션에 대한 복제본을 생성혀 반환힙니다.
        /// </summary>
        /// <returns>현재 컬렉션에 대한 복제본</returns>
        public object Clone()
        {
            // Each element is cloned so the copy shares no definitions with the original.
            return new TypeDefinitionCollection(Items.Select(i => i.Clone() as TypeDefinition).ToList());
        }
    }
}
