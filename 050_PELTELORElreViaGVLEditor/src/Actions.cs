using System;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.LanguageModelUtilities;

using PELTELOR.ElreVia.ApplicationObject;

using PELTELOR.ElreVia.VarDeclObject;

using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.GVLEditor
{
	#region Begin - Commands ///////////////////////////////////////////////////////////////////////////////////////////

	/// --------------------------------------------------------------------------------------
	///   <summary>
	///   Class for the command "ClearList"
	///   </summary>
	/// --------------------------------------------------------------------------------------
	[TypeGuid("{E6FD1BFD-16E8-4b72-8674-CBF23A018243}")]
	[SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
	public class ClearList : IStandardCommand
	{

		/// <summary>
		/// Runs before ExecuteBatch, and its result becomes the batch arguments. An empty array
		/// lets the clear run, while { "cancel" } makes ExecuteBatch return without changing
		/// anything.
		/// </summary>
		public string[] CreateBatchArguments()
		{
			GVLEditor activeInstance = Common.FocusedGVLEditor;

			if (activeInstance == null)
			{
				return new string[0];
			}

			//Get the variable list as persistent
			IMetaObject mo = activeInstance.GetObjectToRead();
			if (mo == null)
			{
				return new string[0];
			}

			// An unchanged persistent list needs no confirmation. Objects that do not implement
			// IPersistentGVLObject3 skip this test and always reach the prompt.
			if (mo.Object is IPersistentGVLObject3)
			{
				if ((mo.Object as IPersistentGVLObject3).CheckIfListIsChanged() == false)
				{
					return new string[0];
				}
			}

			String stQuestion = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Query_ReorderPersistentVariables");

			// Yes is the default answer, so only an explicit No cancels the command.
			if (APEnvironment.MessageService.Prompt(stQuestion, PromptChoice.YesNo, PromptResult.Yes, "Query_ReorderPersistentVariables", new object[0]) == PromptResult.No)
			{
				return new string[] { "cancel" };
			}

			// Reached after Yes, and also when the object is not an IPersistentGVLObject3.
			return new string[0];
		}

		#region IStandardCommand

		#region IControlable Members

		public void AddedToUI()
		{
			return;
		}

		public void RemovedFromUI()
		{
			return;
		}

		#endregion


		#region ICommand Members

		public Guid Category
		{
			get
			{
				return GVLCommands.TheGuid;
			}
		}
		/// <summary>
		/// Command name
		/// </summary>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_ClearList_Name");
			}
		}

		/// <summary>
		/// Command description
		/// </summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_ClearList_Desc");
			}
		}

		/// <summary>
		/// Text to display as tooltip
		/// </summary>
		public string ToolTipText
		{
			get
			{
				return Description;
			}
		}

		/// <summary>
		/// Icon for the menu item
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Icon for the toolbar button
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				// Reuses SmallIcon, so both icons are null.
				return this.SmallIcon;
			}
		}

		/// <summary>
		/// Determine whether command is currently enabled or not
		/// </summary>
		/// 
		public bool Enabled
		{
			// Applies the same checks as CreateBatchArguments, and also requires that the editor
			// has no online application (Guid.Empty).
			get
			{
				GVLEditor activeInstance = Common.FocusedGVLEditor;

				if (activeInstance == null)
				{
					return false;
				}

				//Get the variable list as persistent
				IMetaObject mo = activeInstance.GetObjectToRead();
				if (mo == null)
				{
					return false;
				}

				if (mo.Object is IPersistentGVLObject3)
				{
					if ((mo.Object as IPersistentGVLObject3).CheckIfListIsChanged() == false)
					{
						return false;
					}
				}
                // Enable only if not online
                return activeInstance.OnlineState.OnlineApplication == Guid.Empty;
			}
		}

		/// <summary>
		/// DetermUine whether command is currently visible or not
		/// </summary>
		/// <param name="bContextMenu">True if the menu item is for a context menu</param>
		/// <returns></returns>
		public bool IsVisible(bool bContextMenu)
		{
			// Visibility depends only on Common.ExtendedPersistent, so the command can be visible
			// while disabled.
			return Common.ExtendedPersistent;
		}

		#endregion

		#endregion

		#endregion End - Commands /////////////////////////////////////////////////////////////////////////////////////




		#region IBatchCommand Members

		private static readonly String[] BATCH_COMMAND = new String[] { "Clear" };
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		/// <summary>
		/// Accepts zero or one argument, and more than one throws. Only the exact string "cancel"
		/// aborts; any other single argument is treated like no argument.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}

			if (arguments.Length > 1)
			{
				throw new BatchTooManyArgumentsException(ClearList.BATCH_COMMAND, arguments.Length, 0);
			}

			if ((arguments.Length == 1) && (arguments[0] == "cancel"))
			{
				return;
			}

			GVLEditor activeInstance = Common.FocusedGVLEditor;

			if (activeInstance == null)
			{
				return;
			}

			// The clear goes through GetObjectToModify, while the checks above use
			// GetObjectToRead.
			IMetaObject mo = activeInstance.GetObjectToModify();

			if (mo == null)
			{
				return;
			}

			// The list is cleared only when the object implements IPersistentGVLObject2. Otherwise
			// nothing happens and no error is raised.
			if (mo.Object is IPersistentGVLObject2)
			{
				(mo.Object as IPersistentGVLObject2).CleanList();
			}
		}

		#endregion
	}

	#region End - Commands /////////////////////////////////////////////////////////////////////////////////////

	/// --------------------------------------------------------------------------------------
	///   <summary>
	///   Class for the command "AddAllInstancePaths"
	///   </summary>
	/// --------------------------------------------------------------------------------------
	[TypeGuid("{76FAD7FD-C8AB-417e-9A60-67FCA40BAEDA}")]
	[SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
	public partial class AddAllInstancePaths : IStandardCommand
	{
		#region IBatchCommand Members

		private static readonly String[] BATCH_COMMAND = new String[] { "var_persistent", "addallinstpaths" };
		public string[] CreateBatchArguments()
		{
			// This command has an own dialog no need for a questionable.
			return new string[0];
		}

		#endregion

		#region IStandardCommand

		#region IControlable Members

		public void AddedToUI()
		{
			return;
		}

		public void RemovedFromUI()
		{
			return;
		}

		#endregion


		#region ICommand Members

		public Guid Category
		{
			get
			{
				return GVLCommands.TheGuid;
			}
		}
		/// <summary>
		/// Command name
		/// </summary>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_AddAllInstancePaths_Name");
			}
		}

		/// <summary>
		/// Command description
		/// </summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Command_AddAllInstancePaths_Desc");
			}
		}

		/// <summary>
		/// Text to display as tooltip
		/// </summary>
		public string ToolTipText
		{
			get
			{
				return Description;
			}
		}

		/// <summary>
		/// Icon for the menu item
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Icon for the toolbar button
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		/// <summary>
		/// Determine whether command is currently enabled or not
		/// </summary>
		/// 
		public bool Enabled
		{
			get
			{
				// Enabled and IsVisible use the same condition, so the command is hidden exactly
				// when it is disabled.
				return Common.IsPersistentObjectEdited;
			}
		}

		/// <summary>
		/// DetermUine whether command is currently visible or not
		/// </summary>
		/// <param name="bContextMenu">True if the menu item is for a context menu</param>
		/// <returns></returns>
		public bool IsVisible(bool bContextMenu)
		{
			return Common.IsPersistentObjectEdited;
		}

		#endregion

		#endregion

		#endregion End - Commands /////////////////////////////////////////////////////////////////////////////////////




		#region IBatchCommand Members

		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}
		#endregion
	}

	#region private classes

	/// <summary>
	/// Implementation of IVarDeclaration. does not belong to any variable list.
	/// </summary>
