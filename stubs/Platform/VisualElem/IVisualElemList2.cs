// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemList2 : IVisualElemList
    {
        void Update(VisualUpdateFlags useEditor);

        void UpdateGlobalTextList(object globalTextListIn);
    }
}
