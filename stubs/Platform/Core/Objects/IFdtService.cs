// Stand-in for the platform (declared from what its callers use).
using System;

using PELTELOR.ElreVia.FdtCommunicationManager;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IFdtService
    {
        object FieldbusService { get; set; }

        FdtServiceResults ServiceResult { get; }

        Guid ReferenceNumber { get; }
    }
}
