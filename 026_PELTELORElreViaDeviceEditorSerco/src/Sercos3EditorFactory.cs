/*
 * Chooses the editor for a connector from its ModuleType. Create returns one of four editors, one
 * each for slave, master, module and safety module, and returns null for any other type. GetMatch
 * is stricter than Create: it returns 100 only when the module type comes with its expected role,
 * which is Parent for the master and Child for the other three. For any other pairing it returns
 * -1. Create does not set the frame or the connector id, so the caller must set both before
 * calling Reload on the editor.
 */
using System.Xml.Schema;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorSercos3;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.OnlineUI;


namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    #region /** @page Editor Factory **/
    [TypeGuidAttribute("{DE8CD0FE-2CEE-4a2e-A5B4-D58ACEEA9869}")]
    public class Sercos3EditorFactory : IConnectorEditorFactory
    {
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            // The four constants are tested in turn and the first match decides which editor is
            // built. The connector role is not checked here.
            int moduleType = connector.ModuleType;

            // slave editor
            if (moduleType == Sercos3Constants.SERCOSSLAVE_TYPE)
            {
                return new Sercos3SlaveEditorBase();
            }

            // master editor
            if (moduleType == Sercos3Constants.SERCOSMASTER_TYPE)
            {
                return new Sercos3MasterEditorBase();
            }

            // virtual modul editor
            if (moduleType == Sercos3Constants.SERCOSMODUL_TYPE)
            {
                return new Sercos3ModulEditorBase();
            }
            if (moduleType == Sercos3Constants.SERCOSMODULSAFETY_TYPE)
            {
                return new Sercos3ModulSafetyEditorBase();
            }

            // Any module type not listed above gets no editor.
            return null;
        }

        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            int mt = connector.ModuleType;

            // For example, a slave-type connector in the Parent role scores -1 here, even though
            // Create would still build a slave editor for it.
            if ((mt == Sercos3Constants.SERCOSMASTER_TYPE && connector.ConnectorRole == ConnectorRole.Parent) ||
                (mt == Sercos3Constants.SERCOSSLAVE_TYPE && connector.ConnectorRole == ConnectorRole.Child) ||
                (mt == Sercos3Constants.SERCOSMODUL_TYPE && connector.ConnectorRole == ConnectorRole.Child) ||
                (mt == Sercos3Constants.SERCOSMODULSAFETY_TYPE && connector.ConnectorRole == ConnectorRole.Child) )
                return 100;

            return -1;
        }
    }
    #endregion

}
