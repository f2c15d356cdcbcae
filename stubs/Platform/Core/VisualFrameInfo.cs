// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class VisualFrameInfo
    {
        public VisualFrameInfo()
        {
        }
        public event System.Action<PELTELOR.ElreVia.VisualElem.IBasicTypeNode> FrameReferenceChanged;

        public System.Collections.Generic.KeyValuePair<PELTELOR.ElreVia.Core.Objects.IDynamicArrayNode, PELTELOR.ElreVia.VisualElem.IVisualElem20> FrameElementInfoTab { get; set; }

        public System.Collections.Generic.KeyValuePair<PELTELOR.ElreVia.Core.Objects.IDynamicArrayNode, PELTELOR.ElreVia.VisualElem.IVisualElem20> FrameElementInfo { get; set; }
    }
}
