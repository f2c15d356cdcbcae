// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class Sercos3ModulSafetyEditorBase
    {
        public Sercos3ModulSafetyEditorBase()
        {
        }
    }
}
