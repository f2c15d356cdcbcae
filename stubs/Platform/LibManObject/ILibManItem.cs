// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibManItem
    {
        string Name { get; }

        long Id { get; }

        event System.EventHandler ContentChanged;

        event System.EventHandler Changed;

        string Namespace { get; set; }

        PELTELOR.ElreVia.Core.External.IFileReference FileReference { get; }

        bool SystemLibrary { get; }

        PELTELOR.ElreVia.LibManObject.ILibManItem[] GetDependencies();

        void Load();

        void Release();

        string Clone();

        void SetSerializableValue(string arg0, object oParams);

        object GetSerializableValue(string arg0);
    }
}
