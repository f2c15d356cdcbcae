/*
 * Presents a dialog in which the user picks a remote CANopen device's object dictionary entry from
 * a tree, or types index, sub-index, length, name and value by hand, for a PDO mapping, an SRDO
 * mapping or an SDO write. A caller first invokes one of the Set…Mode methods, which stores the
 * dictionary and node ID, sets control ranges, rebuilds the tree through LoadObjects and AddObject
 * and, when editing, preselects the existing entry through TrySelectItem. After the dialog closes,
 * the caller reads the results through a GetFormData overload. The tree's selection handler copies
 * node data into the input controls, and every change runs CheckInputs, which sets or clears error
 * marks. _sdosInList mirrors the tree's root nodes, one list per root, and is what TrySelectItem
 * searches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Collections;

using PELTELOR.ElreVia.DeviceEditorCANbus.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbus.FileHandling;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.EdsFiles;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    [AssociatedOnlineHelpTopic("core_CANbus_Configuration_Editor.chm::/_can_edt_canopen_remote_device_general.htm")]
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/canopen_remote_device.htm")]
    public class RemoteDeviceSDOSelect : Form
    {
        /// <summary>
        /// Set The View modus.
        /// </summary>
        public enum ViewMode
        {
            /// <summary>
            /// Sho PDO Mapping view.
            /// </summary>
            PDOMapping,
            /// <summary>
            /// Show SDO write view.
            /// </summary>
            SDOWrite,
            /// <summary>
            /// Show SRDO Mapping View.
            /// </summary>
            SRDOMapping
        }

        #region Fields
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _parametersTree;
        private System.Windows.Forms.Button _btOK;
        private System.Windows.Forms.Button _btCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label _lblValue;
        private PELTELOR.ElreVia.DeviceEditorCANbus.Controls.NumericalHexControl _numIndex;
        private PELTELOR.ElreVia.DeviceEditorCANbus.Controls.NumericalHexControl _numSubIndex;
        private System.Windows.Forms.NumericUpDown _numLength;
        private System.Windows.Forms.Label _lblLength;
        private System.Windows.Forms.TextBox _tbName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox _tbValue;
        /// <summary>
        /// Error marks set and cleared by CheckInputs on the name, length and value controls.
        /// </summary>
        private ExtendedErrorProvider _ErrorProvider;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Node ID passed to the COB-ID formula parser when a node's default or value text is
        /// turned into a hexadecimal value.
        /// </summary>
        private uint _uiNodeID;
        /// <summary>
        /// Set by TrySelectItem after a successful programmatic selection, so that the next run of
        /// the selection handler keeps the values already in the controls instead of overwriting
        /// them from the node; the handler clears it at its end.
        /// </summary>
        private bool _bSelectionEventDisabled;
        private RemoteDeviceSDOSelectModel _model;
        /// <summary>
        /// Only used in PDO mapping mode: true filters entries for the receive direction (writable
        /// and not read-only), false for the transmit direction (not write-only).
        /// </summary>
        private bool _bReceivePDO;
        private ViewMode _viewmode;
        /// <summary>
        /// One ArrayList per tree root node, in the order the roots were added, holding that root's
        /// ODObjects; a list's position equals its root's position in _parametersTree.Nodes, which
        /// TrySelectItem relies on.
        /// </summary>
        private ArrayList _sdosInList = new ArrayList();
        /// <summary>
        /// Starts as an empty dictionary and is replaced by each Set…Mode call; if it is null,
        /// LoadObjects stops after installing an empty model.
        /// </summary>
        private ObjectDictionary _OD = new ObjectDictionary();
        /// <summary>
        /// Backing field of eDataType; read by CheckInputs and GetFormData(ODObject).
        /// </summary>
        private TypeClass _eDataType = TypeClass.UDINT;
        /// <summary>
        /// sDefault of the last node whose data the selection handler copied in; written to the
        /// result by GetFormData(ODObject).
        /// </summary>
        private string _stDefault = "";
        /// <summary>
        /// Bits still free in the PDO, 64 unless SetPDOMappingMode recomputes it; outside SDO write
        /// mode CheckInputs flags any mapping length above it.
        /// </summary>
        private uint _uiMaxMappingBitSize = 64;
        #endregion

        /// <summary>
        /// Create the dialog.
        /// </summary>
        public RemoteDeviceSDOSelect()
        {
            InitializeComponent();
            // Passes the OK button to the error provider; this must follow InitializeComponent,
            // which creates both objects.
            this._ErrorProvider.SetAssociatedControl(this._btOK);
        }

        #region Methods
        /// <summary>
        /// Dispose resources.
        /// </summary>
        /// <param name="disposing">True if all resources should be disposed or false if only the managed resource should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // Only on explicit disposal are the designer components released; the base class then
            // disposes the form itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize the dialogs components.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteDeviceSDOSelect));
            this._parametersTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._lblValue = new System.Windows.Forms.Label();
            this._numIndex = new PELTELOR.ElreVia.DeviceEditorCANbus.Controls.NumericalHexControl();
            this._numSubIndex = new PELTELOR.ElreVia.DeviceEditorCANbus.Controls.NumericalHexControl();
            this._numLength = new System.Windows.Forms.NumericUpDown();
            this._lblLength = new System.Windows.Forms.Label();
            this._tbName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this._tbValue = new System.Windows.Forms.TextBox();
            this._ErrorProvider = new ExtendedErrorProvider();
            ((System.ComponentModel.ISupportInitialize)(this._numIndex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSubIndex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.AutoRestoreSelection = false;
            this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
            this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._parametersTree.DoNotShrinkColumnsAutomatically = false;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._parametersTree.HideSelection = false;
            this._parametersTree.ImmediateEdit = true;
            this._parametersTree.Indent = 20;
            this._parametersTree.KeepColumnWidthsAdjusted = false;
            this._parametersTree.Model = null;
            this._parametersTree.MultiSelect = false;
            this._parametersTree.Name = "_parametersTree";
            this._parametersTree.NoSearchStrings = false;
            this._parametersTree.OnlyWhenFocused = false;
            this._parametersTree.OpenEditOnDblClk = true;
            this._parametersTree.ReadOnly = false;
            this._parametersTree.Scrollable = true;
            this._parametersTree.ShowLines = true;
            this._parametersTree.ShowPlusMinus = true;
            this._parametersTree.ShowRootLines = true;
            this._parametersTree.ToggleOnDblClk = false;
            this._parametersTree.SelectionChanged += new System.EventHandler(this.OnTreeTableViewSelectionChanged);
            this._parametersTree.DoubleClick += new System.EventHandler(this._parametersTree_DoubleClick);
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btOK.Name = "_btOK";
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _lblValue
            // 
            resources.ApplyResources(this._lblValue, "_lblValue");
            this._lblValue.Name = "_lblValue";
            // 
            // _numIndex
            // 
            resources.ApplyResources(this._numIndex, "_numIndex");
            this._numIndex.Hexadecimal = true;
            this._numIndex.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._numIndex.Name = "_numIndex";
            // 
            // _numSubIndex
            // 
            resources.ApplyResources(this._numSubIndex, "_numSubIndex");
            this._numSubIndex.Hexadecimal = true;
            this._numSubIndex.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this._numSubIndex.Name = "_numSubIndex";
            // 
            // _numLength
            // 
            resources.ApplyResources(this._numLength, "_numLength");
            this._numLength.Maximum = new decimal(new int[] {
            64,
            0,
            0,
            0});
            this._numLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numLength.Name = "_numLength";
            this._numLength.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numLength.ValueChanged += new System.EventHandler(this._numLength_ValueChanged);
            // 
            // _lblLength
            // 
            resources.ApplyResources(this._lblLength, "_lblLength");
            this._lblLength.Name = "_lblLength";
            // 
            // _tbName
            // 
            resources.ApplyResources(this._tbName, "_tbName");
            this._tbName.Name = "_tbName";
            this._tbName.TextChanged += new System.EventHandler(this._tbName_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _tbValue
            // 
            resources.ApplyResources(this._tbValue, "_tbValue");
            this._tbValue.Name = "_tbValue";
            this._tbValue.TextChanged += new System.EventHandler(this._tbValue_TextChanged);
            this._tbValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._tbValue_KeyPress);
            // 
            // _ErrorProvider
            // 
            this._ErrorProvider.ContainerControl = this;
            // 
            // RemoteDeviceSDOSelect
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this.label3);
            this.Controls.Add(this._tbName);
            this.Controls.Add(this._numLength);
            this.Controls.Add(this._lblLength);
            this.Controls.Add(this._numSubIndex);
            this.Controls.Add(this._numIndex);
            this.Controls.Add(this._lblValue);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.Controls.Add(this._parametersTree);
            this.Controls.Add(this._tbValue);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RemoteDeviceSDOSelect";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._numIndex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSubIndex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Get/Set the SDO item's datatype.
        /// </summary>
        private TypeClass eDataType
        {
            get
            {
                return this._eDataType;
            }
            // Every assignment reruns CheckInputs, so setting the type from handlers or setup
            // methods also refreshes the error marks.
            set
            {
                this._eDataType = value;
                CheckInputs();
            }
        }

        /// <summary>
        /// Adjust the columns with.
        /// </summary>
        private void AdjustColumnWidths()
        {
            // Fits each column to its content; LoadObjects calls this only after the model has
            // announced its columns.
            for (int i = 0; i < this._parametersTree.Columns.Count; i++)
            {
                this._parametersTree.AdjustColumnWidth(i, true);
            }
        }

        /// <summary>
        /// Load the OD objects.
        /// </summary>
        private void LoadObjects()
        {
            // A fresh model and a fresh _sdosInList are created on every load, so calling a
            // Set…Mode method again replaces rather than extends the tree, and the list stays in
            // step with the new root nodes.
            this._model = new RemoteDeviceSDOSelectModel(this._parametersTree);
            this._parametersTree.Model = this._model;
            this._sdosInList = new ArrayList();
            
            if (this._OD == null)
            {
                return;
            }
            try
            {
                // BeginUpdate suspends redrawing while nodes are added; the matching EndUpdate
                // sits in the finally block so the tree leaves update mode even if a cast or model
                // call throws.
                this._parametersTree.BeginUpdate();
                
                for (int iterSortedList = 0; iterSortedList < this._OD.SortedObjectList.Count; iterSortedList++)
                {
                    // Each entry of SortedObjectList is an ArrayList of ODObjects forming one
                    // group; empty groups are skipped, and parentnode is reset per group so that
                    // the group's first accepted object creates a new root.
                    ArrayList sdoitems = (ArrayList)this._OD.SortedObjectList[iterSortedList];
                    if (sdoitems.Count > 0)
                    {
                        SDOSelectNode parentnode = null;
                        for (int iterSdoArray = 0; iterSdoArray < sdoitems.Count; iterSdoArray++)
                        {
                            ODObject odobject = (ODObject)sdoitems[iterSdoArray];

                            bool bAdd = false;
                            // The view mode decides which objects appear: SRDO mapping takes every
                            // object with index 8192 or higher, PDO mapping takes mappable objects
                            // further filtered by direction, and SDO write takes writable objects
                            // of 1 to 32 bits; any other mode adds nothing.
                            switch (this._viewmode)
                            {
                                case ViewMode.SRDOMapping:
                                    if (odobject.uiIndex >= 8192)
                                    {
                                        bAdd = true;
                                    }
                                    break;

                                case ViewMode.PDOMapping:
                                    if (odobject.bIsMappable)
                                    {
                                        if (this._bReceivePDO)
                                        {
                                            // A receive PDO writes into the device, so the object
                                            // must be writable and not read-only; a transmit PDO
                                            // only needs it not to be write-only.
                                            bAdd = odobject.bIsWritable && (odobject.eAccessRights != AccessType.ReadOnly);
                                        }
                                        else
                                        {
                                            bAdd = (odobject.eAccessRights != AccessType.WriteOnly);
                                        }
                                    }
                                    break;

                                case ViewMode.SDOWrite:
                                    bAdd = odobject.bIsWritable;
                                    // For example, a writable 64-bit object is left out, and so is
                                    // a writable object whose size is 0.
                                    bAdd &= odobject.uiBitSize > 0;
                                    bAdd &= odobject.uiBitSize <= 32;

                                    break;
                                default:
                                    break;
                            }
                            
                            if (bAdd == false)
                            {
                                continue;
                            }

                            // AddObject returns the group's root, which is passed back in for the
                            // remaining objects of the same group.
                            parentnode = AddObject(sdoitems, parentnode, odobject);
                        }
                    }
                }

                // The model announces its columns once, after all nodes exist, and only then are
                // the widths fitted to the content.
                this._model.RaiseColumnsChanged();
                this.AdjustColumnWidths();
            }
            finally
            {
                this._parametersTree.EndUpdate();
            }
            // SDO write shows the value field and steps the length in whole bytes; the mapping
            // modes hide the value and step the length by single bits.
            if (this._viewmode == ViewMode.SDOWrite)
            {
                this._tbValue.Visible = true;
                this._lblValue.Visible = true;
                this._numLength.Visible = true;
                this._numLength.Increment = 8;
                this._lblLength.Visible = true;
            }
            else
            {
                this._tbValue.Visible = false;
                this._lblValue.Visible = false;
                this._numLength.Visible = true;
                this._lblLength.Visible = true;
                this._numLength.Increment = 1;
            }
        }

        /// <summary>
        /// Adds one filtered object to the tree and to _sdosInList. For a group's first accepted
        /// object (parent is null) a root is created: if the group has a name, a synthetic root
        /// ODObject carries that name, the object's index and AccessType.none, and the object
        /// becomes its first child and the first element of a new list. Without a group name, the
        /// group's first element sdoitems[0] becomes the root and starts the list. Later objects
        /// become children of that root and are appended to the newest list.
        /// </summary>
        private SDOSelectNode AddObject(ArrayList sdoitems, SDOSelectNode parent, ODObject item)
        {
            if (parent == null)
            {
                if (((ODObject)sdoitems[0]).sGroupName != null)
                {
                    ODObject itemgroup = new ODObject();
                    itemgroup.sName = ((ODObject)sdoitems[0]).sGroupName;
                    itemgroup.uiIndex = item.uiIndex;
                    itemgroup.eAccessRights = AccessType.none;
                    parent = this._model.AddSDORootNode(itemgroup);
                    ArrayList tmplist = new ArrayList();
                    tmplist.Add(item);
                    this._sdosInList.Add(tmplist);
                    this._model.AddSDOChild(item, parent);
                }
                else
                {
                    parent = this._model.AddSDORootNode((ODObject)sdoitems[0]);
                    ArrayList tmplist = new ArrayList();
                    tmplist.Add((ODObject)sdoitems[0]);
                    this._sdosInList.Add(tmplist);
                }
            }
            else
            {
                this._model.AddSDOChild(item, parent);
                ((ArrayList)this._sdosInList[this._sdosInList.Count - 1]).Add(item);
            }
            return parent;
        }

        /// <summary>
        /// Load only the writable SDO objects and the pdo objects from the known-OD.
        /// </summary>
        /// <param name="OD">The known-OD.</param>
        public void LoadWritableObjects(ObjectDictionary OD)
        {

        }

        /// <summary>
        /// Load all SDO objects from the known-OD.
        /// </summary>
        /// <param name="OD">The known-OD.</param>
        public void LoadAllObjects(ObjectDictionary OD)
        {

        }

        /// <summary>
        /// Get the current selected node.
        /// </summary>
        /// <returns>The selected node or null if no node is selected.</returns>
        private SDOSelectNode GetSelectedNode()
        {
            //Accessing selected nodes through treetableview does not give real nodes
            //it returns a new treetableviewnode only set to be equal to the Indexlist of the modelnodes
            if (this._parametersTree.SelectedNodes.Count == 0 ||
                this._parametersTree.SelectedNodes.Count > 1)
            {
                // Returns null unless exactly one node is selected, so callers treat a
                // multi-selection like no selection.
                return null;
            }
            TreeTableViewNode newnode = this._parametersTree.SelectedNodes[0];
            // The view node is mapped back to its model node, whose ItemData holds the ODObject;
            // the as-cast yields null for other node types.
            return this._parametersTree.GetModelNode(newnode) as SDOSelectNode;
        }

        /// <summary>
        /// Get the current selected node based on index.
        /// </summary>
        /// <param name="iIndex">the index to return.</param>
        /// <returns>The node or null if index invalid.</returns>
        private SDOSelectNode GetSelectedNode(int iIndex)
        {
            // Indexes past the end of the selection yield null, which lets the GetFormData
            // overloads loop over an array longer than the selection.
            if (iIndex >= this._parametersTree.SelectedNodes.Count)
            {
                return null;
            }
            TreeTableViewNode newnode = this._parametersTree.SelectedNodes[iIndex];
            return this._parametersTree.GetModelNode(newnode) as SDOSelectNode;
        }

        /// <summary>
        /// Gets the number of nodes selected.
        /// </summary>
        /// <returns></returns>
        public int GetNumberSelected()
        {
            // A null selection collection also reports zero.
            if (this._parametersTree.SelectedNodes != null)
            {
                if (this._parametersTree.SelectedNodes.Count == 0)
                {
                    return 0;
                }
                else
                {
                    return this._parametersTree.SelectedNodes.Count;
                }
            }
            return 0; //error
        }

        /// <summary>
        /// Prepare Form for SRDO Mapping.
        /// </summary>
        public void SetSRDOMappingMode(ObjectDictionary OD, uint uiNodeID, PDOMapping pdomapping)
        {
            // A non-null mapping means an existing entry is being edited and should be
            // preselected.
            bool bEditMode = false;
            if (pdomapping != null)
            {
                bEditMode = true;
            }

            _uiNodeID = uiNodeID;
            _OD = OD;
            _viewmode = ViewMode.SRDOMapping;
            this._parametersTree.MultiSelect = false;

            // Index and sub-index get their full 16-bit and 8-bit ranges (0 to 65535 and 0 to
            // 255); the length is limited to 1 to 64 bits and steps by 1.
            this._numIndex.Minimum = 0;
            this._numIndex.Maximum = 65535;
            this._numIndex.Increment = 1;
            this._numSubIndex.Minimum = 0;
            this._numSubIndex.Maximum = 255;
            this._numSubIndex.Increment = 1;
            this._tbName.Text = "Unknown Object";
            this._tbValue.Text = "0";
            this._tbValue.Visible = false;
            this._lblValue.Visible = false;
            this._numLength.Minimum = 1;
            this._numLength.Maximum = 64;
            this._numLength.Increment = 1;

            // The tree must be built before TrySelectItem runs, because it searches the
            // _sdosInList that LoadObjects fills.
            LoadObjects();
            
            // Assigning a value outside a NumericUpDown's range throws, and the empty catch then
            // leaves the remaining fields at the defaults set above; a length outside 1 to 64 is
            // skipped, so the previous length is kept.
            try
            {
                if (pdomapping != null)
                {
                    this._numIndex.Value = pdomapping.uiIndex;
                    this._numSubIndex.Value = pdomapping.usSubIndex;
                    this._tbName.Text = pdomapping.stName;
                    if (pdomapping.uiLength > 0 && pdomapping.uiLength <= 64)
                    {
                        this._numLength.Value = pdomapping.uiLength;
                    }
                }
            }
            catch
            {
            }
            if (bEditMode)
            {
                // Selection happens after the fields are filled; after a successful selection
                // TrySelectItem sets _bSelectionEventDisabled, and the next run of the selection
                // handler then skips copying node data into the fields.
                TrySelectItem(pdomapping.uiIndex, pdomapping.usSubIndex);
            }
        }

        /// <summary>
        /// Prepare Form for PDO Mapping.
        /// </summary>
        public void SetPDOMappingMode(ObjectDictionary OD, uint uiNodeID, bool bReceivePDO, PDO pdo, PDOMapping pdomapping)
        {
            bool bEditMode = false;
            if (pdomapping != null)
            {
                bEditMode = true;
            }
            // Free bits are 64 minus the PDO's current bit length; when editing, the edited
            // entry's length is added back because that entry will be replaced. Example: a PDO
            // using 48 bits while a 16-bit entry is edited gives 64 - 48 + 16 = 32 free bits,
            // while a new entry in the same PDO gets 16.
            this._uiMaxMappingBitSize = 64 - pdo.PDOBitLength;
            if (bEditMode)
            {
                this._uiMaxMappingBitSize += pdomapping.uiLength;
            }
            _uiNodeID = uiNodeID;
            _OD = OD;
            this._bReceivePDO = bReceivePDO;
            this._viewmode = ViewMode.PDOMapping;
            // Multi-select lets several objects be mapped at once; GetFormData(PDOMapping[]) then
            // reads them from the selection.
            this._parametersTree.MultiSelect = true;
            this._tbName.Text = "Unknown Object";
            this._numIndex.Minimum = 0;
            this._numIndex.Maximum = 65535;
            this._numIndex.Increment = 1;
            this._numSubIndex.Minimum = 0;
            this._numSubIndex.Maximum = 255;
            this._numSubIndex.Increment = 1;
            this._tbValue.Text = "0";
            this._tbValue.Visible = false;
            this._lblValue.Visible = false;
            this._numLength.Minimum = 1;
            this._numLength.Maximum = 64;
            this._numLength.Increment = 1;
            LoadObjects();
            try
            {
                if (bEditMode)
                {
                    // Unlike SRDO mode, the entry is selected before the fields are filled, so the
                    // stored mapping's values are written last.
                    TrySelectItem(pdomapping.uiIndex, pdomapping.usSubIndex);
                    this._numIndex.Value = pdomapping.uiIndex;
                    this._numSubIndex.Value = pdomapping.usSubIndex;
                    this._tbName.Text = pdomapping.stName;
                    if (pdomapping.uiLength > 0 && pdomapping.uiLength <= 64)
                    {
                        this._numLength.Value = pdomapping.uiLength;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Prepare Form for SDO Write.
        /// </summary>
        public void SetSDOWriteMode(ObjectDictionary OD, uint uiNodeID, ODObject sdoitem)
        {
            // Mode and dictionary are set before LoadObjects so that the SDO-write filter
            // (writable, 1 to 32 bits) applies.
            this._viewmode = ViewMode.SDOWrite;
            this._OD = OD;

            ILanguageModelManager lmmgr = APEnvironment.LanguageModelMgr;
            IStandardDTs bixbase = lmmgr.GetConverterFromIEC();

            bool bEditMode = false;

            // Without an item, a blank template is used and no preselection is attempted; its bit
            // size is left at the ODObject default and is clamped below.
            if (sdoitem == null)
            {
                sdoitem = new ODObject();
                sdoitem.uiIndex = 0;
                sdoitem.usSubIndex = 0;
                sdoitem.sName = "Unknown Object";
                sdoitem.sValue = "0";
                sdoitem.sDataType = "";
                sdoitem.sComment = "";
                sdoitem.bAbortWhenError = false;
            }
            else
            {
                bEditMode = true;
            }
            _uiNodeID = uiNodeID;
            this._tbValue.Visible = true;
            this._parametersTree.MultiSelect = true;
            this._numIndex.Minimum = 0;
            this._numIndex.Maximum = 65535;
            this._numIndex.Increment = 1;
            this._numSubIndex.Minimum = 0;
            this._numSubIndex.Maximum = 255;
            this._numSubIndex.Increment = 1;
            this._numLength.Increment = 8;
            LoadObjects();
            try
            {
                this._numIndex.Value = sdoitem.uiIndex;
                this._numSubIndex.Value = sdoitem.usSubIndex;
                this._tbName.Text = sdoitem.sName;
                // The length range narrows to 8 to 32 bits here, after LoadObjects; the item's bit
                // size is first clamped into that range (4 becomes 8, 64 becomes 32), which also
                // changes the caller's ODObject.
                this._numLength.Minimum = 8;
                this._numLength.Maximum = 32;
                if (sdoitem.uiBitSize < 8)
                {
                    sdoitem.uiBitSize = 8;
                }
                if (sdoitem.uiBitSize > 32)
                {
                    sdoitem.uiBitSize = 32;
                }
                if (sdoitem.uiBitSize > 0 && sdoitem.uiBitSize <= 64)
                {
                    this._numLength.Value = sdoitem.uiBitSize;
                }
            }
            catch
            {
                // On failure, index and sub-index fall back to 0 and the length to 1.
                this._numIndex.Value = 0;
                this._numSubIndex.Value = 0;
                this._numLength.Value = 1;
            }
            bool bSelected = false;
            if (bEditMode)
            {
                // When the entry is found in the tree, TrySelectItem sets eDataType from the node;
                // otherwise the type is guessed from the value text and the current length.
                bSelected = TrySelectItem(sdoitem.uiIndex, sdoitem.usSubIndex);
            }
            if (!bSelected)
            {
                this.eDataType = this.GuessDataType(sdoitem.sValue);
            }
            this._tbValue.Visible = true;
            // Setting the text raises _tbValue_TextChanged, which re-guesses the type when nothing
            // is selected and then revalidates.
            this._tbValue.Text = sdoitem.sValue;
        }

        /// <summary>
        /// Try to select selected item based on index and subindex.
        /// </summary>
        /// <param name="uiIndex">Index.</param>
        /// <param name="usSubIndex">Subindex.</param>
        private bool TrySelectItem(uint uiIndex, ushort usSubIndex)
        {
            // BinarySearch compares lists, so the probe is a one-element list holding an ODObject
            // with only index and sub-index set, and SDOArrayComparer decides the match. The
            // search needs _sdosInList ordered as the comparer expects; that order comes from how
            // LoadObjects walked SortedObjectList.
            ArrayList searcher = new ArrayList();
            ODObject searchobject = new ODObject();
            int iIndexFound = -1;
            bool bSelected = false;

            searchobject.uiIndex = uiIndex;
            searchobject.usSubIndex = usSubIndex;
            searcher.Add(searchobject);
            if (this._sdosInList != null)
            {
                iIndexFound = this._sdosInList.BinarySearch(searcher, new SDOArrayComparer());
            }
            if (iIndexFound >= 0)
            {
                // The found position doubles as the root node's position in the tree, because
                // AddObject appends exactly one list per root.
                ArrayList list = (ArrayList)this._sdosInList[iIndexFound];

                //Sub-OD Objects?
                if (this._parametersTree.Nodes[iIndexFound].GetNodeCount(true) > 0)
                {
                    int iCount = -1;
                    //Expand, then select Item
                    this._parametersTree.Nodes[iIndexFound].Expand();
                    // The entry's position within the list is used as the child node's position;
                    // the bound check stops before indexing past the root's children.
                    foreach (ODObject odobject in list)
                    {
                        iCount++;
                        if (searchobject.usSubIndex == odobject.usSubIndex)
                        {
                            if (iCount >= this._parametersTree.Nodes[iIndexFound].GetNodeCount(true))
                            {
                                break;
                            }
                            this._parametersTree.Nodes[iIndexFound].Nodes[iCount].Selected = true;
                            this._parametersTree.Nodes[iIndexFound].Nodes[iCount].EnsureVisible(0);
                            if (this._viewmode == ViewMode.SDOWrite)
                            {
                                // In SDO write mode the selected entry's type becomes eDataType,
                                // which also reruns CheckInputs.
                                this.eDataType = odobject.eDataType;
                            }
                            bSelected = true;
                            break;
                        }
                    }
                }
                else
                {
                    //No Sub-OD Objects - Select this one!
                    this._parametersTree.Nodes[iIndexFound].Selected = true;
                    this._parametersTree.Nodes[iIndexFound].EnsureVisible(0);
                    if (this._viewmode == ViewMode.SDOWrite)
                    {
                        this.eDataType = ((ODObject)list[0]).eDataType;
                    }
                    bSelected = true;
                }
            }
            if (bSelected)
            {
                // Marks the next selection-changed event as programmatic, so
                // OnTreeTableViewSelectionChanged keeps the current field values.
                this._bSelectionEventDisabled = true;
            }
            return bSelected;
        }

        /// <summary>
        /// Get the values from the controls on the form in a pdomapping structure.
        /// </summary>
        /// <param name="pdomapping">the pdomapping structure to fill.</param>
        public void GetFormData(PDOMapping pdomapping)
        {
            // The casts stay in range because the controls are limited to 65535 and 255; a linked
            // I/O channel is then renamed to match the entered name.
            pdomapping.uiIndex = (uint)_numIndex.Value;
            pdomapping.usSubIndex = (ushort)_numSubIndex.Value;
            pdomapping.uiLength = (uint)_numLength.Value;
            pdomapping.stName = _tbName.Text;
            if (pdomapping.IoChannel != null)
            {
                pdomapping.IoChannel.UpdateNameRecursive(pdomapping.stName);
            }
        }

        /// <summary>
        /// Get the values from the controls on the form in an pdomapping array.
        /// </summary>
        /// <param name="pdomapping">the pdomapping list to fill.</param>
        public void GetFormData(PDOMapping[] pdomapping)
        {
            try
            {
                // The array length sets how many entries are read: the i-th selected node fills
                // slot i, and slots beyond the selection are left untouched. The entries come
                // straight from node data, not from the form's controls. Any exception ends the
                // loop and leaves the earlier slots filled.
                for (int i = 0; i < pdomapping.Length; i++)
                {
                    SDOSelectNode selectednode = GetSelectedNode(i);
                    if (selectednode != null)
                    {
                        pdomapping[i] = new PDOMapping();
                        pdomapping[i].uiIndex = selectednode.ItemData.uiIndex;
                        pdomapping[i].usSubIndex = selectednode.ItemData.usSubIndex;
                        pdomapping[i].uiLength = selectednode.ItemData.uiBitSize;
                        pdomapping[i].stName = selectednode.ItemData.sName;
                    }
                }
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Get the values from the controls on the form in a sdoitem structure.
        /// </summary>
        /// <param name="sdoitem">the sdoitem structure to fill.</param>
        public void GetFormData(ODObject sdoitem)
        {
            sdoitem.uiIndex = (uint)this._numIndex.Value;
            sdoitem.usSubIndex = (ushort)this._numSubIndex.Value;
            // Hex in C notation becomes IEC notation: "0x1a" is upper-cased to "0X1A" and then
            // becomes "16#1A".
            sdoitem.sValue = this._tbValue.Text.ToUpperInvariant().Replace("0X", "16#");
            sdoitem.sName = this._tbName.Text;
            sdoitem.sDefault = this._stDefault;
            // The selection handler sets UNKNOWN for multi-selections; then a minus sign picks
            // DINT and anything else picks UDINT, so "-5" gives DINT and "16#FF" gives UDINT.
            if (eDataType == TypeClass.UNKNOWN)
            {
                if (sdoitem.sValue.Contains("-"))
                {
                    sdoitem.eDataType = TypeClass.DINT;
                }
                else
                {
                    sdoitem.eDataType = TypeClass.UDINT;
                }
            }
            else
            {
                sdoitem.eDataType = this.eDataType;
            }
            sdoitem.uiBitSize = (uint)this._numLength.Value;
        }

        /// <summary>
        /// Get the values from the controls on the form in a sdoitem array.
        /// </summary>
        /// <param name="sdoitem">the sdoitem structure to fill.</param>
        public void GetFormData(ODObject[] sdoitem)
        {
            try
            {
                // With zero or one selected node the result comes from the controls and goes into
                // slot 0, so the array needs at least one slot.
                if (this._parametersTree.SelectedNodes.Count <= 1)
                {
                    sdoitem[0] = new ODObject();
                    GetFormData(sdoitem[0]);
                }
                else
                {
                    for (int i = 0; i < sdoitem.Length; i++)
                    {
                        SDOSelectNode selectednode = GetSelectedNode(i);
                        if (selectednode != null)
                        {
                            sdoitem[i] = new ODObject();
                            sdoitem[i].uiIndex = selectednode.ItemData.uiIndex;
                            sdoitem[i].usSubIndex = selectednode.ItemData.usSubIndex;
                            sdoitem[i].uiBitSize = selectednode.ItemData.uiBitSize;
                            sdoitem[i].sName = selectednode.ItemData.sName;
                            sdoitem[i].sDataType = selectednode.ItemData.sDataType;
                            sdoitem[i].sDefault = selectednode.ItemData.sDefault;
                            // The value comes from the node's default: the COB-ID formula is
                            // evaluated for this node ID and the result is written as IEC hex (26
                            // becomes "16#1A"). If the check against the form's current length and
                            // the node's type fails, or anything throws, the value is "0".
                            string stValue = selectednode.ItemData.sDefault;
                            try
                            {
                                UInt32 uiCOB;
                                MathFunctions.COBIDFormulaParser.CalculateCOBID(this._uiNodeID, stValue, out uiCOB);
                                stValue = "16#" + uiCOB.ToString("X");
                                if (CANHelper.CheckValues((byte)this._numLength.Value, selectednode.ItemData.sDataType, stValue))
                                {
                                    //do nothing
                                }
                                else
                                {
                                    stValue = "0";
                                }
                            }
                            catch
                            {
                                stValue = "0";
                            }
                            sdoitem[i].sValue = stValue;
                        }
                    }
                }
            }
            catch
            {

            }
        }
        #endregion

        #region Handlers

        /// <summary>
        /// Runs on every tree selection change. It first sets which controls are editable and what
        /// the length shows, according to the selection count. Then, for exactly one node, it
        /// copies that node's data into the fields unless a programmatic selection asked to keep
        /// them. Finally it sets OK and revalidates.
        /// </summary>
        private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
        {
            bool bOkEnabled = true;

            if (this._parametersTree.SelectedNodes.Count > 1)
            { //multi selection - Cannot edit!
                // With several nodes, the fields become read-only, a selected group blocks OK, and
                // the length shows the summed bit sizes; three 16-bit entries, for example, give
                // 48.
                uint datasize = 0;
                this._numIndex.Enabled = false;
                this._numSubIndex.Enabled = false;
                this._tbValue.Enabled = false;
                this._tbName.Enabled = false;
                this._numLength.Enabled = false;

                foreach (TreeTableViewNode realnode in this._parametersTree.SelectedNodes)
                {
                    SDOSelectNode node = (SDOSelectNode)this._parametersTree.GetModelNode(realnode);
                    if (node.HasChildren)
                    {
                        bOkEnabled = false;
                    }
                    datasize += node.ItemData.uiBitSize;
                }
                this._tbName.Text = string.Empty;
                if (this._viewmode != ViewMode.SDOWrite)
                {
                    // Outside SDO write the maximum is lifted so that a sum above 64 can be shown,
                    // and CheckInputs then reports whether it fits in the free bits; a sum below
                    // the minimum is not shown.
                    this._numLength.Maximum = uint.MaxValue;
                    if (datasize >= this._numLength.Minimum)
                    {
                        this._numLength.Value = datasize;
                    }
                }
                // UNKNOWN tells GetFormData(ODObject) to choose DINT or UDINT from the value's
                // sign.
                this.eDataType = TypeClass.UNKNOWN;
            }
            else
            {
                //single selection
                if (this._parametersTree.SelectedNodes.Count == 0)
                {
                    // With nothing selected, the type is guessed from the typed value.
                    this.eDataType = GuessDataType(this._tbValue.Text);
                }
                this._numIndex.Enabled = true;
                this._numSubIndex.Enabled = true;
                this._tbValue.Enabled = true;
                this._tbName.Enabled = true;
                this._numLength.Enabled = true;
                if (this._viewmode != ViewMode.SDOWrite)
                {
                    // Outside SDO write the single-selection maximum returns to 64 bits; lowering
                    // Maximum below the current value pulls that value down to it.
                    this._numLength.Maximum = 64;
                }
            }
            SDOSelectNode selectednode = GetSelectedNode();
            if (selectednode != null)
            {
                // A group node, or a non-mappable node in PDO mode, cannot be chosen: the fields
                // are locked and OK stays off.
                if (selectednode.ItemData.bIsMappable == false && this._viewmode == ViewMode.PDOMapping
                    || selectednode.ChildCount > 0)
                {
                    this._numIndex.Enabled = false;
                    this._numSubIndex.Enabled = false;
                    this._tbValue.Enabled = false;
                    this._tbName.Enabled = false;
                    this._numLength.Enabled = false;
                    bOkEnabled = false;
                }
                if (!this._bSelectionEventDisabled)
                {
                    // Node data is copied only for nodes usable in the current mode: mappable
                    // nodes in PDO mode, writable nodes in any mode, or any node in SRDO mode.
                    if ((this._viewmode == ViewMode.PDOMapping && selectednode.ItemData.bIsMappable)
                         || selectednode.ItemData.bIsWritable || this._viewmode == ViewMode.SRDOMapping)
                    {
                        ILanguageModelManager lmmgr = APEnvironment.LanguageModelMgr;
                        IStandardDTs bixbase = lmmgr.GetConverterFromIEC();
                        // A node with a type name but a bit size of zero is reported as an
                        // unsupported type, and its data is not copied.
                        if (selectednode.ItemData.uiBitSize == 0 && selectednode.ItemData.sDataType != "")
                        {
                            IEngine ieng = APEnvironment.Engine;
                            ieng.MessageService.Error(Strings.UnsupportedDatatype);
                        }
                        else
                        {
                            this._numIndex.Value = selectednode.ItemData.uiIndex;
                            this._numSubIndex.Value = selectednode.ItemData.usSubIndex;
                            if (this._viewmode == ViewMode.SDOWrite)
                            {
                                // Round up to byte level
                                selectednode.ItemData.uiBitSize = ((selectednode.ItemData.uiBitSize + (8 - 1)) / 8) * 8;
                            }
                            // A size outside the length control's current range is not applied, so
                            // the previous length stays.
                            if (selectednode.ItemData.uiBitSize >= this._numLength.Minimum
                                && selectednode.ItemData.uiBitSize <= this._numLength.Maximum)
                            {
                                this._numLength.Value = selectednode.ItemData.uiBitSize;
                            }
                            this._tbName.Text = selectednode.ItemData.sName;
                            this._stDefault = selectednode.ItemData.sDefault;
                            this.eDataType = selectednode.ItemData.eDataType;
                            try
                            {
                                // The node's value text is run through the COB-ID formula for this
                                // node ID and shown as IEC hex if it passes the value check at the
                                // current length; otherwise, or on any exception, the field shows
                                // "0".
                                string stValue = selectednode.ItemData.sValue;
                                UInt32 uiCOB;
                                MathFunctions.COBIDFormulaParser.CalculateCOBID(this._uiNodeID, stValue, out uiCOB);
                                stValue = "16#" + uiCOB.ToString("X");
                                ODObject sdoitem = new ODObject();
                                sdoitem.eDataType = this.eDataType;
                                if (CANHelper.CheckValues((byte)this._numLength.Value, sdoitem.sDataType, stValue))
                                {
                                    this._tbValue.Text = stValue;
                                }
                                else
                                {
                                    this._tbValue.Text = "0";
                                }
                            }
                            catch
                            {
                                this._tbValue.Text = "0";
                            }
                        }
                    }
                }
            }
            // OK depends only on the group and mappability checks above; CheckInputs sets error
            // marks.
            this._btOK.Enabled = bOkEnabled;
            CheckInputs();
            if (!bOkEnabled)
            {
                this._btOK.Enabled = false; //group selected...
            }
            // The suppression flag from TrySelectItem applies to one run of this handler only.
            this._bSelectionEventDisabled = false;
        }

        /// <summary>
        /// In SDO write mode the length is forced down to whole bytes: 20 gives 20 / 8 = 2 and
        /// becomes 16, since the cast applies to Value before the division. Assigning a different
        /// value raises this handler again, and that run finds a multiple of 8. With no node
        /// selected, the type is re-guessed because the guess depends on the length.
        /// </summary>
        private void _numLength_ValueChanged(object sender, EventArgs e)
        {
            if (this._viewmode == ViewMode.SDOWrite)
            {
                int iValue = (int) this._numLength.Value / 8;
                this._numLength.Value = iValue * 8;

                if (this._parametersTree.SelectedNodes.Count == 0)
                {
                    this.eDataType = GuessDataType(this._tbValue.Text);
                }
            }
            CheckInputs();
        }

        private void _tbValue_TextChanged(object sender, EventArgs e)
        {
            // Typed values drive the type guess only when nothing in the tree is selected; a
            // selected node supplies its own type.
            if (this._parametersTree.SelectedNodes.Count == 0)
            {
                this.eDataType = GuessDataType(this._tbValue.Text);
            }
            CheckInputs();
        }

        /// <summary>
        /// Sets or clears the error marks on name, length and value and returns whether all checks
        /// passed; any exception yields false.
        /// </summary>
        private bool CheckInputs()
        {
            try
            {

                bool bValid = true;

                // Groups and multi-selections count as group input, for which the name and value
                // checks are skipped.
                bool bIsGroup = false;
                int iNumSelectedNodes = GetNumberSelected();
                if (iNumSelectedNodes <= 1)
                {
                    SDOSelectNode selectednode = GetSelectedNode(); //group selected?
                    if (selectednode != null)
                    {
                        bIsGroup = selectednode.ChildCount > 0;
                    }
                }
                else
                {
                    bIsGroup = true;
                }

                // A throwaway ODObject is given the current eDataType, and its sDataType is what
                // the value check passes to CheckValues.
                ODObject sdoitem = new ODObject();
                sdoitem.eDataType = this.eDataType;

                if (!bIsGroup)
                {
                    if (string.IsNullOrWhiteSpace(this._tbName.Text))
                    {
                        this._ErrorProvider.SetError(this._tbName, Strings.Error_InvalidName);
                        bValid = false;
                    }
                    else
                    {
                        this._ErrorProvider.SetError(this._tbName, string.Empty);
                    }
                }
                else
                {
                    this._ErrorProvider.SetError(this._tbName, string.Empty);
                }

                //check if mapping fits
                uint iBitMappingLength = 0;
                // With zero or one selected node the length field gives the size; otherwise the
                // selected entries' sizes are summed.
                if (iNumSelectedNodes <= 1)
                {
                    iBitMappingLength = (uint)_numLength.Value;
                }
                else
                {
                    for (int i = 0; i < iNumSelectedNodes; i++)
                    {
                        SDOSelectNode selectednode = GetSelectedNode(i);
                        if (selectednode != null)
                        {
                            iBitMappingLength += selectednode.ItemData.uiBitSize;
                        }
                    }
                }

                // For example, with 32 free bits a 40-bit length in a mapping mode is flagged; SDO
                // write has no such limit.
                if (iBitMappingLength > this._uiMaxMappingBitSize && this._viewmode != ViewMode.SDOWrite)
                {
                    this._ErrorProvider.SetError(_numLength, string.Format(Strings.Error_MappingDoesNotFit, this._uiMaxMappingBitSize));
                    bValid = false;
                }
                else
                {
                    this._ErrorProvider.SetError(_numLength, string.Empty);
                }

                //do it, if no group selected and only 1 item is highlighted, if nothing is selected it means the user wants to write the value of the group data type (eg. UDINT for u8,u8,u8,u8)
                if (!bIsGroup && this._parametersTree.SelectedNodes.Count <= 1 &&
                    !CANHelper.CheckValues((byte)this._numLength.Value, sdoitem.sDataType, this._tbValue.Text))
                {
                    this._ErrorProvider.SetError(_tbValue, Strings.ErrorInvalidValue);
                    bValid = false;
                }
                else
                {
                    this._ErrorProvider.SetError(_tbValue, string.Empty);
                }
                return bValid;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Tries to find out the data type, based on current length and input value
        /// </summary>
        /// <returns>the iec data type</returns>
        private TypeClass GuessDataType(string stValue)
        {
            // For lengths up to 8, 16 and 32 bits, the unsigned type is tried first, then the
            // signed one, with a fallback to unsigned. At 8 bits, for example, "-5" becomes SINT
            // only if CheckValues rejects it as USINT and accepts it as SINT. REAL is considered
            // only at exactly 32 bits and when the text contains a dot. Lengths above 32, and any
            // exception, give UDINT.
            try
            {
                if (this._numLength.Value <= 8)
                {
                    if (CANHelper.CheckValues("USINT", stValue))
                    {
                        return TypeClass.USINT;
                    }
                    else if (CANHelper.CheckValues("SINT", stValue))
                    {
                        return TypeClass.SINT;
                    }
                    else
                    {
                        return TypeClass.USINT;
                    }
                }
                if (this._numLength.Value <= 16)
                {
                    if (CANHelper.CheckValues("UINT", stValue))
                    {
                        return TypeClass.UINT;
                    }
                    else if (CANHelper.CheckValues("INT", stValue))
                    {
                        return TypeClass.INT;
                    }
                    else
                    {
                        return TypeClass.UINT;
                    }
                }
                if (this._numLength.Value <= 32)
                {
                    if (CANHelper.CheckValues("UDINT", stValue))
                    {
                        return TypeClass.UDINT;
                    }
                    else if (CANHelper.CheckValues("DINT", stValue))
                    {
                        return TypeClass.DINT;
                    }
                    else if (stValue.Contains(".") && this._numLength.Value == 32 && CANHelper.CheckValues("REAL", stValue))
                    {
                        return TypeClass.REAL;
                    }
                    else
                    {
                        return TypeClass.UDINT;
                    }
                }

            }
            catch
            {

            }

            return TypeClass.UDINT;
        }

        /// <summary>
        /// Only allow digits and minus/plus.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _tbValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Accepts control keys, digits, the hex letters a to f, x for 0x prefixes, the signs,
            // '.', '#' for IEC prefixes and ','; a comma is replaced by a dot so that decimals use
            // '.'. Every other key is swallowed by setting Handled.
            if (char.IsControl(e.KeyChar) ||
                char.IsNumber(e.KeyChar) ||
                Keys.Oemplus.Equals(e.KeyChar) ||
                Keys.OemMinus.Equals(e.KeyChar) ||
                (e.KeyChar == 'a') || (e.KeyChar == 'A') ||
                (e.KeyChar == 'b') || (e.KeyChar == 'B') ||
                (e.KeyChar == 'c') || (e.KeyChar == 'C') ||
                (e.KeyChar == 'd') || (e.KeyChar == 'D') ||
                (e.KeyChar == 'e') || (e.KeyChar == 'E') ||
                (e.KeyChar == 'f') || (e.KeyChar == 'F') ||
                (e.KeyChar == 'x') || (e.KeyChar == 'X') ||
                (e.KeyChar == '-') ||
                (e.KeyChar == '+') ||
                (e.KeyChar == '.') ||
                (e.KeyChar == '#') ||
                (e.KeyChar == ','))
            {
                if (e.KeyChar == ',')
                {
                    e.KeyChar = '.';
                }
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// In List view, when double click, the value is selected, so there is no need to click OK.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _parametersTree_DoubleClick(object sender, EventArgs e)
        {
            // A double-click accepts only when OK is enabled, so group nodes and invalid entries
            // cannot close the dialog this way.
            if (this._btOK.Enabled)
            {
                this.DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void _tbName_TextChanged(object sender, EventArgs e)
        {
            // Name edits revalidate at once, so an empty name is flagged immediately.
            CheckInputs();
        }
        #endregion

    }
}
