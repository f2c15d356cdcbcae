// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.AutoDeclare
{
    public interface IAutoDeclareService4 : IAutoDeclareService3
    {
        IAutoDeclare[] Invoke2(IEditorView editorView, long nPosition, int nLength, bool safe, string knownType, string knownName);

        IAutoDeclare[] Invoke2(int nProjectHandle, Guid objectGuid, string text, bool safe, string knownType, string knownName);
    }
}
