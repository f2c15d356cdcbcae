// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IDataImage
    {
        int Count { get; }

        System.Collections.Generic.IEnumerable<int> Keys { get; }

        byte[] this[int iUsrParamIndex] { get; }

        bool ContainsKey(int i);

        void Add(int nIndex, byte[] byConfigData);
    }
}
