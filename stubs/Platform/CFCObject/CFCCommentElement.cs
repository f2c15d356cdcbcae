// Stand-in for the platform's CFC object plug-in: a comment (one text, no pins).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{3487d131-7fd4-48ac-9e99-9e275c3b8ff8}")]
    [StorageVersion("3.3.0.0")]
    public class CFCCommentElement : CFCElement
    {
        public override bool HasExecutionOrder { get { return false; } }
    }
}
