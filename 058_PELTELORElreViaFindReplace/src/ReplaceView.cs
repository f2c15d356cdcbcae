/*
 * Extends the find panel with a replacement text box and two buttons. Each button first pushes all
 * panel values into the FindReplace singleton through Apply, then replaces.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.FindReplace
{
	/// <summary>
	/// The replace panel: the find panel with the replacement text and buttons that replace the
	/// match found last or all matches.
	/// </summary>
	public class ReplaceView : FindView
	{
		readonly TextBox _replaceWith = new TextBox();

		public ReplaceView()
		{
			AddRow("ReplaceView_ReplaceWith", _replaceWith);
			// Moves the two controls the new row added, the last two in the layout, to child
			// positions 2 and 3. The first move leaves the text box last, so the second still
			// finds it at Count - 1.
			_layout.Controls.SetChildIndex(_layout.Controls[_layout.Controls.Count - 2], 2);
			_layout.Controls.SetChildIndex(_layout.Controls[_layout.Controls.Count - 1], 3);
			AddButton("ReplaceView_Replace", delegate { Apply(); FindReplace.Singleton.Replace(); });
			AddButton("ReplaceView_ReplaceAll", delegate { Apply(); FindReplace.Singleton.ReplaceAll(); });
		}

		public string ReplaceWith
		{
			get { return _replaceWith.Text; }
			// Null is stored as an empty string.
			set { _replaceWith.Text = value ?? string.Empty; }
		}

		protected override void Apply()
		{
			// Base values go first, then the replacement text, so Replace and ReplaceAll always
			// use the current panel contents.
			base.Apply();
			FindReplace.Singleton.ReplaceWith = ReplaceWith;
		}

		public override string Caption
		{
			get { return ResourceText("ReplaceView_Caption"); }
		}

		public override string Description
		{
			get { return ResourceText("ReplaceView_Description"); }
		}

		public override Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.FindReplace.Resources.ReplaceSmall.ico"); }
		}
	}
}
