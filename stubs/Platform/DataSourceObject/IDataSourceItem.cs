// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.DataSourceObject
{
    public interface IDataSourceItem
    {
        string Path { get; }

        IDataSourceItem Parent { get; set; }

        int ChildCount { get; }

        string Name { get; }

        Icon Icon { get; }

        string QualifiedName { get; }

        string Type { get; }

        Guid Guid { get; }

        void AddItem(IDataSourceItem item);

        void RemoveItem(IDataSourceItem item);

        IDataSourceItem[] GetItems();

        IDataSourceItem Duplicate();

        string GetAttributeValue(string arg0);

        bool HasAttribute(string name);

        IDataSourceItem GetChild(int i);

        void AddAttribute(string name, string value);

        void RemoveAttribute(string name);

        void RemoveAllItems();
    }
}
