// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IUnitConversionInputAssistantCategory : PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory
    {
        void SetObjectData(int nProjectHandle, System.Guid objGuid, string name);
    }
}
