/*
 * Lets the user pick visualization nodes either from a navigator tree or from a search result
 * list, and switches between them depending on whether the filter text is empty. SetContext must
 * supply the host before the control loads. OnLoad then asks the host for the navigator, builds
 * the find model over all navigator nodes, wires selection and double-click events from both
 * views, and shows the navigator. Derived controls supply the real child controls and find flags
 * by overriding the virtual properties, which otherwise throw NotSupportedException. Selection
 * queries read whichever view sits in the content panel and convert its nodes to NodeInfo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
using PELTELOR.ElreVia.Controls.Controls;

using System.ComponentModel;
using System.Collections;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
	public partial class FilterControlBase : UserControl
	{
		/// <summary>
		/// Set by SetContext; OnLoad uses it to create the navigator and passes its Precom value to
		/// the find model.
		/// </summary>
		protected IVisuSelectionHost _host;
		/// <summary>
		/// Created once in OnLoad and null before that or in design mode, so members that read it
		/// only work after load.
		/// </summary>
		private IVisuNavigator _navigatorAvailable;
		/// <summary>
		/// Searches the navigator's node set; UpdateFindResult calls Find on it for each non-empty
		/// filter text.
		/// </summary>
		private FindVisuModel _findModel;

		#region Construction
		protected FilterControlBase ()
		{
		}
		#endregion

		#region API
		/// <summary>
		/// Must be called before the control loads, because OnLoad creates the navigator through
		/// this host.
		/// </summary>
		public void SetContext (IVisuSelectionHost host)
		{
			Debug.Assert (host != null, "host != null");

			_host = host;
		}

		[Browsable (false)]
		internal IEnumerable<NodeInfo> SelectedNodes {
			// Yields lazily. In navigator mode only visualization nodes are returned and other
			// navigator nodes are skipped; in find mode every selected row is mapped through its
			// model node.
			get {
				if (VisuNavigatorActive) {
					foreach (IVisuNavigatorNode node in _navigatorAvailable.SelectedNodes) {
						IVisuNavigatorVisuNode vvNode = node as IVisuNavigatorVisuNode;
						if (vvNode != null) {
							yield return NodeInfoFromNavigatorNode (vvNode);
						}
					}
				} else {
					foreach (TreeTableViewNode node in FindView.SelectedNodes) {
						FrameSelVisuNodeMetaObjectStub modelNode =
							FindView.GetModelNode (node) as FrameSelVisuNodeMetaObjectStub;
						yield return NodeInfoFromFindNode (modelNode);
					}
				}
			}
		}

		[Browsable (false)]
		internal NodeInfo FocusedNodeInfo {
			get {
				if (VisuNavigatorActive) {
					IVisuNavigatorVisuNode vvNode = _navigatorAvailable.FocusedNode as IVisuNavigatorVisuNode;
					return vvNode != null ? NodeInfoFromNavigatorNode (vvNode) : null;
				} else {
					return FindView.FocusedNode != null ? NodeInfoFromFindNode (
							   FindView.GetModelNode (FindView.FocusedNode) as FrameSelVisuNodeMetaObjectStub) : null;
				}
			}
		}

		#endregion

		
		#region Implementation
		/// <summary>
		/// Navigator nodes get null assignment info, and their namespace comes from
		/// FrameSelectionUtils.
		/// </summary>
		private NodeInfo NodeInfoFromNavigatorNode(IVisuNavigatorVisuNode node) {
			Debug.Assert (node != null, "node != null");

			return new NodeInfo (node.ProjectHandle, node.ObjectGuid,
								 FrameSelectionUtils.DeriveNamespace(node), null);
		}

		/// <summary>
		/// Find results pass through DeriveAssignmentInfo, so a derived control can attach
		/// assignment data here.
		/// </summary>
		private NodeInfo NodeInfoFromFindNode(FrameSelVisuNodeMetaObjectStub node) {
			Debug.Assert (node != null, "node != null");

			return new NodeInfo (node.MetaObjectStub, node.Namespace, DeriveAssignmentInfo (node));
		}
		#endregion
		#region Event Forwarding
		public event EventHandler<EventArgs> ContentSelectionChanged;
			
		public event EventHandler<EventArgs> ContentDoubleClick;

		/// <summary>
		/// Empty text shows the navigator, and any other text switches to the find view and reruns
		/// the search. For example, typing "a" shows the results for "a", and clearing it returns
		/// to the navigator. The delete button state is refreshed in both cases.
		/// </summary>
		protected void FilterTextChanged (object sender, EventArgs e)
		{
			if (FilterControl.Text.Length == 0) {
				DisplayVisuNavigator ();
			} else {
				DisplayFindResult ();
				UpdateFindResult (FilterControl.Text);
			}

			UpdateControlStates ();
		}

		/// <summary>
		/// True when the navigator's control is the panel's first child; AssureControlDisplayed
		/// keeps exactly one child there.
		/// </summary>
		private bool VisuNavigatorActive {
			get {
				return ContentPanel.Controls[0] == _navigatorAvailable.Control;
			}
		}

		private void UpdateFindResult (string searchString)
		{
			Debug.Assert (!string.IsNullOrEmpty (searchString), "!string.IsNullOrEmpty(searchString)");

			// The finally block undoes BeginUpdate and the wait cursor, so a failing search still
			// restores the view and the cursor.
			try {
				FindView.BeginUpdate ();
				Cursor = Cursors.WaitCursor;
				_findModel.Find (searchString);
				// Selecting and focusing the first result gives SelectedNodes and FocusedNodeInfo
				// a value right after a search; with no results nothing is selected.
				if (FindView.Nodes.Count > 0) {
					FindView.Nodes[0].Selected = true;
					FindView.Nodes [0].Focus (0);
				}
			}
			finally {
				Cursor = Cursors.Default;
				FindView.EndUpdate ();
			}
		}





		#endregion

		#region Implementation

		private void DeleteFilterClicked (object sender, EventArgs e)
		{
			// With the default AttachToFilterControl, this raises TextChanged, and
			// FilterTextChanged then switches back to the navigator.
			FilterControl.Text = string.Empty;
		}
		#endregion

		#region OvverridesAndImplementation

		protected override void OnLoad (EventArgs e)
		{
			base.OnLoad (e);

			// In the designer there is no host, so setup stops here and nothing is wired.
			if (Utilities.IsInDesignMode (this)) {
				return;
			}

			Debug.Assert (_host != null, "_host != null");
			_navigatorAvailable = _host.CreateNavigator ();
			Debug.Assert (_navigatorAvailable != null, "_navigatorAvailable != null");
			_navigatorAvailable.Control.Dock = DockStyle.Fill;
			_navigatorAvailable.SelectionChanged += OnContentSelectionChanged;
			_navigatorAvailable.DoubleClick += OnContentDoubleClick; 


			// Must follow navigator creation, because the model searches the navigator's full node
			// set.
			_findModel = new FindVisuModel (_navigatorAvailable.AllNodes, FindFlags, _host.Precom);
			FindView.Model = _findModel;
			((Control) FindView).DoubleClick += OnContentDoubleClick;
			FindView.SelectionChanged += OnContentSelectionChanged;

			AttachToFilterControl ();
			DeleteFilter.Click += DeleteFilterClicked;

			// Starts in navigator mode whatever text the filter control already holds.
			DisplayVisuNavigator ();
			UpdateControlStates ();
		}

		private void OnContentDoubleClick (object sender, EventArgs e)
		{
			if (ContentDoubleClick != null) {
				ContentDoubleClick (this, e);
			}
		}

		/// <summary>
		/// Refreshes the delete button, then re-raises the event with this control as sender, for
		/// either view.
		/// </summary>
		private void OnContentSelectionChanged (object sender, EventArgs e)
		{
			UpdateControlStates ();

			if (ContentSelectionChanged != null) {
				ContentSelectionChanged (this, e);
			}
		}

		private void DisplayVisuNavigator ()
		{
			AssureControlDisplayed (_navigatorAvailable.Control);
		}

		private void DisplayFindResult ()
		{
			AssureControlDisplayed (FindView);
		}

		private void AssureControlDisplayed (Control control)
		{
			Debug.Assert (control != null, "control != null");
			
			// Returning early avoids rebuilding the panel on every keystroke; otherwise the
			// panel's children are replaced by this one control while layout is suspended.
			if (ContentPanel.Controls[0] == control) {
				return;
			}

			try {
				SuspendLayout ();
				ContentPanel.Controls.Clear ();
				ContentPanel.Controls.Add (control);
			} finally {
				ResumeLayout ();
			}
		}

		private void UpdateControlStates ()
		{
			// The delete button is enabled only while there is filter text.
			DeleteFilter.Enabled = FilterControl.Text != string.Empty;
		}

		protected virtual void AttachToFilterControl ()
		{
			FilterControl.TextChanged += FilterTextChanged;
		}

		/// <summary>
		/// The base returns null, so find results carry no assignment info unless a derived control
		/// overrides this.
		/// </summary>
		protected virtual FrameParameterAssignmentInfo DeriveAssignmentInfo (FrameSelVisuNodeMetaObjectStub nodeSrc)
		{
			Debug.Assert (nodeSrc != null, "nodeSrc != null");

			return null;	// Whoever uses node derivation information must know how to interpret this output property. Hence we can return null here.
		}

		/// <summary>
		/// Each of the five properties below throws here, so every derived control must override
		/// them with its own child controls and flags, or OnLoad fails.
		/// </summary>
		[Browsable( false)]
		public virtual Control FilterControl {
			get { throw new NotSupportedException (); }
		}
		protected virtual Control DeleteFilter {
			get { throw new NotSupportedException (); }
		}
		protected virtual Panel ContentPanel {
			get { throw new NotSupportedException (); }
		}
		protected virtual TreeTableView FindView{
			get { throw new NotSupportedException (); }
		}
		protected virtual FindVisuFlags FindFlags {
			get { throw new NotSupportedException (); }
		}
		#endregion
	}
}
