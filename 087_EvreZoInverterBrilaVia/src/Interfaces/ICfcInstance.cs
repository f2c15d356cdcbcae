// A CFC application (program unit with a CFC implementation) of the project, as the wizard lists it.
using System;

namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    public interface ICfcInstance
    {
        string CfcName { get; }

        Guid CfcGuid { get; }
    }
}
