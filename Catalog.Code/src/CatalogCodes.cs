/*
 * Builds every code set CatalogCodes exposes, each from one fixed category string and the rows
 * loaded for that same string. Initialize does not use its service argument; rows come through
 * GetCodeInfoCollection, which reads the stored service field.
 */
namespace Catalog.Code
{
    public sealed partial class CatalogCodes
    {
        #region > Initialization <

        private OrderTypeCodes __orderTypes;
        private OrderProcStatusCodes __orderProcTypes;

        private DataStateTypes __stateTypes;

        private MapTypes __catalogTypes;
        private MapMediaTypes __catalogMediaTypes;
        private MessageTypes __msgTypes;
        private ProcTypeCodes __procTypes;

        private SchedulerTypes __schTypes;
        private SchedulerStatusTypes __schStatusTypes;

        private UserTypes __usrTypes;


        private void Initialize(ICodeService service)
        {

            // 맵리스트계열 코드
            __catalogTypes = new MapTypes("C101", GetCodeInfoCollection("C101"));
            // Each call repeats its category literal, so the set's Category, which IsCategory and
            // IsCode compare against, matches the rows it indexed.
            __catalogMediaTypes = new MapMediaTypes("C102", GetCodeInfoCollection("C102"));
            __msgTypes = new MessageTypes("C201", GetCodeInfoCollection("C201"));

            // 사용자 계열 코드
            __usrTypes = new UserTypes("C202", GetCodeInfoCollection("C202"));

            // 스케줄링 계열 코드
            __schTypes = new SchedulerTypes("C204", GetCodeInfoCollection("C204"));
            __schStatusTypes = new SchedulerStatusTypes("C205", GetCodeInfoCollection("C205"));

            // 작업계열 코드
            __orderTypes = new OrderTypeCodes("C206", GetCodeInfoCollection("C206"));
            // A throw in any step stops the remaining assignments, and the constructor's catch
            // leaves those later fields null.
            __orderProcTypes = new OrderProcStatusCodes("C207", GetCodeInfoCollection("C207"));
            __procTypes = new ProcTypeCodes("C208", GetCodeInfoCollection("C208"));

            // 데이터 관련 계열 코드
            __stateTypes = new DataStateTypes("C901", GetCodeInfoCollection("C901"));
        }

        #endregion
    }
}
