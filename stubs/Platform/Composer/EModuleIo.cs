// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public enum EModuleIo
    {
        IO_Input,
        Input,
        Output,
        input,
        In,
        Out
    }
}
