// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AlarmConfigurationObject
    {
        public PELTELOR.ElreVia.Core.Objects.ILanguageModelData LanguageModelData { get; set; }

        public string MessageGuidPragma { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator GetChildElementUniqueIdGenerator()
        {
            throw new System.NotImplementedException();
        }

        public void PutLanguageModel()
        {
            throw new System.NotImplementedException();
        }

        public string GetAlarmConfigurationDescription()
        {
            throw new System.NotImplementedException();
        }

        public System.Collections.Generic.ICollection<PELTELOR.ElreVia.Utilities.IReferencedImagePool> GetImagePoolsReferencedByDisplayOptions()
        {
            throw new System.NotImplementedException();
        }
    }
}
