// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface ITargetVisuLight
    {
        bool IsSupportedElementMember(object ve, object cRCIdNumber, bool arg2);

        bool IsTargetVisuLight();

        void Initialize(int projectHandle, Guid guidOwningObject);

        bool IsSupportedElement(string nameMappedElem);
    }
}
