namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace {
	using System.Drawing;
	
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.VisualElem;
	
	/// <summary>
	/// Provides an command for switching Trace.
	/// </summary>
	[TypeGuid("{C2737C84-CEAD-4248-9229-7325CBC9141E}")]
	public sealed class TraceConfigCommand : CmpTraceMgrUsingElementConfigCommand {
		/// <summary>
		/// This is the batch command path, as visual/traceconfig.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] {"visual", "traceconfig"};
		
		/// <summary>
		/// Gets the batch command.
		/// </summary>
		/// <value>The batch command to execute this command in batch mode.</value>
		public override string[] BatchCommand {
			get {
				return BATCH_COMMAND;
			}
		}
		///<summary>
		///Gets the small icon of the command
		///</summary>
		public override Icon SmallIcon {
			get {
				// The icon is loaded from an embedded resource on every access.
				return SystemInstances.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.TraceSmall.ico");
			}
		}
		
		/// <summary>
		/// Gets the element to configure.
		/// </summary>
		/// <param name="editor">The editor in which the element is edited.</param>
		/// <returns>The visual element to configure.</returns>
		protected override IVisualElem8 GetVisualElemToConfigure(VisualEditor editor) {
			// The command applies only to the trace element currently selected in the editor; when
			// it returns null, the command is hidden.
			return editor.CurrentlySelectedTrace;
		}

		/// <summary>
		/// The name of the command.
		/// </summary>
		public override string Name {
			get {
				return Strings.TraceConfig_Name;
			}
		}
	}
}
