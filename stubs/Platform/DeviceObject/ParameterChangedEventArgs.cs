// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class ParameterChangedEventArgs : EventArgs
    {
        public IParameter Parameter { get; set; }

        public IDataElement DataElement { get; set; }
    }
}
