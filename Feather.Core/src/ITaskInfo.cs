using System;

namespace Feather.Core
{
    /// <summary>
    /// 작업을 표현하는 인터페이스압니다.
    /// </summary>
    public interface ITaskInfo
    {
        /// <summary>
        /// 작업이 실행되는 서버의 이름입니다.
        /// </summary>
        String ServerName { get; }

        /// <summary>
        /// 작업의 이름입니다.
        /// </summary>
        /// <example>
        /// 일반적으로 작업을 구분하기 위한 목적으로 고유한 문자열을 부여합니다.
        /// </example>
        String Name { get; }

        /// <summary>
        /// 작업의 타입입니다.
        /// </summary>
        /// <example>
        /// 어떤 SetUp 인터페이스로 작업정보를 변환해야 하는지 알려줍니다.이를 위해 문자열을 
        /// Net 네임스페이스 클래스 타입의 이름에 대응시킵니다.
        /// </example>
        String Type { get; }

        /// <summary>
        /// 작업의 적요입니다.
        /// </summary>
        String Description { get; }
    }
}
