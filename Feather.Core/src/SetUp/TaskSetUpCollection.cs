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
    /// 작업(Task) 에 대한 설정 정의자에 대한 컬렉션
    /// </summary>
    [Serializable]
    [XmlType("tasks", Namespace = "http://lwf.example/1.0.0.0")]
    public sealed class TaskSetUpCollection : Collection<TaskSetUp>, ICloneable
    {
        /// <summary>
        /// 작업(Task) 에 대한 설정 정의자에 대한 컬렉션을 초기화 하는, <see cref="TaskSetUpCollection"/> 클래스의 인스턴스를 생성합니다.
        /// </summary>
        public TaskSetUpCollection()
        {}

        /// <summary>
        /// 작업(Task) 에 대한 설정 정의자에 대한 컬렉션을 초기화 하는, <see cref="TaskSetUpCollection"/> 클래스의 인스턴스를 생성합니다.
        /// </summary>
        /// <param name="list">초기화 정보자</param>
        public TaskSetUpCollection(IList<TaskSetUp> list)
            : base(list)
        {}

        /// <summary>
        /// 현재 컬렉션에 대한 복제본을 생성혀 반환힙니다.
        /// </summary>
        /// <returns>현재 컬렉션에 대한 복제본</returns>
        public object Clone()
        {
            // A deep copy: each task is cloned, so editing the copy leaves the original tasks
            // untouched.
            return new TaskSetUpCollection(Items.Select(i => i.Clone() as TaskSetUp).ToList());
        }
    }
}
