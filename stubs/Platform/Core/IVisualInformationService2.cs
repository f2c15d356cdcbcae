// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualInformationService2 : IVisualInformationService
    {
        EDisplayVariant GetCurrentDisplayVariants(int nProjectHandle, Guid guidApp);
    }
}
