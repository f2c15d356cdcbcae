// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface ILanguageModelGuidInfo
    {
        Guid VisuInputsFBGuid { get; }

        void Update();
    }
}
