/*
 * Fills a single-column, flat tree table with the commands of one command category, each row
 * showing an icon and a name. The model takes a category's commands from the engine's command
 * manager. It drops those the optional filter rejects or that Common.SafeHidden flags, wraps the
 * rest in read-only leaf nodes and adds them as root nodes sorted by displayed text. Each node
 * looks up its name and icon again whenever its value is read.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	internal class CommandPanelCommandsTreeTableModel : AbstractTreeTableModel
	{
		CommandFilterHandler _filter = null;
		
		internal CommandPanelCommandsTreeTableModel(CommandFilterHandler filter)
		{
			this._filter = filter;
			
			// nur 1 spalte
			this.UnderlyingModel.AddColumn(
				string.Empty,
				System.Windows.Forms.HorizontalAlignment.Left,
				IconLabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
		}
		
		/// <summary>
		/// Replaces every row, and a null category leaves the table empty. An exception while
		/// filtering or wrapping one command skips only that command, so the rest are still listed.
		/// </summary>
		internal void Refill(CommandPanelCommandCategoryTreeTableNode categoryNode)
		{
			this.UnderlyingModel.ClearRootNodes();
			
			LList<CommandPanelCommandTreeTableNode> list = new LList<CommandPanelCommandTreeTableNode>();
			
			if (categoryNode != null) {
				foreach (ICommand command in APEnvironment.Engine.CommandManager.GetCommands(categoryNode.CommandCategoryGuid)) {
					try {
						if (this._filter == null || this._filter(command)) {
							Guid commandGuid = TypeGuidAttribute.FromObject(command).Guid;
							if (!Common.SafeHidden(commandGuid, command)) {
								CommandPanelCommandTreeTableNode node = new CommandPanelCommandTreeTableNode(commandGuid, command);
								list.Add(node);
							}
						}
					} catch {
					}
				}
			}
			
			// sortieren anhand des angezeigten namens
			list.Sort(delegate(CommandPanelCommandTreeTableNode node1, CommandPanelCommandTreeTableNode node2) {
				          // Compares without ampersand access-key markers, using the current
				          // culture, so "&Save" sorts as "Save".
				          string text1 = node1.GetText().Replace("&", "");
				          string text2 = node2.GetText().Replace("&", "");
				          return string.Compare(text1, text2);
			          });
			
			foreach (CommandPanelCommandTreeTableNode node in list) {
				this.UnderlyingModel.AddRootNode(node);
			}
		}
	}
	
	internal class CommandPanelCommandTreeTableNode : ITreeTableNode
	{
		private Guid _commandGuid;
		private ICommand _command;
		
		internal Guid CommandGuid {
			get { 
				return this._commandGuid; 
			}
		}
		
		internal CommandPanelCommandTreeTableNode(Guid commandGuid, ICommand command)
		{
			if (command == null) {
				throw new ArgumentNullException("command");
			}
			
			this._commandGuid = commandGuid;
			this._command = command;
		}
		
		/// <summary>
		/// ICommandManager5's context-free name wins over ICommandManager3's name, which wins over
		/// the command's own Name. Ampersands are removed, so "&amp;Open" shows as "Open".
		/// </summary>
		internal string GetText()
		{
			string text;
			
			if (APEnvironment.Engine.CommandManager is ICommandManager5) {
				text = ((ICommandManager5)APEnvironment.Engine.CommandManager).GetCommandContextlessName(this._commandGuid);
			} else if (APEnvironment.Engine.CommandManager is ICommandManager3) {
				text = ((ICommandManager3)APEnvironment.Engine.CommandManager).GetCommandName(this._commandGuid);
			} else {
				text = this._command.Name;
			}
			
			return text.Replace("&", "");
		}
		
		internal Image GetImage()
		{
			Icon icon;
			
			// A null icon from either source is replaced by the embedded NoIcon resource before
			// the bitmap conversion.
			if (APEnvironment.Engine.CommandManager is ICommandManager3) {
				icon = ((ICommandManager3)APEnvironment.Engine.CommandManager).GetCommandSmallIcon(this._commandGuid);
			} else {
				icon = this._command.SmallIcon;
			}
			
			if (icon == null) {
				icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.PackageManagement.Resources.NoIcon.ico");
			}
			
			return Bitmap.FromHicon(icon.Handle);
		}

        #region ITreeTableNode
		
        /// <summary>
        /// Nodes are leaves with no parent, so every child-related member reports empty or throws.
        /// </summary>
        public int ChildCount
        {
            get
            {
				return 0;
			}
		}
		
        public ITreeTableNode GetChild(int nIndex)
        {
			throw new ArgumentOutOfRangeException("nIndex"); // es gibt keine children
		}


        public int GetIndex(ITreeTableNode node)
        {
			return -1;
		}

        /// <summary>
        /// Every column gets the same icon-and-text cell, built anew on each call.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
			return new IconLabelTreeTableViewCellData(this.GetImage(), this.GetText());
		}


        public bool HasChildren
        {
            get
            {
				return false;
			}
		}
		
        public bool IsEditable(int nColumnIndex)
        {
			return false;
		}

        public ITreeTableNode Parent
        {
            get
            {
				return null;
			}
		}
		
        public void SetValue(int nColumnIndex, object value)
        {
			throw new InvalidOperationException("This node is read-only.");
		}

        public void SwapChildren(int nIndex1, int nIndex2)
        {
			throw new ArgumentOutOfRangeException("nIndex1");
		}
		#endregion
	}
}
