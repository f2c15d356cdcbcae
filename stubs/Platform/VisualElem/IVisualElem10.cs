// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem10 : IVisualElem9
    {

        IVisualElemMemberList GetMemberList(object createArguments, object visualObject);
    }
}
