/*
 * Builds a read-only leaf node that shows one command's small icon and name in a tree table. The
 * constructor looks up the name and icon once, trying ICommandManager5 first, then
 * ICommandManager3, then a plain command lookup, and uses a bundled placeholder icon when none
 * comes back. GetValue then serves that image and name for every column, and the node never has
 * children.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PackageManagement.Properties;
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;

namespace PELTELOR.ElreVia.PackageManagement
{
	#region CommandTreeTableNode2

	internal class CommandTreeTableNode2 : ITreeTableNode
	{
		#region Instance members

		#region Declarations
		private ITreeTableNode _parentNode;
		private string _name;
		private Image _image;
		private Guid _commandGuid;
		#endregion //region Declarations

		#region Properties
		/// <summary>
		/// Gets the identifier of the command this node displays.
		/// </summary>
		public Guid CommandGuid { get { return _commandGuid; } }

		/// <summary>
		/// Gets the command's display name.
		/// </summary>
		public string Name { get { return _name; } }
		#endregion //region Properties
		#region Constructors
		internal CommandTreeTableNode2 (ITreeTableNode parentNode, Guid commandGuid)
		{ 
			_parentNode = parentNode;
			_commandGuid = commandGuid;
			Icon icon;
			// The order of these checks matters: a manager that implements both interfaces takes
			// the ICommandManager5 branch and gets its context-free name.
			if(APEnvironment.Engine.CommandManager is ICommandManager5)
            {
				_name = ((ICommandManager5)APEnvironment.Engine.CommandManager).GetCommandContextlessName(commandGuid);
				icon = ((ICommandManager5)APEnvironment.Engine.CommandManager).GetCommandSmallIcon(commandGuid);
			}
			else if(APEnvironment.Engine.CommandManager is ICommandManager3)
			{
				_name = ((ICommandManager3)APEnvironment.Engine.CommandManager).GetCommandName(commandGuid);
				icon = ((ICommandManager3)APEnvironment.Engine.CommandManager).GetCommandSmallIcon(commandGuid);
			}
			else
			{
				ICommand command = APEnvironment.Engine.CommandManager.GetCommand (commandGuid);
				_name = command.Name;
				icon = command.SmallIcon;
			}

			// A command without a small icon still gets an image, so GetValue never hands the view
			// a null image.
			if (icon == null)
				icon = APEnvironment.Engine.ResourceManager.GetIcon (this.GetType (), "PELTELOR.ElreVia.PackageManagement.Resources.NoIcon.ico");

			// The icon is turned into a bitmap once here, and every later GetValue call reuses
			// that same image.
			_image = Bitmap.FromHicon (icon.Handle);
		}
		#endregion //region Constructors

		#region Methods
		/// <summary>
		/// Returns the command's GUID rather than its display name, so two nodes for the same
		/// command give equal strings.
		/// </summary>
		public override string ToString ()
		{
			return CommandGuid.ToString ();
		}
		#endregion //region Methods

		#region ITreeTableNode Members

		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			// The node has no children, so every index is out of range.
			throw new ArgumentOutOfRangeException ("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <summary>
		/// The column index is ignored: each call returns a new cell holding the same image and
		/// name.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			return new IconLabelTreeTableViewCellData (_image, _name);
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return _parentNode; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
            throw new InvalidOperationException ("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException ("nIndex1");
		}
		#endregion //region ITreeTableNode Members

		#endregion //region Instance members
	}
	#endregion //region CommandTreeTableNode2
}
