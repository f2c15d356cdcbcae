// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ITStorageWrapper
    {
        public ITStorageWrapper(string olhFile, bool arg1)
        {
        }
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.FileObject> foCollection { get; set; }
    }
}
