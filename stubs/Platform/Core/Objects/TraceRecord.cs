// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class TraceRecord
    {
        public TraceRecord(string arg0)
        {
        }

        public TraceRecord()
        {
        }
        public bool bVisible { get; set; }

        public object bSelected { get; set; }

        public object htPlotLib { get; set; }

        public string stRecordName { get; set; }

        public IVariableList VariableList { get; set; }

        public Guid guidPOU { get; set; }

        public uint uiEveryNCycles { get; set; }

        public byte byTriggerPosition { get; set; }

        public string stTaskName { get; set; }

        public string stTriggerLevel { get; set; }

        public object teTriggerEdge { get; set; }

        public string stTriggerVariable { get; set; }

        public uint uiBufferEntries { get; set; }

        public bool bGenerateVisuCode { get; set; }

        public string stCondition { get; set; }

        public string stComment { get; set; }

        public ITraceMgrInfo4 tmiCondition { get; set; }

        public ITraceMgrInfo4 tmiTrigger { get; set; }

        public object TimeAxis { get; set; }

        public TraceDiagramCollection Diagrams { get; set; }

        public void SetOwnerInformation(object projectHandle, object objectGuid)
        {
            throw new NotImplementedException();
        }

        public void UpdatePostTriggerSamples()
        {
            throw new NotImplementedException();
        }

        public void ResetDiagramBasedAppearance()
        {
            throw new NotImplementedException();
        }

        public bool StorageFormatUpgradeForDiagramsNecessary(int nProj, Guid gd)
        {
            throw new NotImplementedException();
        }
    }
}
