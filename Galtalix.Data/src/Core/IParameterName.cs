namespace Galtalix.Data.Core
{
	/// <summary>
	/// 매개변수를 추가하거나 또는 파리이터의  문자열 표현에 사용됨.
	/// </summary>
    public interface IParameterName
    {
		/// <summary>
		/// SQL 문장에 caching parameter형태로 추가해야 할 경우
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
        string InSqlQuery(string param);

		/// <summary>
		/// Hashtable과 같은 구조체에 추가시 참조
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
        string InParameter(string param);
    }
}
