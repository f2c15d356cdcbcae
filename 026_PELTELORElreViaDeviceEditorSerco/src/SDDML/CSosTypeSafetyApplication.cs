namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML
{
    public class CSosTypeSafetyApplication
    {
        public object[] ApplicationType { get; set; }

        public string CIPAssemblyInstanceNumber { get; set; }

        public string Name { get; set; }
    }
}
