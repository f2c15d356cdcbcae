namespace PELTELOR.ElreVia.DeviceEditorCIP.Controls
{
    /// <summary>
    /// Two parameters of an assembly were swapped.
    /// </summary>
    public delegate void CIPParameterSwappedEventHandler(object sender, CIPParameterSwappedEventArgs e);
}
