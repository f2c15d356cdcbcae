namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public interface IDNCOMMAND
    {
    }
}
