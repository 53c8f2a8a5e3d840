namespace UpdateWizard.Repository
{
    /// <summary>
    /// 서버에서 클라이언트 결과 전송 형식
    /// </summary>
    public class ServerResult
    {
        /// <summary>
        /// 성공여부
        /// </summary>
        public bool Success { get; set; }
        /// <summary>
        /// 추가 설명
        /// </summary>
        public string Description { get; set; }
    }
}
