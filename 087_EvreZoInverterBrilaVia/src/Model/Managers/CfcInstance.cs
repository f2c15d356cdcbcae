// A CFC application of the project: the object's guid and name.
using System;
using EvreZo.Inverter.BrilaVia.Interfaces;

namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
    public class CfcInstance : ICfcInstance
    {
        public string CfcName { get; set; }

        public Guid CfcGuid { get; set; }
    }
}
