// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class AlarmGroupObject
    {
        public ITextListObject TextList { get; set; }

        public IAlarm[] Alarms { get; set; }

        public IMetaObject MetaObject { get; set; }

        public NameGuidReference TextListReference { get; set; }

        public uint InternalID { get; set; }

        public PELTELOR.ElreVia.Core.Objects.ILanguageModelData LanguageModelData { get; set; }

        public string MessageGuidPragma { get; set; }

        public string Deactivation { get; set; }

        public void SetChanged()
        {
            throw new NotImplementedException();
        }

        public void ReleaseAlarmClassReferences(object projectHandle)
        {
            throw new NotImplementedException();
        }

        public bool ContainsAlarmID0()
        {
            throw new NotImplementedException();
        }

        public bool EliminateInternalAlarmIDs0()
        {
            throw new NotImplementedException();
        }

        public bool ContainsAmbigousAlarmIDs()
        {
            throw new NotImplementedException();
        }

        public bool DistributeInternalAlarmIDs()
        {
            throw new NotImplementedException();
        }
    }
}
