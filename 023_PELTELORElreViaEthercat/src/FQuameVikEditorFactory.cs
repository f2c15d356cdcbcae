using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat {
   //////////////////////////////////////////////////////////////////////////////////
   // class safety-parameter editor component: FQuameVik, Ethercat 
   //////////////////////////////////////////////////////////////////////////////////
   //
   #region class FQuameVikEditorFactory

   [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{08B707CA-9525-4a82-B9AA-AB030F3A4CA7}")]
   public class FQuameVikEditorFactory : IConnectorEditorFactory {
      /// <summary>
      /// Returns 1000 for a matching connector and -1 otherwise, so the highest match wins.
      /// </summary>
      int IConnectorEditorFactory.GetMatch(IDeviceObject deviceObject, IConnector connector) {
         if (deviceObject != null) {
            if (deviceObject.DeviceIdentification != null) {
               // it is claimed this editor is only supported on Beckhoff Twinsafe-Slaves
               if (deviceObject.DeviceIdentification.Id.ToLowerInvariant().Contains("twinsafe")
               || // it is claimed this editor is also supported any generic safety-slave
                  deviceObject.DeviceIdentification.Id.ToLowerInvariant().Contains("fsoe")
               ) {// it is claimed this editor is only supported on the FQuameVik-Connectors
                  // Only the connector of module type 150 gets this editor, even on a matching
                  // device.
                  if (connector.ModuleType == 150) {
                     return 1000;
                  }
               }
            }
         }
         return -1;
      }

      IConnectorEditor IConnectorEditorFactory.Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter) {
         // The device, connector and parameter filter are not used; the editor gets its context
         // later.
         return new FQuameVikConnectorEditor();
      }
   }
   #endregion
}
