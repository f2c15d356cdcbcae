/*
 * Represents a read-only, childless tree table row holding an object name and its namespace. Its
 * single column yields a VisuNodeData built from the name, the namespace (null when empty), and an
 * overridable color, font style and image. Tree operations that need children or editing throw.
 * Subclasses call RaiseChanged to make the owning model redraw the row.
 */
using System;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
	public abstract class FrameSelVisuNodeBase : ITreeTableNode
	{
		protected FrameSelVisuNodeBase (string objectName, string nameSpace, AbstractTreeTableModel model)
		{
			Debug.Assert (objectName != null, "objectName != null");
			Debug.Assert (nameSpace != null, "nameSpace != null");
			Debug.Assert (model != null, "model != null");

			_name = objectName;
			// The lowercase copy is computed once, so callers can compare names without lowering
			// them again.
			_lowercaseName = _name.ToLowerInvariant ();
			
			_namespace = nameSpace;
			_model = model;
		}

		private readonly string _namespace;
		private readonly string _name;
		private readonly string _lowercaseName;
		private AbstractTreeTableModel _model;

		internal string Name {
			get { return _name; }
		}

		internal string LowerCaseName {
			get { return _lowercaseName; }
		}

		internal string Path {
			get {
				// For example, namespace "Lib" and name "Frame" give "Lib.Frame"; an empty
				// namespace gives just "Frame".
				return _namespace != string.Empty ? _namespace + "." + _name : _name; }
		}
		
		internal string Namespace {
			get { return _namespace; }
		}

		#region ITreeTableNode Members

		public int ChildCount {
			get { return 0; }
		}

		public ITreeTableNode GetChild (int nIndex)
		{
			throw new InvalidOperationException ("Node does not have children");
		}

		public int GetIndex (ITreeTableNode node)
		{
			throw new InvalidOperationException ("Node does not have children");
		}

		public object GetValue (int nColumnIndex)
		{
			// Only column 0 exists, and any other index throws.
			if (nColumnIndex != 0) {
				throw new ArgumentOutOfRangeException ("nColumnIndex");
			}

			return new VisuNodeData (_name, string.IsNullOrEmpty (_namespace) ? null : _namespace,
									 TextColor, FontStyle, Image);
		}

		public bool HasChildren {
			get { return false; }
		}

		public bool IsEditable (int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent {
			get { return null; }
		}

		public void SetValue (int nColumnIndex, object value)
		{
			throw new InvalidOperationException ("Node is read-only");
		}

		public void SwapChildren (int nIndex1, int nIndex2)
		{
			throw new InvalidOperationException ("Node does not have children");
		}

		#endregion

		/// <summary>
		/// Default row look is no image, black text and regular font; subclasses override these to
		/// change the VisuNodeData.
		/// </summary>
		internal virtual Image Image {
			get { return null; }
		}

		protected virtual Color TextColor {
			get { return Color.Black; }
		}

		protected virtual FontStyle FontStyle {
			get { return FontStyle.Regular; }
		}

		protected void RaiseChanged ()
		{
			// The change event locates this node by its index under the model's Sentinel.
			_model.RaiseChanged (new TreeTableModelEventArgs (_model.Sentinel, _model.Sentinel.GetIndex (this),
													 this));
		}
	}
}
