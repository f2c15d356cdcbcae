namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class Sercos3MasterEditorBase
    {
        public Sercos3MasterEditorBase()
        {
        }
    }
}
