// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public class ParameterChangedEventArgs : System.EventArgs
    {
        public PELTELOR.ElreVia.DeviceObject.IParameter Parameter { get; set; }

        public PELTELOR.ElreVia.DeviceObject.IDataElement DataElement { get; set; }
    }
}
