// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class DataSourceSelectionCodeGeneration_Base
    {
        protected virtual void GenerateSelectionCode(object gtl, GenericObject2 typesEntry) { }

        protected virtual void GenerateDUTs(object duts) { }

        protected virtual void GenerateNothingConfiguredFunctionblock() { }

        public IDataSourceSelection3 _selection { get; set; }

        public PELTELOR.ElreVia.Core.Breakpoints.ISentinel Sentinel { get; set; }

        public string GetMessageGuidPragma(Guid objectGuid)
        {
            throw new NotImplementedException();
        }

        public Guid LMGuid(string stName)
        {
            throw new NotImplementedException();
        }

        public IList<IVolatileVariablePathItem> CollectUpdateByDefaultItems()
        {
            throw new NotImplementedException();
        }

        protected DataSourceSelectionCodeGeneration_Base(IDataSourceSelection3 selection)
        {
        }
        public bool Generate()
        {
            throw new NotImplementedException();
        }
    }
}
