/*
 * Shows every stored credential of the password manager in a read-only table with a reveal column
 * and a copy column. Initialize rebuilds the rows from the password manager, fetching each
 * password with the given master password, then sorts the rows and fits the first three columns. A
 * left click goes from OnViewMouseUp to ClickCell, which either flips the row's reveal flag and
 * refreshes the row, or copies its password. Without a password manager the table stays empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.UserManagementUI
{
	/// <summary>
	/// Lists the entries of the password manager (subject, user name, hidden password), sorted;
	/// a row's reveal button shows or hides its password, its copy button puts it on the clipboard.
	/// </summary>
	public class PasswordManagerDialog : Form
	{
		/// <summary>
		/// Column indices follow the AddColumn order in the constructor: subject 0, user name 1,
		/// password 2, reveal 3, copy 4. Changing that order breaks ClickCell.
		/// </summary>
		internal const int COLUMN_REVEAL = 3;
		internal const int COLUMN_COPY = 4;

		readonly TreeTableView _view = new TreeTableView { Dock = DockStyle.Fill, ReadOnly = true, GridLines = true };
		readonly DefaultTreeTableModel _model = new DefaultTreeTableModel();

		public PasswordManagerDialog()
		{
			Text = Strings.PasswordMgr_OpenPasswordMgr;
			ClientSize = new Size(560, 300);
			MinimizeBox = false;
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;

			_model.AddColumn(Strings.PasswordMgr_Subject, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, false);
			_model.AddColumn(Strings.PasswordMgr_UserName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, false);
			_model.AddColumn(Strings.PasswordMgr_Password, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, null, false);
			_model.AddColumn(string.Empty, HorizontalAlignment.Center, new ButtonRenderer(LoadIcon("Reveal.ico")), null, false);
			_model.AddColumn(string.Empty, HorizontalAlignment.Center, new ButtonRenderer(LoadIcon("Copy.ico")), null, false);
			_view.Model = _model;
			_view.MouseUp += OnViewMouseUp;

			Button closeButton = new Button { Text = Strings.Close, DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
			Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
			// The button is placed from the panel's initial width and anchored right and bottom,
			// so it keeps its distance from the right edge when the panel resizes.
			closeButton.Location = new Point(buttons.Width - closeButton.Width - 8, 6);
			buttons.Controls.Add(closeButton);
			Controls.Add(_view);
			Controls.Add(buttons);
			CancelButton = closeButton;
		}

		/// <summary>
		/// The entries shown, in their order.
		/// </summary>
		internal DefaultTreeTableModel Model
		{
			get { return _model; }
		}

		/// <summary>
		/// Fills the list with the entries the master password opens.
		/// </summary>
		public void Initialize(string stMasterPassword)
		{
			// Clearing first means a second call replaces the rows instead of duplicating them,
			// and the list is left empty when there is no password manager.
			_model.ClearRootNodes();
			if (APEnvironment.PasswordMgrOrNull == null)
			{
				return;
			}
			foreach (string stSubject in APEnvironment.PasswordMgrOrNull.GetSubjects())
			{
				foreach (string stUserName in APEnvironment.PasswordMgrOrNull.GetUsers(stSubject))
				{
					_model.AddRootNode(new PasswordManagerEntryNode(stSubject, stUserName, APEnvironment.PasswordMgrOrNull.GetPassword(stSubject, stUserName, stMasterPassword)));
				}
			}
			// Sorting runs once all rows are added; the loop after it sizes only the three text
			// columns and leaves the button columns as they are.
			_model.Sort(null, false, PasswordManagerEntryNodeComparer.Singleton);
			for (int i = 0; i < 3; i++)
			{
				_view.AdjustColumnWidth(i, true);
			}
		}

		/// <summary>
		/// Runs the button of the cell: reveal toggles the password, copy puts it on the clipboard.
		/// </summary>
		internal void ClickCell(PasswordManagerEntryNode node, int nColumnIndex)
		{
			if (nColumnIndex == COLUMN_REVEAL)
			{
				node.Reveal = !node.Reveal;
				// Raises a change for this node's index so the view redraws the row with its new
				// reveal state.
				_model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(node), node));
			}
			else if (nColumnIndex == COLUMN_COPY && !string.IsNullOrEmpty(node.Password))
			{
				Clipboard.SetText(node.Password);
			}
		}

		static Icon LoadIcon(string stName)
		{
			// The resource name is a fixed prefix plus the file name; for example, "Copy.ico"
			// becomes PELTELOR.ElreVia.UserManagementUI.Resources.Copy.ico.
			using (System.IO.Stream stream = typeof(PasswordManagerDialog).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.UserManagementUI.Resources." + stName))
			{
				return new Icon(stream);
			}
		}

		void OnViewMouseUp(object sender, MouseEventArgs e)
		{
			int nColumnIndex;
			TreeTableViewNode viewNode = _view.GetNodeAt(e.X, e.Y, out nColumnIndex);
			PasswordManagerEntryNode node = viewNode != null ? _view.GetModelNode(viewNode) as PasswordManagerEntryNode : null;
			// Only a left-button release over an entry row does anything; releases on empty space
			// or on other node types are ignored.
			if (node != null && e.Button == MouseButtons.Left)
			{
				ClickCell(node, nColumnIndex);
			}
		}
	}
}
