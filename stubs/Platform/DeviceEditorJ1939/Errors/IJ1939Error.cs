// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors
{
    public interface IJ1939Error
    {
        object LanguageModel { get; }
    }
}
