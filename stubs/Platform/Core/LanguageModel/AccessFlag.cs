// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public enum AccessFlag
    {
        ReadAccess,
        WriteAccess,
        Read,
        Write,
        Declaration,
        ReadWrite,
        x_write,
        y_read,
        write,
        Import
    }
}
