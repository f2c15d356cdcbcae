// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewNode3 : IPropertyViewNode2
    {

        int SortFlag { get; set; }

        void SetId(string stName);

        string GetId();
    }
}