#pragma warning disable 0618 // IVarDeclaration2 is marked obsolete, but clients still have to implement it, so we can not implement only IVarDeclaration
	internal class MyVarDeclaration : PELTELOR.ElreVia.VarDeclObject.IVarDeclaration3
#pragma warning restore 0618
	{
		/// <summary>
		/// instance path
		/// </summary>
		String _stInstancePath;
		/// <summary>
		/// symbol variable
		/// </summary>
		IVariable _var;
		/// <summary>
		/// variable name
		/// </summary>
		String _stName;
		/// <summary>
		/// initialisation?
		/// </summary>
		bool _bUseInitialValue;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="stInstancePath"></param>
		/// <param name="var"></param>
		/// <param name="stName"></param>
		/// <param name="bUseInitialValue"></param>
		internal MyVarDeclaration(String stInstancePath, IVariable var, String stName, bool bUseInitialValue)
			: base()
		{
			// The properties read _var each time they are called, so Type and InitValue follow the
			// variable's current state.
			_stInstancePath = stInstancePath;
			_var = var;
			_stName = stName;
			_bUseInitialValue = bUseInitialValue;
		}

		/// <summary>
		/// Pragmas
		/// </summary>
		public string[] Pragmas
		{
			get { return null; }
		}

		/// <summary>
		/// Scope
		/// </summary>
		public VarDeclarationScope Scope
		{
			get { return VarDeclarationScope.Persistent; }
		}

		/// <summary>
		/// The name of the variable
		/// </summary>
		public string Name
		{
			// Reports the instance path rather than stName, so the declaration is named after the
			// path.
			get { return _stInstancePath; }
		}

		/// <summary>
		/// The type of the variable
		/// </summary>
		public string Type
		{
			get
			{
				// A variable without a type is declared as BOOL.
				if (_var.Type != null)
				{
					return _var.Type.ToString();
				}
				else
				{
					return "BOOL";
				}
			}
		}

		/// <summary>
		/// The initial value (if any) of the variable
		/// </summary>
		public string InitValue
		{
			get
			{
				// The result is null unless initialisation was requested and the variable also has
				// an initial value.
				if (_bUseInitialValue == false)
				{
					return null;
				}
				if (_var.Initial != null)
				{
					return _var.Initial.ToString();
				}
				return null;
			}
		}

		/// <summary>
		/// The address (if any) of the variable
		/// </summary>
		public string Address
		{
			get { return null; }
		}

		/// <summary>
		/// A comment (if any) to the variable
		/// </summary>
		public string Comment
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InstPathComment"); }
		}

		/// <summary>
		/// Flags
		/// </summary>
		public VarDeclarationFlags Flags
		{
			// Scope and Flags both mark the declaration persistent, and Flags adds Retain as well.
			get { return VarDeclarationFlags.Retain | VarDeclarationFlags.Persistent; }
		}

		/// <summary>
		/// Implied
		/// </summary>
		public bool Implicit
		{
			get { return false; }
		}

		/// <summary>
		/// mark an instance path
		/// </summary>
		public bool InstancePath
		{
			get { return true; }
		}
	}
	#endregion
}
