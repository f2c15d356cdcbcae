// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class DeviceExportableAttribute : System.Attribute
    {
        public DeviceExportableAttribute(string arg0, bool arg1)
        {
        }

        public DeviceExportableAttribute(string arg0)
        {
        }
        public bool RestrictedImport { get; set; }

        public string TableName { get; set; }

        public IExtraDataType ExtraDataType { get; set; }
    }
}
