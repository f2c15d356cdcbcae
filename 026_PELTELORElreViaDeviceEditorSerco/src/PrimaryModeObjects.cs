namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class PrimaryModeObjects
    {
        public PrimaryModeObjects(int ulValue, string primaryMode1)
        {
        }
        public uint Mode { get; set; }
    }
}
