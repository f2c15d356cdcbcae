namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI
{
    public class SIIIcfg_VersionType
    {
        public SIIIcfg_VersionType()
        {
        }
    }
}
