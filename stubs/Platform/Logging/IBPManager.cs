// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Logging
{
    public interface IBPManager
    {
        PELTELOR.ElreVia.Breakpoints.IBP[] GetBreakpoints(System.Guid applicationGuid);

        void UpdateBreakpointHitCount(System.Guid applicationGuid, ushort uiAppl, uint uiAdr, bool bByte, bool bSingle, int iPart);
    }
}
