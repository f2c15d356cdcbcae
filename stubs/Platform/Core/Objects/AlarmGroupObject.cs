// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class AlarmGroupObject
    {
        public PELTELOR.ElreVia.TextList.ITextListObject TextList { get; set; }

        public PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.IAlarm[] Alarms { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; set; }

        public PELTELOR.ElreVia.Core.NameGuidReference TextListReference { get; set; }

        public uint InternalID { get; set; }

        public PELTELOR.ElreVia.Core.Objects.ILanguageModelData LanguageModelData { get; set; }

        public string MessageGuidPragma { get; set; }

        public string Deactivation { get; set; }

        public void SetChanged()
        {
            throw new System.NotImplementedException();
        }

        public void ReleaseAlarmClassReferences(object projectHandle)
        {
            throw new System.NotImplementedException();
        }

        public bool ContainsAlarmID0()
        {
            throw new System.NotImplementedException();
        }

        public bool EliminateInternalAlarmIDs0()
        {
            throw new System.NotImplementedException();
        }

        public bool ContainsAmbigousAlarmIDs()
        {
            throw new System.NotImplementedException();
        }

        public bool DistributeInternalAlarmIDs()
        {
            throw new System.NotImplementedException();
        }
    }
}
