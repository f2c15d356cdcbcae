// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibManEditor2 : ILibManEditor
    {
        void SelectObject(int projectHandle, Guid objectGuid);
    }
}
