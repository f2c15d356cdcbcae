// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IUnitConversionInputAssistantCategory : IInputAssistantCategory
    {
        void SetObjectData(int nProjectHandle, Guid objGuid, string name);
    }
}
