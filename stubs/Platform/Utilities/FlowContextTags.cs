// Stand-in for the platform's tag ids of FlowContextTags (ids of complex tags, which hold subtags, have bit 0x80 set).
namespace PELTELOR.ElreVia.Utilities
{
    public enum FlowContextTags : ushort
    {
        BytecodeData = 0x01
    }
}
