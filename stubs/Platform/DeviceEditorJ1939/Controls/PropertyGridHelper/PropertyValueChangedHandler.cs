// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
    public delegate void PropertyValueChangedHandler(object sender, EventArgs e);
}
