namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class Sercos3ModulSafetyEditorBase
    {
        public Sercos3ModulSafetyEditorBase()
        {
        }
    }
}
