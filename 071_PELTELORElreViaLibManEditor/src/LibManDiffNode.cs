using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProjectCompare;

using System.Drawing;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Represents a node in the library manager's diff view.  It may represent a library that's on both the left 
	/// and the right side of the comparison, or represent a difference between the two.  Instances of this class
	/// are handled by the <see cref="LibManDiffNodeRenderer"/> (the view) and the <see cref="LibManDiffModel"/>
	/// (the model).
	/// </summary>
	/// <remarks>
	/// The cells are displayed as follows:
	/// 
	///		- Equal: the library's name on both sides, black on a white background.
	///		- Only on the left: bold green on LightGray, the name on the left only.  If the node is accepted, the left
	///		  side is empty on a gold background.
	///		- Only on the right: bold blue on LightGray, the name on the right only.  If the node is accepted, the left
	///		  side shows the right library's name on a gold background.
	///		- Different (DiffState.Data): bold red on LightGray, the name on both sides.  If the node is accepted, the
	///		  left side has a gold background.
	/// 
	/// </remarks>
	internal class LibManDiffNode : ITreeTableNode
	{
		/// <summary>
		/// Never null; the constructor rejects a null model, so AcceptState can always raise the
		/// change event.
		/// </summary>
		private LibManDiffModel _model;
		/// <summary>
		/// Either item may be null.  Which one is read depends on the diff state: Equal and Data
		/// use both, OnlyLeft only the left and OnlyRight only the right.
		/// </summary>
		private ILibManItem _lmiLeft;
		private ILibManItem _lmiRight;
		private DiffState _diffState;
		private AcceptState _acceptState;

		/// <summary>
		/// Column indices used by GetValue; any other index throws ArgumentOutOfRangeException.
		/// </summary>
		internal const int COLIDX_LEFTNAME = 0;
		internal const int COLIDX_RIGHTNAME = 1;

		/// <summary>
		/// Loaded once per type and shared by every node.  The renderer reads Width and Height from
		/// these, so a cell's image must never be null.
		/// </summary>
		private static readonly System.Drawing.Image IMAGE_LIBRARY = System.Drawing.Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibManDiffNode), "PELTELOR.ElreVia.LibManEditor.Resources.ManagedLibrary.ico").Handle);
		private static readonly System.Drawing.Image IMAGE_EMPTY = System.Drawing.Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibManDiffNode), "PELTELOR.ElreVia.LibManEditor.Resources.Empty.ico").Handle);

		#region Construction

		/// <summary>
		/// Only the model is checked.  The items are not checked against the diff state, so an item
		/// that the state needs but that is null only fails later in GetValue.
		/// </summary>
		internal LibManDiffNode(LibManDiffModel model, ILibManItem lmiLeft, ILibManItem lmiRight, DiffState diffState)
		{
			if (model == null) {
				throw new System.ArgumentNullException("model");
			}
				
			_model = model;
			_lmiLeft = lmiLeft;
			_lmiRight = lmiRight;
			_diffState = diffState;
		}

		#endregion
		#region Internal Properties

		/// <summary>
		/// Prefers the left name and falls back to the right, so OnlyRight nodes still have a name.
		/// Returns an empty string when both items are null.
		/// </summary>
		internal string InternalName
		{
			get
			{
				if (_lmiLeft != null) {
					return _lmiLeft.Name;
				}
				else if (_lmiRight != null) {
					return _lmiRight.Name;
				}
				else {
					return string.Empty;
				}
			}
		}

		internal DiffState DiffState
		{
			get
			{
				return _diffState;
			}
		}

		/// <summary>
		/// Starts at the default value of AcceptState.  Setting the same value again raises no
		/// event, so the view redraws only on a real change.
		/// </summary>
		internal AcceptState AcceptState
		{
			get
			{
				return _acceptState;
			}
			set
			{
				if (value != _acceptState) {
					_acceptState = value;
					// The null parent and -1 index report this node as changed rather than a child
					// of it.
					_model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
				}
			}
		}

		internal ILibManItem LeftItem
		{
			get
			{
				return _lmiLeft;
			}
		}

		internal ILibManItem RightItem
		{
			get
			{
				return _lmiRight;
			}
		}

		#endregion

		#region Implementation of ITreeTableNode

		/// <summary>
		/// Diff nodes are always leaves; the child-related members below report no children and
		/// reject any index.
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
			throw new System.ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <summary>
		/// Builds the text, colours, style and image for one cell.  Accepting only ever changes the
		/// left column.  For OnlyLeft it clears the left cell, for OnlyRight it copies the right
		/// name into it, and for Data it only turns the background gold.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex) {
				case COLIDX_LEFTNAME:
					if (_diffState == DiffState.Equal) {
						return new LibManDiffNodeData(_lmiLeft.Name, Color.Black, Color.White, FontStyle.Regular, IMAGE_LIBRARY);
					}
					else if (_diffState == DiffState.OnlyLeft) {
						if (_acceptState == AcceptState.Accepted) {
							return new LibManDiffNodeData(string.Empty, Color.Green, Color.Gold, FontStyle.Bold, IMAGE_EMPTY);
						}
						else {
							return new LibManDiffNodeData(_lmiLeft.Name, Color.Green, Color.LightGray, FontStyle.Bold, IMAGE_LIBRARY);
						}
					}
					else if (_diffState == DiffState.OnlyRight) {
						if (_acceptState == AcceptState.Accepted) {
							return new LibManDiffNodeData(_lmiRight.Name, Color.Blue, Color.Gold, FontStyle.Bold, IMAGE_LIBRARY);
						}
						else {
							return new LibManDiffNodeData(string.Empty, Color.Blue, Color.LightGray, FontStyle.Bold, IMAGE_EMPTY);
						}
					}
					else if (_diffState == DiffState.Data) {
						if (_acceptState == AcceptState.Accepted) {
							return new LibManDiffNodeData(_lmiLeft.Name, Color.Red, Color.Gold, FontStyle.Bold, IMAGE_LIBRARY);
						}
						else {
							return new LibManDiffNodeData(_lmiLeft.Name, Color.Red, Color.LightGray, FontStyle.Bold, IMAGE_LIBRARY);
						}
					}
					else {
						// Only reached for a diff state not handled above.  The null it returns is
						// drawn as nothing by the renderer.
						System.Diagnostics.Debug.Fail("Unknown diff-state.");
						return null;
					}

				case COLIDX_RIGHTNAME:
					if (_diffState == DiffState.Equal) {
						return new LibManDiffNodeData(_lmiRight.Name, Color.Black, Color.White, FontStyle.Regular, IMAGE_LIBRARY);
					}
					else if (_diffState == DiffState.OnlyLeft) {
						return new LibManDiffNodeData(string.Empty, Color.Green, Color.LightGray, FontStyle.Bold, IMAGE_EMPTY);
					}
					else if (_diffState == DiffState.OnlyRight) {
						return new LibManDiffNodeData(_lmiRight.Name, Color.Blue, Color.LightGray, FontStyle.Bold, IMAGE_LIBRARY);
					}
					else if (_diffState == DiffState.Data) {
						return new LibManDiffNodeData(_lmiRight.Name, Color.Red, Color.LightGray, FontStyle.Bold, IMAGE_LIBRARY);
					}
					else {
						System.Diagnostics.Debug.Fail("Unknown diff-state.");
						return null;
					}

				default:
					throw new System.ArgumentOutOfRangeException("nColumnIndex");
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

		/// <summary>
		/// Cells are computed from the items and the states, so they cannot be written.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new System.InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new System.ArgumentOutOfRangeException("nIndex1");
		}

		#endregion
	}

	/// <summary>
	/// Data type for the cells of the <see cref="LibManDiffNode"/>s.  It holds the text, colors, font style and
	/// image with which the <see cref="LibManDiffNodeRenderer"/> draws a cell.
	/// </summary>
	internal class LibManDiffNodeData
	{
		/// <summary>
		/// An empty Name pairs with IMAGE_EMPTY to show the side on which the library is missing.
		/// </summary>
		internal readonly string Name;
		internal readonly Color ForeColor;
		internal readonly Color BackColor;
		internal readonly FontStyle FontStyle;
		internal readonly Image Image;

		internal LibManDiffNodeData(string stName, Color foreColor, Color backColor, FontStyle fontStyle, Image image)
		{
			this.Name = stName;
			this.ForeColor = foreColor;
			this.BackColor = backColor;
			this.FontStyle = fontStyle;
			this.Image = image;
		}
	}
}
