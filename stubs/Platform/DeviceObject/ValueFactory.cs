// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class ValueFactory
    {
        public ValueFactory(PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilder2 builder)
        {
        }
        public PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType CreateModuleValue(string tModuleParameter, uint identNr, ushort firstSlot, int submoduleCount)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType CreateFParameter(PELTELOR.ElreVia.ProfinetIO.GSDML.RecordData fRecordData)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType CreateModuleValue(uint identNr, int submoduleCount)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType CreateRecordDataValue(PELTELOR.ElreVia.ProfinetIO.GSDML.RecordData gsdRecordData)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder.IBuilderValueType CreateSubmoduleValue(string typeName, PELTELOR.ElreVia.DeviceObject.Submodule gsdSubmodule)
        {
            throw new System.NotImplementedException();
        }
    }
}
