// Stand-in for the platform (declared from what its callers and implementers use): the additional
// control of the FDT view: it loads the connector's settings and saves them with the view.
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
    public interface IFdtAdditionalControl
    {
        void ReloadCustomParameter();

        /// <summary>Writes the settings into the connector; the DTM's parameters as they are to change, or null.</summary>
        XmlDocument SaveCustomParameter(IConnector con, XmlDocument dtmParameterXml);

        UserControl GetControl();
    }
}
