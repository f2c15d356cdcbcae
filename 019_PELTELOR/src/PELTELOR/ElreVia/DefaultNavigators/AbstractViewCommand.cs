using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	/// <summary>
	/// Abstract base for <see cref="ICommand"/>s which open one of the default navigators.
	/// </summary>
	public abstract class AbstractViewCommand : IStandardCommand
	{
		#region Members

		/// <summary>
		/// GUID of command category: "views".
		/// </summary>
		internal static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");

		/// <summary>
		/// GUID of workspace meta object.
		/// </summary>
		internal static readonly Guid GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");

		#endregion		
		
		#region Constructor

		/// <summary>
		/// Protected base constructor.
		/// </summary>
		protected AbstractViewCommand()
		{
		}

		#endregion

		#region ICommand Members

		/// <summary>
		/// The small icon this <see cref="ICommand"/> is to be displayed with.
		/// </summary>
		public abstract Icon SmallIcon
		{
			get;
		}

		/// <summary>
		/// The large icon this <see cref="ICommand"/> is to be displayed with.
		/// </summary>
		public abstract Icon LargeIcon
		{
			get;
		}

		/// <summary>
		/// The name of this <see cref="ICommand"/>.
		/// </summary>
		public abstract string Name
		{
			get;
		}

		/// <summary>
		/// The tool tip text of this <see cref="ICommand"/>.
		/// </summary>
		public string ToolTipText
		{
			get
			{
				// The tool tip always repeats the localized name.
				return Name;
			}
		}

		/// <summary>
		/// Describes the purpose and effects of this <see cref="ICommand"/>.
		/// </summary>
		public abstract string Description
		{
			get;
		}

		/// <summary>
		/// Gets whether this command shall be visible in a certain situation.
		/// </summary>
		/// <param name="bContextMenu">True if this command shall be contained in the context menu of a certain object.</param>
		public virtual bool IsVisible(Boolean bContextMenu)
		{
			// View commands appear in menus and toolbars but never in object context menus.
			// Overrides may narrow this further.
			return !bContextMenu;
		}

		/// <summary>
		/// Checks if this <see cref="ICommand"/> is currently enabled within the UI.
		/// </summary>
		public virtual bool Enabled
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets called each time this command is added to the UI.
		/// </summary>
		public void AddedToUI()
		{
			// nothing to do
		}

		/// <summary>
		/// Gets called each time this command is removed from the UI.
		/// </summary>
		public void RemovedFromUI()
		{
			// nothing to do
		}

		/// <summary>
		/// Gets the category of this command.
		/// </summary>
		public Guid Category
		{
			get
			{
				// All view commands share this category.
				return GUID_VIEWCOMMANDCATEGORY;
			}
		}

		/// <summary>
		/// Obtains the unique name which has to be used when the <see cref="ICommand"/> is invoked via batch system.
		/// </summary>
		public abstract string[] BatchCommand
		{
			get;
		}

		/// <summary>
		/// Obtains the arguments which have to be specified to provide all needed information when the <see cref="ICommand"/> has to be invoked via batch system.
		/// </summary>
		/// <returns>An empty array, as no arguments are needed.</returns>
		public string[] CreateBatchArguments()
		{
			// A new empty array on each call. This matches ExecuteBatch, which rejects any
			// argument.
			return new string[0];
		}

		/// <summary>
		/// Executes the functionality of this <see cref="ICommand"/>.
		/// </summary>
		/// <remarks>This method should be called from the batchsystem only.</remarks>
		/// <param name="arguments">Arguments given from the batch system.</param>
		/// <exception cref="ArgumentNullException">When <paramref name="arguments"/> is null.</exception>
		/// <exception cref="BatchException">To indicate a broken command line.</exception>
		public virtual void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}
			// Exactly zero arguments are accepted. For example, one argument is reported as 1
			// given where 0 are expected.
			if (arguments.Length != 0)
			{
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			}
			// Without a frame there is no UI to open a view in, so the command is refused as
			// interactive-only.
			if (APEnvironment.Engine.Frame == null)
			{
				throw new BatchInteractiveException(BatchCommand);
			}

			IView ret = APEnvironment.Engine.Frame.OpenView(FactoryGuid, null);
			// OpenView may return null. Only a view that was actually opened is made active;
			// otherwise nothing changes.
			if (ret != null)
			{
				APEnvironment.Engine.Frame.ActiveView = ret;
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the <see cref="Guid"/> of the corresponding factory.
		/// </summary>
		protected abstract Guid FactoryGuid
		{
			// The factory passed to OpenView. Subclasses that override ExecuteBatch without
			// opening a view return Guid.Empty here.
			get;
		}

		#endregion
	}
}
