/*
 * Supplies the pieces a tree table view needs to list stored credentials. PasswordManagerEntryNode
 * is a leaf row with no parent or children. Its read-only columns show the subject, the user name,
 * and either the password or a mask, depending on its Reveal flag. ButtonRenderer paints a cell as
 * a flat button with an icon centred in it. PasswordManagerEntryNodeComparer orders entries by
 * subject and then by user name, ignoring case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.UserManagementUI
{
	#region class PasswordManagerEntryNode

	/// <summary>
	/// A node which is processable by a tree table view.
	/// </summary>
	class PasswordManagerEntryNode : ITreeTableNode
	{
		/// <summary>
		/// Returned for the password column in place of the real password while Reveal is false.
		/// </summary>
		static readonly string REVEALED_PASSWORD = "**********";

		public PasswordManagerEntryNode(string subject, string userName, string password)
		{
			Subject = subject;
			UserName = userName;
			Password = password;
		}

		//---mandatory ---
		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// A leaf has no valid child index, so every call throws, consistent with ChildCount of
		/// zero and GetIndex returning -1.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			// Maps a column index to a cell value: 0 gives Subject, 1 gives UserName and 2 gives
			// the password or mask; any index outside the five cases throws
			// ArgumentOutOfRangeException.
			switch (nColumnIndex)
			{
			case 0:	// subject
				return Subject;
			case 1:	// username
				return UserName;
			case 2:	// password
				return Reveal ? Password : REVEALED_PASSWORD;
			// Case labels in a switch must be distinct constants, so COLUMN_REVEAL and COLUMN_COPY
			// cannot equal 0, 1 or 2; these two columns carry no text of their own.
			case PasswordManagerDialog.COLUMN_REVEAL:	// reveal
				return string.Empty;
			case PasswordManagerDialog.COLUMN_COPY:	// copy password
				return string.Empty;
			default:
				throw new ArgumentOutOfRangeException("nColumnIndex");
			}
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
			throw new NotSupportedException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}

		//---application specific---
		/// <summary>
		/// Gets the subject of this entry.
		/// </summary>
		public string Subject { get; private set; }

		/// <summary>
		/// Gets the user name of this entry.
		/// </summary>
		public string UserName { get; private set; }

		/// <summary>
		/// Gets the password of this entry.
		/// </summary>
		public string Password { get; private set; }

		/// <summary>
		/// Gets or sets whether to reveal the password.
		/// </summary>
		public bool Reveal { get; set; }
	}

	#endregion

	#region class ButtonRenderer

	class ButtonRenderer : ITreeTableViewRenderer
	{
		private Icon Icon
		{
			get;
			set;
		}

		public ButtonRenderer(Icon icon)
		{
			if (icon == null)
			{
				throw new ArgumentNullException("icon");
			}
			Icon = icon;
		}

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// Any exception while measuring or painting is swallowed, leaving the cell as far as
			// it was drawn.
			try
			{
				// get rectangle
				Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Border);
				// Shrinks the border rectangle by one pixel on every side, so a 20 by 16 cell at
				// (0,0) becomes 18 by 14 at (1,1).
				rect.X++; rect.Y++; rect.Width -= 2; rect.Height -= 2;

				// draw
				ControlPaint.DrawButton(g, rect, ButtonState.Flat);

				// Centres the icon using integer division: an 18 wide rectangle at X 1 and a 16
				// wide icon give 1 + 9 - 8 = 2.
				g.DrawIcon(Icon, rect.X + rect.Width / 2 - Icon.Width / 2, rect.Y + rect.Height / 2 - Icon.Height / 2); 
			}
			catch
			{
			}
		}

		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			return Rectangle.Empty;
		}

		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// The two extra pixels match the one-pixel inset DrawCell applies on each side.
			return Icon.Width + 2;
		}

		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			return string.Empty;
		}
	}

	#endregion

	#region class PasswordManagerEntryNodeComparer

	/// <summary>
	/// Comparer for sorting PasswordManagerEntryNodes.
	/// </summary>
	class PasswordManagerEntryNodeComparer : IComparer
	{
		public static readonly PasswordManagerEntryNodeComparer Singleton = new PasswordManagerEntryNodeComparer();

		public int Compare(object x, object y)
		{
			PasswordManagerEntryNode node1 = (PasswordManagerEntryNode)x;
			PasswordManagerEntryNode node2 = (PasswordManagerEntryNode)y;

			// The third argument makes the comparison case-insensitive, and user name decides only
			// when subjects compare equal, so "ftp"/"bob" sorts before "FTP"/"carl"; objects that
			// are not entry nodes make the casts above throw.
			int nResult = string.Compare(node1.Subject, node2.Subject, true);
			if (nResult == 0)
			{
				nResult = string.Compare(node1.UserName, node2.UserName, true);
			}

			return nResult;
		}
	}

	#endregion
}
