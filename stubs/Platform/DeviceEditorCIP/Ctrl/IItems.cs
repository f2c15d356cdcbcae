// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
    public interface IItems
    {
        int Count { get; }

        void Add(object item);

        void Clear();

        void AddRange(object[] arg0);

        object this[int iIndex] { get; }

        bool Contains(string inputObject);

    }
}
