/*
 * Processing state stored on OrderPackage.Process; None is zero and is the default.
 */
namespace Catalog.Order
{
	public enum OrderProcess
	{
		None = 0,
		Completed,
		Ready,
		ErrorOnOrder,
		ErrorInProc,
		NoOrder,
		InvalidXmlOrderInMultiPart
	}
}
