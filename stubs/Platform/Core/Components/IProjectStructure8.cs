// Stand-in for the platform (declared from what its callers use).
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IProjectStructure8 : IProjectStructure7
    {
        void PasteFromStream(Stream stream, Guid gUID_BINARYARCHIVEREADER, object arg2, object arg3, Action<object, object> arg4, PasteFolderHandling alwaysAsk);
    }
}
