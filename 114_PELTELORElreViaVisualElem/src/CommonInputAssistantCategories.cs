/*
 * Supplies the expression input assistant with one variables category whose candidates are
 * filtered for a visualization. GetExpressionCategoriesWithContext builds a ContextInfo for the
 * project handle and calling object and hooks its callback into a new variables category. When the
 * category accepts extra providers, it also registers a provider of the visualization's local
 * variables. ContextInfo works out on the first callback whether the calling object's application
 * uses integrated visualization, and caches that answer.
 */
using System;
using PELTELOR.ElreVia.InputAssistant;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.VisualObject;


namespace PELTELOR.ElreVia.VisualElem {

	/// <summary>
	/// Expression input helpers in the visualization objects
	/// </summary>
	[TypeGuid("{B1C40643-6DCB-4CE6-9473-3FA8185F25F3}")]
	public class CommonInputAssistantCategories: ICommonInputAssistantCategories
	{
		public static CommonInputAssistantCategories Singleton {
			get {return s_singleton;}
		}

		#region ICommonInputAssistantCategories Members

		/// <summary>
		/// Returns a one-element array. Each call creates a new ContextInfo, so the cached context
		/// belongs to that call only.
		/// </summary>
		public IInputAssistantCategory[] GetExpressionCategoriesWithContext(int projectHandle, System.Guid callingObject) {
			ContextInfo contextInfo = new ContextInfo(projectHandle, callingObject);
			IInputAssistantCategory[] resCats = new IInputAssistantCategory[1];
			// Assistant for VisualVariables only
			IVariablesInputAssistantCategory	Variables		= APEnvironment.CreateVariablesInputAssistantCategory();
			Variables.CallbackVariable= new AcceptVariableEventHandler(contextInfo.OnVariableInputAssistantCallback);
			// The local-variables provider is attached only if the category implements the
			// registration interface.
			if (Variables is IRegisterAdditionalInputAssistantItemsProvider)
				((IRegisterAdditionalInputAssistantItemsProvider)Variables).SetProvider(new LocalVisualizationVariablesProvider(projectHandle, callingObject));
			resCats[0] = Variables;
			return resCats;
		}

		#endregion

		internal static CommonInputAssistantCategories s_singleton = new CommonInputAssistantCategories();
		

		#region Subordinate Types

		/// <summary>
		/// Context object for visualization-specific callbacks.
		/// </summary>
		private class ContextInfo
		{
			/// <summary>
			/// Set once AssureContextKnown has run. Both visualization flags stay false if the
			/// object is missing or its parent is not an application.
			/// </summary>
			private bool _contextKnown = false;
			private int _projectHandle;
			private Guid _callingObject;
			private bool _integratedVisu;
			private bool _targetVisu;
			private bool _targetVisuPropertiesEnabled;

			public ContextInfo(int projectHandle, Guid callingObject) {
				_projectHandle = projectHandle;
				_callingObject = callingObject;
				_targetVisuPropertiesEnabled = OptionHelper.GeneralPropertySupport;
			}

			/// <summary>
			/// Unavailable variables are rejected before any context lookup, and non-property
			/// variables are accepted.
			/// </summary>
			public bool OnVariableInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent) {
				if(variable.GetFlag(VarFlag.NotAvailable)) return false;

				AssureContextKnown();
				// selection of properties
				if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
				{
					// Integrated: a property needs the monitoring attribute. Target: general
					// property support decides. Neither known: either condition is enough.
					if (_integratedVisu)
						return (variable.HasAttribute(CompileAttributes.ATTRIBUTE_MONITORING));
					else if (_targetVisu)
						return _targetVisuPropertiesEnabled;
					// otherwise load visualization
					return (_targetVisuPropertiesEnabled || variable.HasAttribute(CompileAttributes.ATTRIBUTE_MONITORING));
				}

				return true;
			}

			private void AssureContextKnown() {
				if(_contextKnown) return;

				// A missing object still marks the context known, so the lookup is not retried.
				if(APEnvironment.ObjectMgr.ExistsObject(_projectHandle, _callingObject)) {
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _callingObject);
					if(mos.ParentObjectGuid != Guid.Empty) {
						IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, mos.ParentObjectGuid);
						if(typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(mosParent.ObjectType)) {
							IVisualInformationService svcVisualization = APEnvironment.CreateVisualizationInformationService();
							try {
								_integratedVisu = svcVisualization.UsesIntegratedVisualization(_projectHandle, mosParent.ObjectGuid);
							}
							catch(ArgumentException) {
								// the application is not yet a multidevice application
								_integratedVisu = true;
							}
							// At most one of the two flags is ever true.
							_targetVisu = !_integratedVisu;
						}
					}
				}

				_contextKnown = true;
			}
		}

		#endregion
	}
}
