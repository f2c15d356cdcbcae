// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICustomItemList2 : ICustomItemList
    {
        void Add(string arg0, int arg1);

        void RemoveAt(int index);

        int[] FindCustomItems(string arg0);

        void Clear();
    }
}
