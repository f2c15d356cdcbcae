namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class ReplaceFgParam
    {
        public ReplaceFgParam()
        {
        }
        public ushort uiParam { get; set; }

        public uint uiEidn { get; set; }
    }
}
