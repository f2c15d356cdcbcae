/*
 * Handler signature for property value changes: a sender plus PropertyValueChangedArgs.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
    public delegate void PropertyValueChangedHandler(object sender, PropertyValueChangedArgs e);
}
