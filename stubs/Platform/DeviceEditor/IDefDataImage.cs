// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IDefDataImage
    {
        byte[] this[int iUsrParamIndex] { get; }

        void Add(int nIndex, byte[] byDefData);
    }
}
