using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualObject;


namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	/// <summary>
	/// Renderer for showing the access rights setting for an object on a hotkey. 
	/// </summary>
	public class AccessRightsHotkeyRenderer : LabelTreeTableViewRenderer
	{
		#region Members
		private Guid _gdObject;
		#endregion Members

		#region ctor
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="gdObject">Guid of the object whose user management is checked.</param>
		public AccessRightsHotkeyRenderer(Guid gdObject)
			: base(false)
		{
			_gdObject = gdObject;
		}
		#endregion ctor

		#region IConfigurator

		#region Public Methods

		/// <summary>
		/// Draws the visual element in the cell.
		/// </summary>
		/// <param name="node">Node containing the cell.</param>
		/// <param name="nColumnIndex">Cell index within node.</param>
		/// <param name="g">Gdi+ graphics object for the canvas.</param>
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			if (g == null)
			{
				throw new ArgumentNullException("g");
			}

			TreeTableView view = node.View;

			if (view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}

			// #3.0.9.0
			bool bIsDefault = false;
			ITreeTableNode iNode = node.View.GetModelNode(node);
			HotkeysNode hNode = iNode as HotkeysNode;
			if (hNode.IsEmpty == true)
				bIsDefault = true;

			//#2.1.60.0
			bool bNoUserMgmtExists = false;
			// If no user management exists for _gdObject, the text is still drawn, but in italic
			// gray.
			IInputHelperAccessRightsDialog2 userMgmtInfo = (IInputHelperAccessRightsDialog2)ComponentManager.Singleton.CreateInstance(Guids.InputHelperAccessRightsDialog);
			if (userMgmtInfo.UserMgmtExistsToUse(_gdObject) == false)
				bNoUserMgmtExists = true;

			// The cell value must be a List<IVisuAccessRightHotkeyInfo>, or this cast throws.
			List<IVisuAccessRightHotkeyInfo> lList = (List<IVisuAccessRightHotkeyInfo>)node.CellValues[nColumnIndex];

			// The list decides the text: any entry means limited rights, and an empty list on an
			// empty node shows nothing. Otherwise the default text is shown.
			string stText = HotkeysStrings.UserMgmt_Default;
			if (lList.Count > 0)
			{
				stText = HotkeysStrings.UserMgmt_IsSet_LimitedRights;
			}
			else
			{
				if (bIsDefault == true && lList.Count == 0)
				{
					stText = string.Empty;
				}
			}
			//	CDS-18879 - if value are overtaken from visuelement -> show information 
			if (Utilities.GetCurrentVisuElemsVersion() >= new Version("3.5.5.0") && hNode.IsEditable(nColumnIndex) == false)
			{
				stText = HotkeysStrings.UserMgmt_FromElement;
			}
			StringFormat sf = GetStringFormat(node.View, nColumnIndex);
			Rectangle rctCell = node.GetBounds(nColumnIndex, CellBoundsPortion.CellBoundsPortion_EditingNode);

			// Get drawing elements.
			using (Brush b = GetBackColorBrush(node, nColumnIndex))
			using (Brush f = GetForeColorBrush(node, nColumnIndex))
			using (Font fBase = new Font(view.Font, GetFontStyle(node, nColumnIndex)))
			{
				// Draw background.
				g.FillRectangle(b, rctCell);

				// draw text italic if user mgmt doesn't exist to set hotkeys - error will be thrown at compile
				if (bNoUserMgmtExists == true)
				{
					using (Font italic = new Font(fBase, FontStyle.Italic))
					{
						//CDS-15083
						Color colorGray = view.ForeColor;
						// Alpha 150 of 255 keeps the view's fore color hue but fades it to look
						// disabled.
						colorGray = Color.FromArgb(150, colorGray);

						using (Brush bGray = new SolidBrush(colorGray))
						{
							g.DrawString(stText, italic, bGray, rctCell, sf);
						}
					}
				}
				// Draw string.
				else
				{
					g.DrawString(stText, view.Font, f, rctCell, sf);
				}

			}
		}
		#endregion Public Methods

		#endregion IConfigurator
	} // AccessRightsHotkeyRenderer
}
