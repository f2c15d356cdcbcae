namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML
{
    public interface IDNListType
    {
    }
}
