// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public class AlarmConfigurationObject
    {
        public PELTELOR.ElreVia.Core.Objects.ILanguageModelData LanguageModelData { get; set; }

        public string MessageGuidPragma { get; set; }

        public IMetaObject MetaObject { get; set; }

        public IUniqueIdGenerator GetChildElementUniqueIdGenerator()
        {
            throw new NotImplementedException();
        }

        public void PutLanguageModel()
        {
            throw new NotImplementedException();
        }

        public string GetAlarmConfigurationDescription()
        {
            throw new NotImplementedException();
        }

        public ICollection<IReferencedImagePool> GetImagePoolsReferencedByDisplayOptions()
        {
            throw new NotImplementedException();
        }
    }
}
