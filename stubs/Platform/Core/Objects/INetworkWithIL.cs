// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface INetworkWithIL : INetwork
    {
        int ILLineCount { get; }

        bool ILActive { get; }

        void AppendILLine(IILStatement il);

        IILStatement GetILLine(int no);

        void ActivateIL(Guid guid);

        void InsertILLine(int index, IILStatement il);

        void RemoveILLine(int i);
    }
}
