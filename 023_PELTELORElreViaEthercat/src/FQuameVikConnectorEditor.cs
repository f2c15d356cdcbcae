using System;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Ethercat {
   //////////////////////////////////////////////////////////////////////////////////
   // default parameter editor component: FQuameVik, Ethercat 
   //////////////////////////////////////////////////////////////////////////////////
   //
   internal class FQuameVikConnectorEditor : EthercatBaseEditor, IBaseDeviceEditor2 {
      private EtherCATSafetyParameterPage _safetyPage;

      /// <summary>
      /// Reload must run first, otherwise the returned page entry is null.
      /// </summary>
      public override IEditorPage[] Pages {
         get {
            // get the corresponding connector from the model (module of Ethercat device)
            IConnector _conn = ConnectorEditorFrame.GetConnector(ConnectorId, false);
            // only return the safety page, if the slave supports any safety mapping
            if (_conn.HostParameterSet.Contains(ETCConstants.ETC_FSOE_ADDRESS)) {
               return new IEditorPage[] { 
                  _safetyPage
               };
            }
            // else return no page
            return new IEditorPage[0];
         }
      }

      /// <summary>
      /// The XML helper is built only once and kept across reloads, while the safety page is
      /// rebuilt each time.
      /// </summary>
      public override void Reload() {
         try {
            if(XmlHelper == null)
               XmlHelper = new XMLFileHelper(ConnectorEditorFrame.GetAssociatedDeviceObject(false));

            _safetyPage           = new EtherCATSafetyParameterPage();
            _safetyPage.ConnectorEditorFrame = ConnectorEditorFrame;
            _safetyPage.ConnectorId          = ConnectorId;
            // The page must receive frame, id and editor before its own Reload, which uses them.
            _safetyPage.Editor    = this;

            // reload the contained pages
            _safetyPage.Reload();
         }
         catch (Exception ex) {
            // Errors are shown to the user instead of propagating, leaving the page possibly half
            // built.
            APEnvironment.MessageService.Error(ex.ToString(), "ReloadException");
         }
      }

      public override void Save(bool bCommit) {
         // Saving before any Reload does nothing.
         if (_safetyPage != null) {
            _safetyPage.Save(bCommit);
         }
      }

      /// <summary>
      /// Show the parameter page that contains the parameter at position <paramref name="lPosition"/>
      /// </summary>
      public IEditorPage Select(long lPosition, int nOffset, int nLength) {
         // if the position is within the range of safety-page-IDs, show the safety page
         if ((lPosition & ETCConstants.SAFETYPOSITIONID) == ETCConstants.SAFETYPOSITIONID) {
            _safetyPage.Select(lPosition, nLength);
            return _safetyPage;
         }
         return null;
      }

      /// <summary>
      /// Every position compares as equal, so no ordering between them is defined.
      /// </summary>
      public int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2) {
         return 0;
      }
   }
}
