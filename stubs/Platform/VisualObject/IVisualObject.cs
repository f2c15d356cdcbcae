// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualObject : IObject
    {
        IVisualElemList VisualElemList { get; }

        Size Size { get; }

        Guid ApplicationGuid { get; }

        ITextDocument Interface { get; }

        string UniqueIdentifier { get; }

        object Clone();
    }
}
