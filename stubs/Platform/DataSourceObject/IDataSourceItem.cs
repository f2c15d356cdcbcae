// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DataSourceObject
{
    public interface IDataSourceItem
    {
        string Path { get; }

        PELTELOR.ElreVia.DataSourceObject.IDataSourceItem Parent { get; set; }

        int ChildCount { get; }

        string Name { get; }

        System.Drawing.Icon Icon { get; }

        string QualifiedName { get; }

        string Type { get; }

        System.Guid Guid { get; }

        void AddItem(PELTELOR.ElreVia.DataSourceObject.IDataSourceItem item);

        void RemoveItem(PELTELOR.ElreVia.DataSourceObject.IDataSourceItem item);

        PELTELOR.ElreVia.DataSourceObject.IDataSourceItem[] GetItems();

        PELTELOR.ElreVia.DataSourceObject.IDataSourceItem Duplicate();

        string GetAttributeValue(string arg0);

        bool HasAttribute(string invalid);

        PELTELOR.ElreVia.DataSourceObject.IDataSourceItem GetChild(int i);

        void AddAttribute(string invalid, string empty);

        void RemoveAttribute(string invalid);

        void RemoveAllItems();
    }
}
