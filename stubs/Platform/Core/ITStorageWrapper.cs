// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class ITStorageWrapper
    {
        public ITStorageWrapper(string olhFile, bool arg1)
        {
        }
        public IEnumerable<FileObject> foCollection { get; set; }
    }
}
