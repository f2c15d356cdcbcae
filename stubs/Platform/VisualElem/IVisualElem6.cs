// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem6 : IVisualElem5
    {
        int Id { get; set; }

        string ElementName { get; }

        IVisualFrameInfo FrameInformation { get; }

        IVisualElem[] NestedElements { get; set; }

        string TypeName { get; }

        string InstanceName { get; set; }

        bool Selected { get; set; }

        IVisualElemEditState EditState { get; set; }

        Guid Identification { get; }

        object GetPropertyRootNode();

        void GetRect(ref Rectangle elemRect, bool arg1, bool arg2);

        IVisualElemMember GetVisualElemMember(string iSOTROPIC_TYPE);
    }
}
