// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface INetworkWithIL : PELTELOR.ElreVia.NWLObject.INetwork
    {
        int ILLineCount { get; }

        bool ILActive { get; }

        long Id { get; }

        void AppendILLine(PELTELOR.ElreVia.NWLObject.IILStatement il);

        PELTELOR.ElreVia.NWLObject.IILStatement GetILLine(int no);

        void ActivateIL(System.Guid empty);

        void InsertILLine(int arg0, PELTELOR.ElreVia.NWLObject.IILStatement iILStatement);

        void RemoveILLine(int i);
    }
}
