// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IConversionService
    {
        object Options { get; }

        string[] DeterminePublishedFunctions(string[] stInterfaceAssemblies);

        void Execute(System.Guid newApplication, string pROGRAM_NAME, PELTELOR.ElreVia.Core.ConversionConfiguration configuration, string stSourcePath, ref System.Collections.Generic.List<object> convertMessages, ref string stGeneratedFileName);
    }
}
