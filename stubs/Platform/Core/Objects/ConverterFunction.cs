// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ConverterFunction
    {
        public ConverterFunction(object format, object softParameterUnit, bool arg2)
        {
        }
    }
}
