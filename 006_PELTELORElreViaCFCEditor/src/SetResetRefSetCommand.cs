/*
 * Defines three toggle commands that read and change one editor setting through the focused CFC
 * editor, one command for each of the values Set, Reset and SetReset of SetResetRef. The three
 * commands work the same way. Each reports itself checked when the editor's IsSetResetRef matches
 * its own value, is enabled when CanSetResetRef allows that value, and on execution passes the
 * value to SetResetRef. They share no fields. Each looks up Common.FocusedCFCEditor on every call
 * and has its own batch path under "cfc setreset".
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;

using System;
using System.Drawing;

using PELTELOR.ElreVia.CFCObject;

#region Using directives

using PELTELOR.ElreVia.Core;

#endregion

namespace PELTELOR.ElreVia.CFCEditor
{
	#region Add Set and Reset Commands

	/// <summary>
	/// Toggle for SetResetRef.Set, reachable in batch form as "cfc setreset set".
	/// </summary>
	[TypeGuid("{818368CB-9BE2-4fd4-B5C2-7B38820B304E}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_set_reset_s.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/S_Set.htm")]
	public class SetResetRefSetCommand : IToggleCommand
	{

		//*** BATCH ***

		static readonly string[] BATCH_COMMAND = new string[] { "cfc", "setreset", "set" };

		#region IToggleCommand Members

		/// <summary>
		/// Empty, because ExecuteBatch accepts no arguments.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		#endregion

		#region IToggleCommand Members

		/// <summary>
		/// Marks the toggle as radio-style, fitting the three commands that each stand for one
		/// value of the same setting.
		/// </summary>
		public bool RadioCheck { get { return true; } }

		/// <summary>
		/// False when no editor has focus. Otherwise it is true only when the editor reports Set as
		/// the current value.
		/// </summary>
		public bool Checked
		{
			get
			{
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				if (cfcEditor == null)
					return false;
				return cfcEditor.IsSetResetRef(SetResetRef.Set);
			}
		}

		#endregion

		#region ICommand Members

		public string ToolTipText { get { return Name; } }

		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu)
				return Common.FocusedCFCEditor != null;
			return Common.IsEditingCFCObject;
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return Strings.SetResetRefSetCommand_Description; }
		}

		public string Name
		{
			get { return Strings.SetResetRefSetCommand_Name; }
		}

		/// <summary>
		/// Asks the editor whether Set may be applied now. The value passed here must match the one
		/// used by Checked and ExecuteBatch.
		/// </summary>
		public bool Enabled
		{
			get
			{
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				if (cfcEditor == null)
					return false;
				return cfcEditor.CanSetResetRef(SetResetRef.Set);
			}
		}

		/// <summary>
		/// Arguments are validated before the editor lookup. With no focused editor, nothing is
		/// changed.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			CFCEditor cfcEditor = Common.FocusedCFCEditor;
			if (cfcEditor != null)
				cfcEditor.SetResetRef(SetResetRef.Set);
		}

		#endregion

		#region IStandardCommand Members

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			// Embedded Set icon, loaded on each access and reused by LargeIcon.
			get { return ((IEngine) APEnvironment.Engine).ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.SetResetSetSmall.ico"); }
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return CFCCommandCategory.TypeGuid; }
		}

		#endregion

		#region ICommand Members


		public string[] BatchCommand { get { return BATCH_COMMAND; } }

		#endregion

	}

	#endregion

	#region Reset Command
	/// <summary>
	/// Toggle for SetResetRef.Reset, batch path "cfc setreset reset". Apart from the value, strings
	/// and icon, it matches the Set command.
	/// </summary>
	[TypeGuid("{AE8B8369-9A02-4114-B1DD-DC5D4F5FE820}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_set_reset_r.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/R_Reset.htm")]
	public class SetResetRefResetCommand : IToggleCommand
	{

		//*** BATCH ***

		static readonly string[] BATCH_COMMAND = new string[] { "cfc", "setreset", "reset" };

		#region IToggleCommand Members

		public string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		#endregion

		#region IToggleCommand Members



		public bool RadioCheck { get { return true; } }

		/// <summary>
		/// Unchecked without a focused editor; checked only while the editor reports Reset.
		/// </summary>
		public bool Checked
		{
			get
			{
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				if (cfcEditor == null)
					return false;
				return cfcEditor.IsSetResetRef(SetResetRef.Reset);
			}
		}

		#endregion

		#region ICommand Members

		public string ToolTipText { get { return Name; } }

		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu)
				return Common.FocusedCFCEditor != null;
			return Common.IsEditingCFCObject;
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return Strings.SetResetRefResetCommand_Description; }
		}

		public string Name
		{
			get { return Strings.SetResetRefResetCommand_Name; }
		}

		/// <summary>
		/// Enabled only when a focused editor accepts Reset through CanSetResetRef.
		/// </summary>
		public bool Enabled
		{
			get
			{
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				if (cfcEditor == null)
					return false;
				return cfcEditor.CanSetResetRef(SetResetRef.Reset);
			}
		}

		/// <summary>
		/// Null or any argument throws first. Then Reset is applied to the focused editor, if there
		/// is one.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			CFCEditor cfcEditor = Common.FocusedCFCEditor;
			if (cfcEditor != null)
				cfcEditor.SetResetRef(SetResetRef.Reset);
		}

		#endregion

		#region IStandardCommand Members

		public void AddedToUI()
		{
		}

		public System.Drawing.Icon SmallIcon
		{
			// Embedded Reset icon, shared with LargeIcon.
			get { return ((IEngine) APEnvironment.Engine).ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.SetResetResetSmall.ico"); }
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return CFCCommandCategory.TypeGuid; }
		}

		#endregion

		#region ICommand Members

		public string[] BatchCommand { get { return BATCH_COMMAND; } }

		#endregion

	}
	#endregion

	#region Ref Command
	/// <summary>
	/// Third toggle, batch word "ref". In Checked, Enabled and ExecuteBatch it works with
	/// SetResetRef.SetReset, and it carries no online-help attributes.
	/// </summary>
	[TypeGuid("{4C60A44C-2AA9-477D-B20E-AF08A6FD1EB5}")]
	public class SetResetRefRefCommand : IToggleCommand
	{

		//*** BATCH ***

		static readonly string[] BATCH_COMMAND = new string[] { "cfc", "setreset", "ref" };

		#region IToggleCommand Members

		public bool RadioCheck { get { return true; } }

		/// <summary>
		/// Written as a single short-circuit expression: when no editor has focus, &amp;&amp;
		/// returns false without calling IsSetResetRef.
		/// </summary>
		public bool Checked
		{
			get
			{
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				return cfcEditor != null && cfcEditor.IsSetResetRef(SetResetRef.SetReset);
			}
		}


		public string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		#endregion

		#region IStandardCommand Members

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return CFCCommandCategory.TypeGuid; }
		}

		public string Name
		{
			get { return Strings.SetResetRefRefCommand_Name; }
		}

		public string Description
		{
			get { return Strings.SetResetRefRefCommand_Description; }
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return ((IEngine) APEnvironment.Engine).ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.RefAssignSmall.ico"); }
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		/// <summary>
		/// The same short-circuit pattern as Checked. CanSetResetRef is only called on a non-null
		/// editor.
		/// </summary>
		public bool Enabled
		{
			get
			{
				CFCEditor cfcEditor = Common.FocusedCFCEditor;
				return cfcEditor != null && cfcEditor.CanSetResetRef(SetResetRef.SetReset);
			}
		}

		public bool IsVisible(bool bContextMenu)
		{
			if (bContextMenu)
				return Common.FocusedCFCEditor != null;
			return Common.IsEditingCFCObject;
		}

		#endregion

		#region ICommand Members

		public string[] BatchCommand { get { return BATCH_COMMAND; } }

		/// <summary>
		/// Follows the zero-argument batch contract of the other two commands, then applies
		/// SetReset to the focused editor, if there is one.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

			CFCEditor cfcEditor = Common.FocusedCFCEditor;
			if (cfcEditor != null)
				cfcEditor.SetResetRef(SetResetRef.SetReset);
		}

		#endregion
	}

	#endregion
}
