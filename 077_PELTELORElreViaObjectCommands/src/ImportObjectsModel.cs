/*
 * Builds and shows the tree of stream entries that a user may import below a selected project
 * node. Refill clears the tree and resolves the selection to its nearest non-folder node. It then
 * adds a root ImportObjectNode for each root entry that the selected object accepts or that is a
 * folder. Each node's constructor asks the model's GetChildEntries for its children, and folders
 * left empty are purged before the roots are added and sorted. Check state lives in the nodes and
 * is read back through GetCheckedEntries, with duplicates removed by object GUID. The renderer and
 * editor draw and edit the ImportObjectNodeData that each node returns as its single cell value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectCommands
{
	#region Private Implementation

	#region ImportObjectsModel

	/// <summary>
	/// Model.
	/// </summary>
	internal class ImportObjectsModel : AbstractImportObjectsModel
	{
		private static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
		private static readonly Guid GUID_MODULENAVIGATORFACTORY = new Guid("{1B602951-1910-457d-B59E-5453FF202F68}");

		/// <summary>
		/// Passes the project handle and entries to the base model, which exposes them here through
		/// ProjectHandle and Entries.
		/// </summary>
		internal ImportObjectsModel(int projectHandle, IPSObjectStreamEntry[] entries)
			: base(projectHandle, entries, true)
		{ }

		/// <summary>
		/// Fills the tree with the objects that can be inserted as subnodes of the given object.
		/// </summary>
		/// <param name="selectedPSNodes">The selected nodes, or null.</param>
		internal void Refill(IPSNode[] selectedPSNodes, out String stMissingDeviceDescription)
		{
			// Clearing comes first, so a null or multiple selection leaves an empty tree rather
			// than nodes from an earlier fill.
			this.UnderlyingModel.ClearRootNodes();
			// A null array or more than one selected node gives no tree and no missing-device
			// description. An empty array is allowed and leads to a null selected object.
			if (selectedPSNodes == null || selectedPSNodes.Length > 1)
			{
				stMissingDeviceDescription = null;
				return;
			}
			IPSNode selectedPSNode = selectedPSNodes.Length == 0 ? null : selectedPSNodes[0];

			// Climbs past folders: a selection Device > FolderA > FolderB resolves to Device, so
			// acceptance is tested against the nearest non-folder ancestor.
			while (selectedPSNode != null && selectedPSNode.IsFolder)
				selectedPSNode = selectedPSNode.ParentNode; // the folders are imported automatically

			// A null node (empty selection, or a chain made only of folders) gives a null meta
			// object, which is passed on to InsertInsertableEntries and from there into every
			// node.
			IMetaObject selectedMetaObject = selectedPSNode == null ? null : APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, selectedPSNode.ObjectGuid);
			InsertInsertableEntries(selectedMetaObject, out stMissingDeviceDescription);
			this.Sort(null, true, AbstractImportObjectsModel.Comparer.Singleton);
		}

		/// <summary>
		/// Gets the entries in the tree for which the Checked property is true.
		/// </summary>
		/// <returns>Collection of entries.</returns>
		internal ICollection<IPSObjectStreamEntry> GetCheckedEntries()
		{
			// The dictionary serves as a set keyed by object GUID through
			// PSObjectStreamEntryComparer, so entries with the same GUID are returned once. The
			// values are never read.
			LDictionary<IPSObjectStreamEntry, object> dict = new LDictionary<IPSObjectStreamEntry, object>(PSObjectStreamEntryComparer.Singleton);
			// Starts at the sentinel, whose children are the root nodes added by
			// InsertInsertableEntries.
			CollectCheckedEntries(dict, this.UnderlyingModel.Sentinel);
			return dict.Keys;
		}

		/// <summary>
		/// Depth-first walk that records each checked ImportObjectNode below the given node.
		/// Children are visited whatever the state of their parent.
		/// </summary>
		private void CollectCheckedEntries(IDictionary<IPSObjectStreamEntry, object> dict, ITreeTableNode node)
		{
			for (Int32 i = 0; i < node.ChildCount; ++i)
			{
				ImportObjectNode imon = node.GetChild(i) as ImportObjectNode;
				if (imon != null && imon.Checked)
					dict[imon.Entry] = null;
				CollectCheckedEntries(dict, imon);
			}
		}

		/// <summary>
		/// Inserts the "insertable entries" that fit into the selected NODE. A "sub object" is considered to be insertable
		/// if any interface (or the device GUID) is accepted by the device object of the selected node.
		/// </summary>
		/// <param name="selectedMetaObject">The IMetaObject that was selected to insert objects into, or <c>null</c> if not available.</param>
		/// <param name="stMissingDeviceDescription">Receives the description of a missing device, or <c>null</c>.</param>
		private void InsertInsertableEntries(IMetaObject selectedMetaObject, out String stMissingDeviceDescription)
		{
			// Starts as null and is overwritten by each root entry that reports a missing device,
			// so with several missing devices only the last one is returned.
			stMissingDeviceDescription = null;
			if (selectedMetaObject != null)
			{
				IObject selectedObject = selectedMetaObject.Object;
			}

			LList<ImportObjectNode> nodes = new LList<ImportObjectNode>();
			// With no entries the tree stays empty.
			if (Entries != null)
			{
				foreach (IPSObjectStreamEntry entry in Entries)
				{
					// An exception while testing an entry or building its subtree is swallowed, so
					// that entry is left out and the remaining entries are still processed.
					try
					{
						bool bInsertOn = false;
						// Only root entries become root nodes. Other entries enter the tree only
						// as descendants, through GetChildEntries called from the node
						// constructors.
						if (entry.IsRoot)
						{
							String stMissingDeviceDesc;
							// A folder that is not accepted is still kept because its contents may
							// be accepted. If none of them remain, PurgeEmptyFolders removes it
							// below.
							if (AcceptsParentObject(entry, selectedMetaObject, out stMissingDeviceDesc))
								bInsertOn = true;
							else if (entry.Object is IFolderObject)
								bInsertOn = true; // delayed decision
							if (stMissingDeviceDesc != null)
								stMissingDeviceDescription = stMissingDeviceDesc;
						}
						// Constructing the node builds its whole subtree recursively before it is
						// added to the list.
						if (bInsertOn)
							nodes.Add(new ImportObjectNode(selectedMetaObject, entry, this));
					}
					catch
					{
					}
				}

				// iterate the nodes in a backwards direction in order to purge those folder nodes that have no children
				for (int i = nodes.Count - 1; i >= 0; --i)
				{
					ImportObjectNode node = nodes[i];
					// PurgeEmptyFolders first prunes empty folders inside the subtree and reports
					// true only if the node itself is a folder left with no children, for example
					// a folder whose only child was an empty folder.
					if (node.PurgeEmptyFolders())
						nodes.RemoveAt(i);
				}

				// Roots are added only after purging, so the view never receives folders that
				// would be dropped.
				foreach (ImportObjectNode node in nodes)
					this.UnderlyingModel.AddRootNode(node);
			}
		}

		/// <summary>
		/// Called from each ImportObjectNode constructor to choose which child entries of that node
		/// get nodes. Every child of a non-folder entry is taken; for a folder, its ancestry
		/// decides.
		/// </summary>
		internal override IEnumerable<IPSObjectStreamEntry> GetChildEntries(ImportObjectNode node, IMetaObject selectedMetaObject)
		{
			foreach (IPSObjectStreamEntry entry in GetAllChildEntries(node.Entry))
			{
				bool bInsertOn = false;
				if (!(node.Entry.Object is IFolderObject))
					bInsertOn = true;
				else
				{
					// do not insert folders that would end up being empty
					bool bNonEmptyParent = false;
					// Walks up the parent chain, which is already set because the constructor
					// assigns the parent before building children. If any ancestor is not a
					// folder, that ancestor's subtree is imported as a whole.
					for (ImportObjectNode nodeParent = node.Parent as ImportObjectNode; nodeParent != null; nodeParent = nodeParent.Parent as ImportObjectNode)
					{
						if (!(nodeParent.Entry.Object is IFolderObject))
						{
							bNonEmptyParent = true;
							break;
						}
					}
					if (bNonEmptyParent)
						bInsertOn = true;
					else
					{
						// Below a chain made only of folders, each child is tested like a root
						// entry: it is kept if the selected object accepts it, or kept as a folder
						// pending purge.
						String stMissingDeviceDesc;
						if (AcceptsParentObject(entry, selectedMetaObject, out stMissingDeviceDesc))
							bInsertOn = true;
						else if (entry.Object is IFolderObject)
							bInsertOn = true; // delayed decision
					}
				}
				if (bInsertOn)
					yield return entry;
			}
		}

		/// <summary>
		/// Yields the direct sub-object GUIDs of an object. For Guid.Empty it yields each project
		/// object whose parent GUID is empty, i.e. the top-level objects. The object manager is
		/// queried lazily as the sequence is enumerated.
		/// </summary>
		private IEnumerable<Guid> GetSubObjectGuids(Guid objectGuid)
		{
			// NB different from the AbstractEditSubObjects class implementation as we only
			// want real data guids:
			if (objectGuid != Guid.Empty)
			{
				IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objectGuid);
				Guid[] subObjectGuids = objStub.SubObjectGuids;
				for (int i = 0; i < subObjectGuids.Length; ++i)
					yield return subObjectGuids[i];
			}
			else
			{
				Guid[] projectObjectGuids = APEnvironment.ObjectMgr.GetAllObjects(ProjectHandle);
				for (int i = 0; i < projectObjectGuids.Length; ++i)
				{
					Guid guidSub = projectObjectGuids[i];
					if (APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, guidSub).ParentObjectGuid == Guid.Empty)
						yield return guidSub;
				}
			}
		}

		/// <summary>
		/// Builds the interface filter from the selected device, passing its current number of
		/// sub-objects as the used places: a device with three children calls
		/// GetPossibleInterfacesForInsert(3). With no device, meta object or sub-object list, it
		/// reports no match and no description.
		/// </summary>
		private static bool MatchDevice(IDeviceObject objectToInsert, IDeviceObject selectedObject, out String stMissingDeviceDescription)
		{
			if (selectedObject == null || ((IObject)selectedObject).MetaObject == null || ((IObject)selectedObject).MetaObject.SubObjectGuids == null)
			{
				stMissingDeviceDescription = null;
				return false;
			}
			
			Int32 usedPlaces = ((IObject)selectedObject).MetaObject.SubObjectGuids.Length;
			String[] filter = selectedObject.GetPossibleInterfacesForInsert(usedPlaces);
			return MatchFilter(objectToInsert, filter, out stMissingDeviceDescription);
		}

		/// <summary>
		/// Puts the connector's interface, plus the additional interfaces when it is an
		/// IConnector7, into one filter array, then matches it like MatchDevice does.
		/// </summary>
		private static bool MatchConnector(IDeviceObject objectToInsert, IConnector selectedObject, out String stMissingDeviceDescription)
		{
			if (selectedObject == null)
			{
				stMissingDeviceDescription = null;
				return false;
			}
			
			ArrayList filterList = new ArrayList();
			filterList.Add(selectedObject.Interface);
			if (selectedObject is IConnector7)
				filterList.AddRange(((IConnector7)selectedObject).AdditionalInterfaces);
			String[] filter = new String[filterList.Count];
			filterList.CopyTo(filter);
			return MatchFilter(objectToInsert, filter, out stMissingDeviceDescription);
		}
		
		/// <summary>
		/// Returns true only when a device catalogue exists and the repository holds a description
		/// of the device, which must pass the child-connector filter. If the catalogue exists but
		/// the description is missing, it returns false and reports "Name [version]" of the object
		/// to insert.
		/// </summary>
		private static bool MatchFilter(IDeviceObject objectToInsert, String[] filter, out String stMissingDeviceDescription)
		{
			IDeviceCatalogue deviceCatalog = APEnvironment.TryCreateFirstDeviceCatalogue();
			if (deviceCatalog != null)
			{
				IDeviceCatalogueFilter deviceFilter = deviceCatalog.CreateChildConnectorFilter(filter);
				IDeviceDescription deviceDescription = APEnvironment.DeviceRepository.GetDevice(objectToInsert.DeviceIdentification);
				if (deviceDescription != null)
				{
					stMissingDeviceDescription = null;
					return deviceFilter.Match(deviceDescription);
				}
				else
					stMissingDeviceDescription = String.Format("{0} [{1}]", objectToInsert.DeviceInfo.Name, objectToInsert.DeviceIdentification.Version);
			}
			else
				stMissingDeviceDescription = null;
			return false;
		}
	}
	#endregion

	#region ImportObjectNode

	/// <summary>
	/// Representation of a node that represents an object to be imported.
	/// </summary>
	internal class ImportObjectNode : ITreeTableNode, IComparable
	{
        /// <summary>
        /// The stream entry this node shows; it is also the key collected by GetCheckedEntries.
        /// </summary>
        private IPSObjectStreamEntry _entry;
        /// <summary>
        /// Null for root nodes, which stops the upward walks in Checked and GetChildEntries.
        /// </summary>
        private ImportObjectNode _parentNode;
        /// <summary>
        /// Supplies icons and child entries, and receives change events.
        /// </summary>
        private AbstractImportObjectsModel _model;
		private Image _image;

        /// <summary>
        /// Entry point for root nodes: no parent, so Parent returns null.
        /// </summary>
        internal ImportObjectNode(IMetaObject selectedMetaObject, IPSObjectStreamEntry entry, AbstractImportObjectsModel model)
            : this(selectedMetaObject, entry, null, model) { }

		/// <summary>
		/// Filled once in the constructor; afterwards changed only by SwapChildren and
		/// PurgeEmptyFolders.
		/// </summary>
		private LList<ImportObjectNode> _childNodes = new LList<ImportObjectNode>();
        /// <summary>
        /// New nodes start checked, so by default everything shown is imported.
        /// </summary>
        private bool _bChecked = true;

		private ImportObjectNode(IMetaObject selectedMetaObject, IPSObjectStreamEntry entry, ImportObjectNode parentNode, AbstractImportObjectsModel model)
		{
            _entry = entry;
            _parentNode = parentNode;
            _model = model;
            // Falls back to a bundled resource icon when the model has none for this entry.
            Icon icon = _model.GetIcon(entry);
            if (icon == null)
                icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ObjectCommands.Resources.UnknownObjectType.ico");
            // The bitmap is made once per node and shared by every ImportObjectNodeData that
            // GetValue returns.
            _image = Bitmap.FromHicon(icon.Handle);
            // Recursion step: the model can inspect this node's Parent here because _parentNode is
            // assigned above.
            foreach (IPSObjectStreamEntry child in model.GetChildEntries(this, selectedMetaObject))
            {
				_childNodes.Add(new ImportObjectNode(selectedMetaObject, child, this, model));
            }
        }

		#region ITreeTableNode Members
        public Int32 ChildCount
        {
            get { return _childNodes.Count; }
        }

        public ITreeTableNode GetChild(Int32 nIndex)
        {
            return _childNodes[nIndex];
        }

        public Int32 GetIndex(ITreeTableNode node)
        {
			// Returns -1 for a node of any other type or one that is not a child.
			if (node is ImportObjectNode)
				return _childNodes.IndexOf((ImportObjectNode)node);
			return -1;
		}
		
        public Object GetValue(Int32 nColumnIndex)
        {
            // The tree has a single column; any other index throws.
            if (nColumnIndex != 0)
                throw new ArgumentOutOfRangeException("nColumnIndex");

			// The localized display name is used when the object provides one; otherwise the meta
			// object name is used.
			String stText = _entry.MetaObject.Name;
			if (_entry.Object is IHasLocalizedDisplayName)
				stText = ((IHasLocalizedDisplayName)_entry.Object).LocalizedDisplayName;
            // Returns a new snapshot on each call, so a change to the check state shows only when
            // the view asks for the value again.
            return new ImportObjectNodeData(_image, stText, _bChecked);
        }

        public Boolean HasChildren
        {
            get { return _childNodes.Count > 0; }
        }

        public Boolean IsEditable(Int32 nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return _parentNode; }
        }

        public void SetValue(Int32 nColumnIndex, Object value)
        {
            // Cell values cannot be set; the check state changes only through the Checked
            // property.
            throw new InvalidOperationException("This node is read-only.");
        }

        public void SwapChildren(Int32 nIndex1, Int32 nIndex2)
        {
            // Exchanges two child positions in place without raising a change event.
            ImportObjectNode temp = _childNodes[nIndex1];
            _childNodes[nIndex1] = _childNodes[nIndex2];
            _childNodes[nIndex2] = temp;
        }
		#endregion

        /// <summary>
        /// If this node is replaced by a new instance, the corresponding object in the tree must be Checked by assigning this instance's Checked)
        /// property to the new node's Checked property. If selected is true (the default), all child nodes are checked, too.
        /// </summary>
        internal Boolean Checked
        {
            get { return _bChecked; }
            // Unchecking cascades down to every descendant. Checking cascades down and also up to
            // each ancestor, so a checked node always has checked ancestors. For example, checking
            // a device inside an unchecked folder checks the folder, but not the folder's other
            // children.
            set
            {
                this.SetCheckedNonRecursive(value);
                for (int i = 0; i < this.ChildCount; ++i)
                {
                    ((ImportObjectNode)this.GetChild(i)).Checked = value;
                }
                if (value)
                {
                    // also check parent directories
                    for (ImportObjectNode parent = _parentNode; parent != null; parent = parent._parentNode)
                        parent.SetCheckedNonRecursive(true);
                }
            }
        }

        private void SetCheckedNonRecursive(Boolean bChecked)
        {
            // An event is raised only when the value actually changes, so cascading over nodes
            // that already match emits nothing.
            if (bChecked != _bChecked)
            {
                _bChecked = bChecked;
                // The event names the parent and this node, passing -1 rather than the child's
                // index.
                _model.RaiseChanged(new TreeTableModelEventArgs(_parentNode, -1, this));
            }
        }

        internal IPSObjectStreamEntry Entry
        {
            get { return _entry; }
        }
        
        #region IComparable Members

        /// <summary>
        /// Orders case-insensitively by meta object name, not by the localized display text.
        /// Against any other kind of object this node sorts first.
        /// </summary>
        public int CompareTo(object obj)
        {
            ImportObjectNode imon = obj as ImportObjectNode;
            if (imon != null)
                return String.Compare(this.Entry.MetaObject.Name, imon.Entry.MetaObject.Name, true);
            return -1;
		}

		#endregion

		/// <summary>
		/// Bottom-up: children are purged first, walking backwards so RemoveAt does not shift
		/// indices not yet visited. Returns true when this node is a folder left with no children,
		/// so the caller removes it. Nodes that are not folders are never purged.
		/// </summary>
		internal bool PurgeEmptyFolders()
		{
			for (int i = _childNodes.Count - 1; i >= 0; --i)
			{
				if (_childNodes[i].PurgeEmptyFolders())
					_childNodes.RemoveAt(i);
			}

		    return _childNodes.Count == 0 && this._entry.Object is IFolderObject;
		}
    }
	#endregion

	#region		ImportObjectNodeRenderer
	/// <summary>
	/// Node renderer for tree view in import objects dialog.
	/// </summary>
	internal class ImportObjectNodeRenderer : ITreeTableViewRenderer
	{
		private static readonly StringFormat STRING_FORMAT;
		private static readonly Image IMAGE_CHECKED;
		private static readonly Image IMAGE_UNCHECKED;

		/// <summary>
		/// Creates the shared string format and check-box bitmaps once for all renderer instances.
		/// </summary>
		static ImportObjectNodeRenderer()
		{
			STRING_FORMAT = new StringFormat(StringFormat.GenericTypographic);
			STRING_FORMAT.Alignment = StringAlignment.Near;
			// No wrapping plus ellipsis trimming keeps each label on one line inside the cell.
			STRING_FORMAT.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
			STRING_FORMAT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			STRING_FORMAT.LineAlignment = StringAlignment.Center;
			STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;

			IMAGE_CHECKED = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(ImportObjectNodeRenderer), "PELTELOR.ElreVia.ObjectCommands.Resources.Checked.bmp");
			IMAGE_UNCHECKED = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(ImportObjectNodeRenderer), "PELTELOR.ElreVia.ObjectCommands.Resources.Unchecked.bmp");
		}

		/// <summary>
		/// Initializes a new instance of the <c>ImportObjectNodeRenderer</c> class.
		/// </summary>
        /// <param name="showCheckboxes">Determines whether to show checkboxes in the cells.</param>
		public ImportObjectNodeRenderer(Boolean showCheckboxes)
		{
			_showCheckboxes = showCheckboxes;
		}
        private Boolean _showCheckboxes;

		#region ITreeTableViewRenderer Members
        public Int32 GetPreferredWidth(TreeTableViewNode node, Int32 nColumnIndex, Graphics g)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (g == null)
				throw new ArgumentNullException("g");

			TreeTableView parentView = node.View;

			if (parentView == null)
				throw new ArgumentException("The node is not associated with a view.");

			ImportObjectNodeData data = node.CellValues[nColumnIndex] as ImportObjectNodeData;
			// Width is the image, a 4 px gap, the measured text and, when shown, the check box: a
			// 16 px icon, 80 px of text and a 13 px box give 113.
			return data.Image.Width + 4 + TextRenderer.MeasureText(data.Text, parentView.Font).Width + (_showCheckboxes ? IMAGE_CHECKED.Width : 0);
        }
        
        /// <summary>
        /// The editable area is the cell bounds minus the image with its 4 px gap, and minus the
        /// check box when shown, leaving the text part.
        /// </summary>
        public Rectangle GetEditableArea(TreeTableViewNode node, Int32 nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            ImportObjectNodeData data = node.CellValues[nColumnIndex] as ImportObjectNodeData;
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.FocusRectangle);
			bounds.X += data.Image.Width + 4;
			bounds.Width -= data.Image.Width + 4;
            bounds.X += _showCheckboxes ? IMAGE_CHECKED.Width : 0;
            bounds.Width -= _showCheckboxes ? IMAGE_CHECKED.Width : 0;
			return bounds;
        }

        /// <summary>
        /// Draws from left to right: an optional check box, then the node image, then the text in
        /// the view's fore colour. Nothing is drawn when the cell value is not
        /// ImportObjectNodeData.
        /// </summary>
        public void DrawCell(TreeTableViewNode node, Int32 nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");
            
            TreeTableView parentView = node.View;
            
            if (parentView == null)
                throw new ArgumentException("The node is not associated with a view.");

			ImportObjectNodeData data = node.CellValues[nColumnIndex] as ImportObjectNodeData;
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.FocusRectangle);

			if (data != null)
            {
                Rectangle imageRect;
                if (_showCheckboxes)
                {
                    // Centred vertically with integer division: a 20 px high cell and a 13 px box
                    // give a top offset of (20 - 13) / 2 = 3.
                    imageRect = new Rectangle(bounds.Left, bounds.Top + (bounds.Height - IMAGE_CHECKED.Height) / 2, IMAGE_CHECKED.Width, IMAGE_CHECKED.Height);
                    g.DrawImageUnscaled(data.Checked ? IMAGE_CHECKED : IMAGE_UNCHECKED, imageRect);
                    bounds.X += IMAGE_CHECKED.Width;
                    bounds.Width -= IMAGE_CHECKED.Width;
                }
				imageRect = new Rectangle(bounds.Left, bounds.Top + (bounds.Height - data.Image.Height) / 2, data.Image.Width, data.Image.Height);
				g.DrawImage(data.Image, imageRect);
				
				// The text starts 6 px after the image.
				bounds.X += data.Image.Width + 6;
				bounds.Width -= data.Image.Width + 6;

				using (Brush brush = new SolidBrush(parentView.ForeColor))
					g.DrawString(data.Text, parentView.Font, brush, bounds, STRING_FORMAT);
			}
		}
        
		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			
			ImportObjectNodeData imon = node.CellValues[nColumnIndex] as ImportObjectNodeData;
			// Returns an empty string for cells that hold no node data.
			if (imon == null)
				return String.Empty;
			return imon.Text;
		}
		#endregion
	}
	#endregion

	#region ImportObjectNodeEditor
	/// <summary>
	/// Text-box editor for node cells: only the label is edited, while the image and check state
	/// are carried over through the control's Tag.
	/// </summary>
	internal class ImportObjectNodeEditor : TextBoxTreeTableViewEditor
	{
		public static readonly ImportObjectNodeEditor Singleton = new ImportObjectNodeEditor();

		public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			ImportObjectNodeData imon = node.CellValues[nColumnIndex] as ImportObjectNodeData;
			Control control = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
			// Seeds the text box with the current label and stores the original data, which
			// AcceptEdit reads back.
			control.Text = imon.Text;
			control.Tag = imon;
			return control;
		}

        public override Object AcceptEdit(TreeTableViewNode node, Control control)
        {
            if (control == null)
                throw new ArgumentNullException("control");
            // AcceptEdit needs the Tag set by BeginEdit; a control without it is rejected.
            if (!(control.Tag is ImportObjectNodeData))
                throw new ArgumentException("Control does not have a valid tag.");
			ImportObjectNodeData imon = (ImportObjectNodeData) control.Tag;
            // Builds new data rather than changing the original, which has no setters.
            return new ImportObjectNodeData(imon.Image, control.Text, imon.Checked);
        }
	}
	#endregion

	#region	ImportObjectNodeData
	/// <summary>
	/// Node data of import objects tree.
	/// </summary>
	internal class ImportObjectNodeData
	{
		private Image _image;
        private String _stText;
        private Boolean _bChecked;

        /// <summary>
        /// Holds a snapshot of one cell: image, label and check state.
        /// </summary>
        internal ImportObjectNodeData(Image image, String stText, Boolean bChecked)
		{
			_image = image;
			_stText = stText;
            _bChecked = bChecked;
        }

        internal Image Image
        {
            get { return _image; }
        }

        internal String Text
        {
            get { return _stText; }
        }

        internal Boolean Checked
        {
            get { return _bChecked; }
        }
	}
	#endregion

	#region    PSObjectStreamEntryComparer
	/// <summary>
	/// The equality predicate for IPSObjectStreamEntry items.
	/// </summary>
	internal class PSObjectStreamEntryComparer : IEqualityComparer<IPSObjectStreamEntry>
	{
		internal static readonly PSObjectStreamEntryComparer Singleton = new PSObjectStreamEntryComparer();

		#region IEqualityComparer<IPSObjectStreamEntry> Members

		/// <summary>
		/// Two entries are equal when both are null or their meta objects share an object GUID.
		/// GetHashCode uses the same GUID, so the two agree.
		/// </summary>
		public bool Equals(IPSObjectStreamEntry x, IPSObjectStreamEntry y)
		{
			if (x == null)
				return y == null;
			if (y == null)
				return false;
			return x.MetaObject.ObjectGuid == y.MetaObject.ObjectGuid;
		}

		public int GetHashCode(IPSObjectStreamEntry obj)
		{
			return obj.MetaObject.ObjectGuid.GetHashCode();
		}

		#endregion
	}
	#endregion

	#region    IObjectsProvider -related classes
	/// <summary>
	/// Stores one GUID under a fixed sub-key of the common option root.
	/// </summary>
	internal abstract class OptionsHelper
	{
		private static readonly String SELECTED_OBJECT_FACTORY = "SelectedObjectFactory";
		private static readonly String SUB_KEY = "{B5D3A6E1-A7D6-44a0-8217-13E2C236B3B3}";

		public static Guid SelectedObjectFactory
		{
			// Returns Guid.Empty when HasValue reports no value of type Guid under the name.
			get { return OptionKey.HasValue(SELECTED_OBJECT_FACTORY, typeof(Guid)) ? (Guid)OptionKey[SELECTED_OBJECT_FACTORY] : Guid.Empty; }
			set { OptionKey[SELECTED_OBJECT_FACTORY] = value; }
		}

		private static PELTELOR.ElreVia.Core.Options.IOptionKey OptionKey
		{
			// The sub-key is fetched again through CreateSubKey on every access.
			get { return APEnvironment.OptionStorage.GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.COMMON).CreateSubKey(SUB_KEY); }
		}
	}
	#endregion

	#endregion
}
