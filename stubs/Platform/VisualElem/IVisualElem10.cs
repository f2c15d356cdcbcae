// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem10 : IVisualElem9
    {
        int Id { get; set; }

        string InstanceName { get; }

        string Text { get; }

        Guid Identification { get; set; }

        Guid OwningObjectGuid { get; set; }

        IVisualElemMemberList GetMemberList(object createArguments, object visualObject);

        void Update(VisualUpdateFlags visualUpdateResource);
    }
}
