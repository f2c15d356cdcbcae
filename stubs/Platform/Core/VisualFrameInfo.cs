// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public class VisualFrameInfo
    {
        public VisualFrameInfo()
        {
        }
        public event Action<IBasicTypeNode> FrameReferenceChanged;

        public KeyValuePair<IDynamicArrayNode, IVisualElem20> FrameElementInfoTab { get; set; }

        public KeyValuePair<IDynamicArrayNode, IVisualElem20> FrameElementInfo { get; set; }
    }
}
