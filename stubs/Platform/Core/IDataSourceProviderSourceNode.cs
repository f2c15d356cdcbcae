// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDataSourceProviderSourceNode
    {
        bool Selectable { get; }

        PELTELOR.ElreVia.Core.IDataSourceProviderSourceNode[] Children { get; }

        string Name { get; }

        System.Drawing.Icon Icon { get; set; }
    }
}
