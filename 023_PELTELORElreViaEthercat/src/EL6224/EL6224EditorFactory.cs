/*
 * Tells the editor framework whether the EL6224 connector editor applies to a connector, and
 * creates that editor. GetMatch scores a connector by its module type and its chain of parents.
 * Create returns a new, unconfigured EL6224ConnectorEditor, which builds its page in Reload.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Ethercat.EL6224
{
	[TypeGuid("{6AC51038-26C6-45cf-AE84-8BAD4908AB05}")]
	public class EL6224EditorFactory : IConnectorEditorFactory
	{
		#region IConnectorEditorFactory Members

		public int GetMatch(IDeviceObject deviceObject, IConnector connector)
		{
              if ((connector.ModuleType == 162 ||
                    connector.ModuleType == 163) &&
                   (connector as IIoProvider).Parent != null)
              {
                  IIoProvider curParent = (connector as IIoProvider).Parent;
                  // Walks up the parents until a master connector is reached, which scores 1000. A
                  // slave connector on the way ends the search with -1, unless its device object
                  // is missing or its identification Id starts with "2_". Parents that are not
                  // connectors are skipped, and reaching the top without a master also gives -1.
                  while (curParent != null)
                  {
                      if (curParent is IConnector)
                      {
                          if ((curParent as IConnector).ModuleType == ETCConstants.SLAVE_TYPE)
                          {
                              IDeviceObject5 slaveDevObj = curParent.GetMetaObject().Object as IDeviceObject5;
                              if (slaveDevObj != null && !slaveDevObj.DeviceIdentificationNoSimulation.Id.StartsWith("2_"))
                              {
                                  return -1;
                              }
                          }
                          if ((curParent as IConnector).ModuleType == ETCConstants.MASTER_TYPE)
                          {
                              return 1000;
                          }
                      }
                      curParent = curParent.Parent;
                  }
              }
              return -1;
		}

		public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
		{
			return new EL6224ConnectorEditor();
		}

		#endregion
        }
}
