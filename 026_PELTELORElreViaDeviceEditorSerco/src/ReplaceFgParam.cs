namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// A parameter of a replaced function group: its number and IDN.
    /// </summary>
    public class ReplaceFgParam
    {
        public uint uiParam;
        public uint uiEidn;
    }
}
