// Stand-in for the platform's device object: a slot of a connector and the modules in it.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class SlotAdapter : IAdapter, ISlotAdapter
    {
        public SlotAdapter(Guid[] modules, object host)
        {
            Modules = modules;
            Host = host;
        }

        public Guid[] Modules { get; private set; }

        public object Host { get; private set; }
    }
}
