// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem6 : IVisualElem5
    {
        int Id { get; set; }

        IVisualElemEditState EditState { get; set; }
    }
}
