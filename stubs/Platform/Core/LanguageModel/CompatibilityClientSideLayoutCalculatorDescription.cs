// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class CompatibilityClientSideLayoutCalculatorDescription
    {
        public static PELTELOR.ElreVia.DeviceObject.IInstance Instance { get; set; }
    }
}
