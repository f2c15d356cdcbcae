// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DataSourceSelectionCodeGeneration_Base
    {
        protected virtual void GenerateSelectionCode(object gtl, PELTELOR.ElreVia.Core.Objects.GenericObject2 typesEntry) { }

        protected virtual void GenerateDUTs(object duts) { }

        protected virtual void GenerateNothingConfiguredFunctionblock() { }

        public PELTELOR.ElreVia.Core.IDataSourceSelection3 _selection { get; set; }

        public PELTELOR.ElreVia.Core.Breakpoints.ISentinel Sentinel { get; set; }

        public string GetMessageGuidPragma(System.Guid objectGuid)
        {
            throw new System.NotImplementedException();
        }

        public System.Guid LMGuid(string stName)
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.IList<PELTELOR.ElreVia.Controls.IVolatileVariablePathItem> CollectUpdateByDefaultItems()
        {
            throw new System.NotImplementedException();
        }

        protected DataSourceSelectionCodeGeneration_Base(PELTELOR.ElreVia.Core.IDataSourceSelection3 selection)
        {
        }
        public bool Generate()
        {
            throw new System.NotImplementedException();
        }
    }
}
