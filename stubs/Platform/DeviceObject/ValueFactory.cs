// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.GSDML;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class ValueFactory
    {
        public ValueFactory(IBuilder2 builder)
        {
        }
        public IBuilderValueType CreateModuleValue(string tModuleParameter, uint identNr, ushort firstSlot, int submoduleCount)
        {
            throw new NotImplementedException();
        }

        public IBuilderValueType CreateFParameter(RecordData fRecordData)
        {
            throw new NotImplementedException();
        }

        public IBuilderValueType CreateModuleValue(uint identNr, int submoduleCount)
        {
            throw new NotImplementedException();
        }

        public IBuilderValueType CreateRecordDataValue(RecordData gsdRecordData)
        {
            throw new NotImplementedException();
        }

        public IBuilderValueType CreateSubmoduleValue(string typeName, Submodule gsdSubmodule)
        {
            throw new NotImplementedException();
        }
    }
}
