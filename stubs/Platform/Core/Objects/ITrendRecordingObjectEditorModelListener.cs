// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ITrendRecordingObjectEditorModelListener
    {
        void Initialize(int iProjectHandle, Guid gdApplication, ITraceMgrPacket traceMgrPacket);
    }
}
