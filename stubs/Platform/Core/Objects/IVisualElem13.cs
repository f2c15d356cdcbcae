// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IVisualElem13 : IVisualElem12
    {
        ICollection<ILocalizableTextPaths> AdditionalLocalizableTexts { get; }

        IVisualElem NestedElementParent { get; set; }

        void GetRect(ref Rectangle rect, bool arg1, bool arg2, bool arg3);
    }
}
