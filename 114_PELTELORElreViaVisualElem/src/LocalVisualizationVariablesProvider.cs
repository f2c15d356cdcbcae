/*
 * Offers a visualization's local variables as extra input assistant entries. GetAdditionalItems
 * checks that the object is a visualization and loads it, preferring an open editor's copy. The
 * visual interface service then lists its local variables, and each one is wrapped in a
 * VisualizationVariableInputAssistantItem bound to the same project and object.
 */
using System;
using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject;

using PELTELOR.ElreVia.InputAssistant;

using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.LanguageModelUtilities;


namespace PELTELOR.ElreVia.VisualElem {
	/// <summary>
	/// Provides the local variables of a visualization as additional input assistant items.
	/// </summary>
	class LocalVisualizationVariablesProvider : IAdditionalInputAssistantItemsProvider {

		#region IAdditionalInputAssistantItemsProvider Members

		public IInputAssistantItem[] GetAdditionalItems() {
			IMetaObjectStub mosVisu = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _objectGuid);
			// Any other object type yields an empty array rather than null.
			if (typeof(IVisualObject).IsAssignableFrom(mosVisu.ObjectType)) {
				IVisualInterfaceService2 svcVIS = APEnvironment.CreateVisualInterfaceService();
				IVisualObject vo = FindVisualObject(_projectHandle, _objectGuid);
				svcVIS.Initialize(vo);
				IVisualInterfaceVariable[] vars = svcVIS.GetVariables(GetVariablesRequest.Local);

				IInputAssistantItem[] resInput = new IInputAssistantItem[vars.Length];
				int iCount = 0;
				foreach (IVisualInterfaceVariable v in vars)
					resInput[iCount++] = new VisualizationVariableInputAssistantItem(v, _projectHandle, _objectGuid);
				return resInput;
			}
			else
				return new IInputAssistantItem[0];
		}

		/// <summary>
		/// The first editor's object is preferred over the stored one, and an exception while
		/// reading it falls back to the stored object. The result is null when the object is not an
		/// IVisualObject.
		/// </summary>
		private static IVisualObject FindVisualObject(int projectHandle, Guid objectGuid) {
			IVisualObject vo = null;
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
			IEditor[] eds = APEnvironment.Engine.EditorManager.GetEditors(mo);
			if (eds.Length > 0) {
				try {
					vo = eds[0].GetObjectToRead().Object as IVisualObject;
				}
				catch
				{
					vo = mo.Object as IVisualObject;
				}
			}
			else {
				vo = mo.Object as IVisualObject;
			}
			return vo;
		}

		public LocalVisualizationVariablesProvider(int projectHandle, Guid objectGuid) {
			_projectHandle = projectHandle;
			_objectGuid = objectGuid;
		}

		#endregion

		private int _projectHandle;
		private Guid _objectGuid;
	}
}
