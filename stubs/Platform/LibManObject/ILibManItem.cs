// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.External;

namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibManItem
    {
        string Name { get; }

        long Id { get; }

        event EventHandler ContentChanged;

        event EventHandler Changed;

        string Namespace { get; set; }

        IFileReference FileReference { get; }

        bool SystemLibrary { get; }

        ILibManItem[] GetDependencies();

        void Load();

        void Release();

        object Clone();

        void SetSerializableValue(string stName, object oParams);

        object GetSerializableValue(string stName);
    }
}
