using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace Feather.Core.Net
{
    /// <summary>
    /// 유효성 검사에 대한 결과 정의자
    /// </summary>
    [Serializable]
    public class ValidationResult
    {
        #region 멤버 변수 선언부

        private bool _validity;
        private string _name;
        private List<string> _msg = new List<string>();
        private int _code = 0;
        private object _tag;
        #endregion

        #region 라이프 사이클 선언부

        /// <summary>
        /// 초기화 하는, 클래스의 인스턴스를 생성합니다.
        /// </summary>
        /// <param name="name">대상이 되는 이름</param>
        /// <param name="valid">대상의 유효성 여부</param>
        public ValidationResult(string name, bool valid)
        {
            _name = name;
            _validity = valid;
        }
        #endregion

        #region 정적 메서드 선언부

        /// <summary>
        /// 유효성 성공한 유효성 검사에 대한 결과 정의자을 생성합니다.
        /// </summary>
        /// <param name="name">대상이 되는 이름</param>
        /// <returns>유효성 성공한 유효성 검사에 대한 결과 정의자</returns>
        public static ValidationResult Success(string name)
        {
            return new ValidationResult(name, true);
        }

        /// <summary>
        /// 유효성 실패한 유효성 검사에 대한 결과 정의자을 생성합니다.
        /// </summary>
        /// <param name="name">대상이 되는 이름</param>
        /// <returns>유효성 실패한 유효성 검사에 대한 결과 정의자</returns>
        public static ValidationResult Failure(string name)
        {
            return new ValidationResult(name, false);
        }

        #endregion

        #region 프로퍼티 선언부
        /// <summary>
        /// 유효성이 통과 되었는지의 여부를 지정하는 값을 참조합니다.
        /// </summary>
        public bool Valid { get { return _validity; } }
        /// <summary>
        /// 실패하는 경우, 실패 코드값을 반환합니다.
        /// </summary>
        public int Code { get { return _code; } }
        /// <summary>
        /// 태그(Tag) 값을 반환합니다.
        /// </summary>
        public object Tag { get { return _tag; } }

        /// <summary>
        /// 참조되는 모든 메세지를 반환합니다.
        /// </summary>
        public IList<string> Messages { get { return new ReadOnlyCollection<string>(_msg); } }
        #endregion
        #region 오  버    라    이    드   부

        /// <summary>
        /// 참조 문자열을 반환합니다.
        /// </summary>
        /// <returns>문자열</returns>
        public override string ToString()
        {
            // Example: code 2 with two messages gives "[2]first" then a newline and "second"; no
            // separator follows the code.
            return new System.Text.StringBuilder()
                .AppendFormat("[{0}]", _code)
                .Append(string.Join(Environment.NewLine, _msg))
                .ToString();
        }
        #endregion

        /// <summary>
        /// 참조되는 메세지를 추가합니다.
        /// </summary>
        /// <param name="msg">메세지</param>
        /// <returns>현재 인스턴스</returns>
        public ValidationResult Append(string msg)
        {
            _msg.Add(msg);
            return this;
        }

        /// <summary>
        /// 실패 코드값을 설정합니다.
        /// </summary>
        /// <param name="code">코드값</param>
        /// <returns>현재 인스턴스</returns>
        public ValidationResult FailureCode(int code)
        {
            _code = code;
            return this;
        }

        /// <summary>
        /// 태그에 값을 설정합니다.
        /// </summary>
        /// <param name="tag">값</param>
        /// <returns>현재 인스턴스</returns>
        public ValidationResult SetTag(object tag)
        {
            _tag = tag;
            return this;
        }
    }
}
