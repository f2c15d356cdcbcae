namespace PELTELOR.ElreVia.DeviceEditorCIP.Controls
{
    /// <summary>
    /// A parameter of an assembly was added, removed or changed.
    /// </summary>
    public delegate void CIPParameterChangedEventHandler(object sender, CIPParameterChangedEventArgs e);
}
