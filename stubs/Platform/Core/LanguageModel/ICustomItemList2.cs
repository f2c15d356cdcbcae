// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICustomItemList2 : PELTELOR.ElreVia.DeviceObject.ICustomItemList
    {
        void Add(string arg0, int arg1);

        void RemoveAt(int arg0);

        int[] FindCustomItems(string arg0);

        void Clear();
    }
}
