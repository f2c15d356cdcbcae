namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace {
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.VisualElem;

	/// <summary>
	/// Provides an abstract command which configures a visual element which can be switched on/off.
	/// </summary>
	public abstract class CmpTraceMgrUsingElementConfigCommand : IStandardCommand {
		/// <summary>
		/// Component GUIDs for looking up the trace dialog and the application evaluator.
		/// </summary>
		internal static readonly Guid GUID_OBJECT_MANAGER_UTILITIES = new Guid("{41892AE0-6612-4007-9931-DD544013765F}");
		private static readonly Guid GUID_TRACE_CONFIG_DIALOG = new Guid("{1243F3EA-108C-458F-B426-2FD64958718D}");
		private static readonly Guid GUID_APPLICATION_CONFIGURATION_EVALUATOR = new Guid("{A5C89243-982C-48A0-A732-871B6E664B87}");

		/// <summary>
		/// Gets the name of the command.
		/// </summary>
		/// <value>The name of the command.</value>
		public abstract string Name {get;}
		
		/// <summary>
		/// Gets the command string array.
		/// </summary>
		/// <value>The command invocation string array.</value>
		public abstract string[] BatchCommand {get;}
		
		/// <summary>
		/// Gets the small icon of the command.
		/// </summary>
		/// <value>The small icon of the command.</value>
		public abstract Icon SmallIcon {get;}

		/// <summary>
		/// Gets the visual element to configure.
		/// </summary>
		/// <param name="editor">The visual editor in which the command should search for the visual element.</param>
		/// <returns>An instance of <see cref="IVisualElem8"/></returns>
		protected abstract IVisualElem8 GetVisualElemToConfigure(VisualEditor editor);
		
		#region ICommand Members
		
		/// <summary>
		/// Returns the command invocation string array.
		/// </summary>
		/// <returns>The command invocation string array.</returns>
		public string[] CreateBatchArguments() {
			return new string[0];
		}
		
		/// <summary>
		/// Gets a value indicating whether the command is enabled.
		/// </summary>
		/// <value>
		/// 	<see langword="true"/> always as they generally don't require a context.
		/// </value>
		public bool Enabled {
			get {
				return true;
			}
		}
		
		/// <summary>
		/// Called when the command has been added to the user interface.
		/// </summary>
		public void AddedToUI() {
			// do nothing
		}
		
		/// <summary>
		/// Called when the command has been removed from the user interface.
		/// </summary>
		public void RemovedFromUI() {
			// do nothing
		}
		
		/// <summary>
		/// Gets the category ID of the command.
		/// </summary>
		/// <value>The category ID of the command.</value>
		public Guid Category {
			get {
				return VisualEditorCommandCategory.Guid;
			}
		}
		
		/// <summary>
		/// Gets the tool tip text of the current command.
		/// </summary>
		/// <value>
		/// The tool tip text of the current command an empty string
		/// if the command is not bound to one.
		/// </value>
		public string ToolTipText {
			get {
				return this.Name;
			}
		}

		#endregion
		
		/// <summary>
		/// Determines whether the command is visible.
		/// </summary>
		/// <param name="bContextMenu">ignored as the command is generally visible anyway.</param>
		/// <returns><see langword="true"/> if the command can be executed currently; otherwise
		/// <see langword="false"/>.</returns>
		public bool IsVisible(bool bContextMenu) {
			VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			if(null == editor){
				return false;
			}
			// The command is shown only while the open editor has an element that this subclass
			// can configure.
			return null != this.GetVisualElemToConfigure(editor);
		}


		#region IResourceStandardCommand Members
		
		/// <summary>
		/// Gets the large icon of the command.
		/// </summary>
		/// <value>The large icon of the command.</value>
		/// <remarks>As only small icons are available this wraps around the small icon.</remarks>
		public Icon LargeIcon {
			get { return this.SmallIcon; }
		}
		
		/// <summary>
		/// Gets the description (displayed on the status bar for example) for the command.
		/// </summary>
		/// <value>The description for the command.</value>
		public string Description {
			get { return this.ToolTipText; }
		}
		#endregion
		
		/// <summary>
		/// Executes the command in batch mode. None of the parameters are used.
		/// </summary>
		/// <param name="arguments">The argument values - not used.</param>
		public virtual void ExecuteBatch(string[] arguments) {
			VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
			// The element is queried only when an editor is open.
			IVisualElem8 selectedElemToConfigure = null != editor ? this.GetVisualElemToConfigure(editor) : null;
			if(null != editor && null != selectedElemToConfigure) {
				IVisualElemMember traceMember = selectedElemToConfigure.GetVisualElemMember("Trace");
				ITraceMgrPacketContainer packetContainer = null;
				// Only elements whose "Trace" member holds a packet container can be configured;
				// for anything else the command does nothing.
				if(null != traceMember && null != traceMember.Value) {
					packetContainer = traceMember.Value as ITraceMgrPacketContainer;
				}
				if(null != packetContainer) {
					IMetaObject moVisu = editor.GetObjectToRead();
					IConfigurationDialog dlg = this.CreateConfigurationDialog(moVisu, editor.ProjectHandle, selectedElemToConfigure, packetContainer);
					
					// A missing dialog counts as Cancel, so nothing is saved.
					DialogResult res = DialogResult.Cancel;
					if(null != dlg) {
						try {
							// The dialog is always disposed, even when showing it throws.
							res = dlg.ShowDialogAndStorePosition();
						} finally {
							dlg.Dispose();
						}
					}
					if(DialogResult.OK == res) {
						// The screen is saved before the object is reloaded, so the reload starts
						// from the confirmed state.
						editor.Save(true);
						try {
							//Update the object in case it has been affected by the configuration NOT called
							//in the current application domain and thus 
							moVisu = SystemInstances.ObjectMgr.GetObjectToModify(editor.GetObjectToRead());
							editor.UpdateAndInvalidate();
						} finally {
							if(null != moVisu) {
								SystemInstances.ObjectMgr.SetObject(moVisu, true, null);
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Creates an instance of an <see cref="ITraceConfigDialog"/>.
		/// </summary>
		/// <param name="moVisu">The meta object to use for finding the according meta object stub.</param>
		/// <param name="nProjectHandle">the project handle to use.</param>
		/// <param name="selectedElementToConfigure">The visual element to configure.</param>
		/// <param name="traceMgrPacketContainer">The trace element manager packet wrapper to use within the dialog..</param>
		/// <returns>Returns an instance of <see cref="ITraceConfigDialog"/>.</returns>
		protected virtual IConfigurationDialog CreateConfigurationDialog(
			IMetaObject moVisu, int nProjectHandle, IVisualElem8 selectedElementToConfigure, ITraceMgrPacketContainer traceMgrPacketContainer) {
			IApplicationConfigurationEvaluator appConfEvaluator =
				ComponentManager.Singleton.CreateInstance(GUID_APPLICATION_CONFIGURATION_EVALUATOR) as IApplicationConfigurationEvaluator;
			// Two component lookups are made; the evaluator result is used without a null check.
			ITraceConfigDialog dlg = ComponentManager.Singleton.CreateInstance(GUID_TRACE_CONFIG_DIALOG) as ITraceConfigDialog;
			// Without a containing application, the dialog is returned uninitialized.
			IMetaObjectStub moApp = appConfEvaluator.GetDataContainingApplication(moVisu, traceMgrPacketContainer.Element);
			if(null != moApp) {
				ITraceConfigDialog2 dlg2 = dlg as ITraceConfigDialog2;
				ITraceConfigDialog3 dlg3 = dlg as ITraceConfigDialog3;
				// The newest dialog interface gets the most arguments; older versions fall back to
				// shorter Initialize overloads.
				if(null != dlg3) {
					dlg3.Initialize(nProjectHandle, moApp.ObjectGuid, moVisu.ObjectGuid, traceMgrPacketContainer.Packet,
									selectedElementToConfigure);
				} else if(null != dlg2) {
					dlg2.Initialize(nProjectHandle, moApp.ObjectGuid, moVisu.ObjectGuid, traceMgrPacketContainer.Packet);
				} else {
					dlg.Initialize(nProjectHandle, moApp.ObjectGuid, traceMgrPacketContainer.Packet);
				}
			}
			// The caller gets null unless the dialog also supports ITraceConfigDialog4, and in
			// that case the command does nothing.
			return dlg as ITraceConfigDialog4;
		}
	}
}
