/*
 * Shows a two-pane dialog: the left pane lists the devices found in a module tree, and the right
 * pane lists the IO and instance-reference properties that modules demand or devices offer, each
 * colored red or green by whether it is satisfied. The constructor walks the module tree through
 * SortIOsAndDevices, which fills three dictionaries keyed by property name or device identity.
 * FillDevModel and FillPropModel then turn those dictionaries into root nodes of the two
 * tree-table models, so the sort must run first. Selection changes and double clicks in the device
 * pane trigger repaints, and the renderers re-evaluate each node against the devices currently
 * listed. NeedsShow performs the validation used on closing. Closing without a Cancel result saves
 * GeneratedDeviceProperties and stores the window bounds and splitter position that OnLoad
 * restores.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Its final DialogResult is settled in OnFormClosing: it is OK only when the dialog was not
    /// closed with Cancel and NeedsShow finds no unsatisfied property, otherwise Cancel.
    /// </summary>
    public class PropertiesDialog : Form
    {
        /// <summary>
        /// Holds the caller's modules as a list, so later changes to the caller's collection are
        /// not seen, though the module objects themselves are shared.
        /// </summary>
        IList<IGenDevModuleObj> m_DevTree;
        /// <summary>
        /// Maps a property name to the demanding IOs; a name offered by a device but demanded by no
        /// IO maps to an empty list.
        /// </summary>
        IDictionary<string, IList<IGenDevIOObj>> m_DicPropIO = new Dictionary<string, IList<IGenDevIOObj>>();
        /// <summary>
        /// Same as the IO map, for instance references whose demand declarations list the property.
        /// </summary>
        IDictionary<string, IList<IGenDevInstRefObj>> m_DicPropInstRef = new Dictionary<string, IList<IGenDevInstRefObj>>();
        /// <summary>
        /// Maps a device identity string to every device with that identity; only the first of each
        /// group becomes a node.
        /// </summary>
        IDictionary<string, IList<IGenDevDeviceObj>> m_DicDev = new Dictionary<string, IList<IGenDevDeviceObj>>();

        DefaultTreeTableModel m_modelProp;
        DefaultTreeTableModel m_modelDev;

        /// <summary>
        /// The device pane is filled before the property pane, because each property node receives
        /// m_ttvDev, and IsPropertyOfferedOnce reads the device nodes from that view.
        /// </summary>
        public PropertiesDialog(IEnumerable<IGenDevModuleObj> devTree)
        {
            InitializeComponent();

            this.FormClosing += OnFormClosing;
            this.Load += OnLoad;

            m_DevTree = new List<IGenDevModuleObj>(devTree);

            m_modelDev = new DefaultTreeTableModel();
            m_modelDev.AddColumn(Strings.DevGen_Dlg_Device, HorizontalAlignment.Left,
                         DevicePropertiesTreeTableViewRenderer.DeviceProperties, TextBoxTreeTableViewEditor.TextBox, false);
            m_ttvDev.Model = m_modelDev;
            m_ttvDev.SelectionChanged += OnDeviceSelectionChanged;
            m_ttvDev.SizeChanged += OnSizeChanged;
            m_ttvDev.DoubleClick += OnDoubleClick;

            m_modelProp = new DefaultTreeTableModel();
            m_modelProp.AddColumn("", HorizontalAlignment.Left,
                         PropertiesCheckBoxTreeTableViewRenderer.PropertiesCheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
            m_modelProp.AddColumn(Strings.DevGen_Dlg_Properties, HorizontalAlignment.Left,
                         PropertiesTreeTableViewRenderer.Properties, TextBoxTreeTableViewEditor.TextBox, false);
            m_ttvProp.Model = m_modelProp;
            m_ttvProp.SizeChanged += OnSizeChanged;

            SortIOsAndDevices(m_DevTree);
            FillDevModel();
            AdjustColumns(m_ttvDev);

            FillPropModel();
            AdjustColumns(m_ttvProp);
        }

        /// <summary>
        /// Returns true at the first IO or instance-reference property name that the devices in the
        /// device pane do not offer, and false when there are no properties at all. Each name
        /// rebuilds the device list, so the cost grows with properties times device nodes.
        /// </summary>
        public bool NeedsShow()
        {
            foreach( string stProp in Fun.Join( m_DicPropIO.Keys, m_DicPropInstRef.Keys ) )
            {
                if ( IsPropertyOfferedOnce( stProp, m_ttvDev ) == false )
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Raising a change for these nodes makes the view redraw them, and
        /// PropertiesTreeTableViewRenderer then recomputes IsPropertyOfferedOnce for the colors;
        /// other node kinds are left alone.
        /// </summary>
        public void OnDeviceSelectionChanged(object sender, System.EventArgs e)
        {
            // update PropertiesView - set IO and InstRef background colors to red/green:
            foreach (TreeTableViewNode node in m_ttvProp.Nodes)
            {
                ITreeTableNode nd = m_ttvProp.GetModelNode(node);
                if (nd is PropPropertyIONode || nd is PropPropertyInstRefNode)
                    this.m_modelProp.RaiseChanged(new TreeTableModelEventArgs(null, -1, nd));
            }
        }

        /// <summary>
        /// Auto-sizes every column but the last, then stretches the last to fill the rest. Example:
        /// a 400-pixel view whose first column auto-sizes to 150 gets a last column of 400 - 150 -
        /// 10 = 240. The device pane has one column, so its only column becomes the view width
        /// minus 10.
        /// </summary>
        public static void AdjustColumns(TreeTableView ttv)
        {
            int nWith = 0;
            for (int nColIndex = 0; nColIndex < ttv.Columns.Count - 1; nColIndex++)
            {
                ttv.AdjustColumnWidth(nColIndex, true);
                nWith += ttv.Columns[nColIndex].Width;
            }
            ttv.Columns[ttv.Columns.Count - 1].Width = ttv.Width - nWith - 10;
        }

        /// <summary>
        /// Adds one root node per device identity, built from the first device object in that
        /// group, so duplicates of the same device appear once.
        /// </summary>
        public void FillDevModel()
        {
            foreach (string stProp in m_DicDev.Keys)
            {
                IList<IGenDevDeviceObj> list = m_DicDev[stProp];
                if (list.Count > 0)
                {
                    m_modelDev.AddRootNode(new PropDeviceNode(list[0].GetDevice(true), this.m_ttvDev));
                }
            }
        }

        /// <summary>
        /// All IO property nodes are added before any instance-reference property node, and each
        /// node receives both views so it can inspect the device pane.
        /// </summary>
        public void FillPropModel()
        {
            foreach (string stProp in m_DicPropIO.Keys)
            {
                m_modelProp.AddRootNode(new PropPropertyIONode(stProp, m_DicPropIO[stProp], this.m_ttvDev, this.m_ttvProp));
            }
            foreach (string stProp in m_DicPropInstRef.Keys)
            {
                m_modelProp.AddRootNode(new PropPropertyInstRefNode(stProp, m_DicPropInstRef[stProp], this.m_ttvDev, this.m_ttvProp));
            }
        }

        /// <summary>
        /// Sorts all devices into a dictionary with the device identity string as key
        /// and IOs and instance references into dictionaries with the property name as key.
        /// </summary>
        public void SortIOsAndDevices(IList<IGenDevModuleObj> devObjs)
        {
            // Clearing first means a repeated call rebuilds the maps instead of appending
            // duplicates to the existing lists.
            m_DicPropIO.Clear();
            m_DicPropInstRef.Clear();
            m_DicDev.Clear();
            
            SortIOsAndDevicesRec(devObjs, m_DicPropIO, m_DicPropInstRef, m_DicDev);
        }

        /// <summary>
        /// Depth first, each module's IOs, instance references and devices are recorded before its
        /// children are visited, and all levels accumulate into the same three dictionaries.
        /// Example: a demand IO declaring properties "A" and "B" is added under both keys. A device
        /// offering an IO-prefixed property that nothing demands still creates an empty entry, so
        /// that property becomes a row and is checked by NeedsShow.
        /// </summary>
        private void SortIOsAndDevicesRec(IList<IGenDevModuleObj> devObjs,
            IDictionary<string, IList<IGenDevIOObj>> dicIO, 
            IDictionary<string, IList<IGenDevInstRefObj>> dicInstRef, 
            IDictionary<string, IList<IGenDevDeviceObj>> dicDev)
        {
            // create properties of new devices systematically in dictionaries
            foreach (IGenDevModuleObj devObj in devObjs)
            {
                // IOs
                foreach (IGenDevIOObj io in devObj.IOs.Values)
                {
                    // Only demand IOs are recorded; any other IO kind contributes nothing.
                    if (io is IGenDevIODemandObj)
                    {
                        foreach (string stProp in (io as IGenDevIODemandObj).DemandDecl.Properties)
                        {
                            IList<IGenDevIOObj> list;
                            if (!dicIO.TryGetValue(stProp, out list))
                            {
                                list = new List<IGenDevIOObj>();
                                dicIO[stProp] = list;
                            }
                            // One IO can be listed under several keys, once per property in its
                            // declaration.
                            dicIO[stProp].Add(io);
                        }
                    }
                }

                // instance references
                foreach (IGenDevInstRefObj instRef in devObj.InstRefs.Values)
                {
                    if (instRef is IGenDevInstRefDemandObj)
                    {
                        foreach (string stProp in (instRef as IGenDevInstRefDemandObj).DemandDecl.Properties)
                        {
                            IList<IGenDevInstRefObj> list;
                            if (!dicInstRef.TryGetValue(stProp, out list))
                            {
                                list = new List<IGenDevInstRefObj>();
                                dicInstRef[stProp] = list;
                            }
                            dicInstRef[stProp].Add(instRef);
                        }
                    }
                }

                // devices
                foreach (IGenDevDeviceObj child in devObj.Devices.Values)
                {
                    // Devices without an identification are skipped entirely, including the
                    // properties they offer.
                    if (child.DeviceIdentification != null)
                    {
                        // Devices whose identity strings are equal share one list.
                        string stDevId = DGH.BuildDevIdString(child.DeviceIdentification);
                        IList<IGenDevDeviceObj> list;
                        if (!dicDev.TryGetValue(stDevId, out list))
                        {
                            list = new List<IGenDevDeviceObj>();
                            dicDev[stDevId] = list;
                        }
                        dicDev[stDevId].Add(child);

                        // properties offered by the devices create an entry in the matching dictionary
                        foreach (string stProp in child.OfferingProperties.AllProperties)
                        {
                            // Offered names are routed by prefix: "IO" to the IO map, "InstRef" to
                            // the instance-reference map, and any other name is ignored. Existing
                            // entries are kept, so lists already filled by demands are not
                            // replaced.
                            if (stProp.StartsWith("IO"))
                            {
                                IList<IGenDevIOObj> listIO;
                                if (!dicIO.TryGetValue(stProp, out listIO))
                                {
                                    listIO = new List<IGenDevIOObj>();
                                    dicIO[stProp] = listIO;
                                }
                            }
                            else if (stProp.StartsWith("InstRef"))
                            {
                                IList<IGenDevInstRefObj> listInstRef;
                                if (!dicInstRef.TryGetValue(stProp, out listInstRef))
                                {
                                    listInstRef = new List<IGenDevInstRefObj>();
                                    dicInstRef[stProp] = listInstRef;
                                }
                            }
                        }
                    }
                }

                // recursion
                SortIOsAndDevicesRec(devObj.Children, dicIO, dicInstRef, dicDev);
            }
        }

        /// <summary>
        /// Acts only on the first selected node, and only when it is a device node.
        /// </summary>
        void OnDoubleClick(object sender, System.EventArgs e)
        {
            if ( m_ttvDev.SelectedNodes.Count > 0 )
            {
                ITreeTableNode tnd = m_ttvDev.GetModelNode( m_ttvDev.SelectedNodes[0] );
                if ( tnd is PropDeviceNode )
                {
                    // Data-element and library-FB children are reset with SetProperty(false, "").
                    // Every child, whatever its kind, gets a change event, so the device renderer
                    // recolors it.
                    foreach( ITreeTableNode2 tnd2 in (tnd as PropDeviceNode).Children )
                    {
                        // clear entry
                        if ( tnd2 is PropDeviceDataElementNode )
                            (tnd2 as PropDeviceDataElementNode).SetProperty( false, "" );
                        else if ( tnd2 is PropDeviceLibFBNode )
                            (tnd2 as PropDeviceLibFBNode).SetProperty( false, "" );

                        m_ttvDev.Model.RaiseChanged( new TreeTableModelEventArgs( tnd2, -1, tnd2 ) );
                    }
                }
            }
        }

        void m_btOK_Click(object sender, System.EventArgs e)
        {
            if (NeedsShow()) // (validating)
            {
                DialogResult = DialogResult.Cancel;
            }
            // Setting DialogResult closes a modal form, so OnFormClosing runs next and repeats the
            // save and the NeedsShow check that decide the final result.
            GeneratedDeviceProperties.SaveAll();
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Collects the identification of every device node that has one and returns true when the
        /// name is contained in GeneratedDeviceProperties.AllPropertiesOfDevIds for those
        /// identifications. Only containment is tested, so any number of offering devices counts.
        /// </summary>
        public static bool IsPropertyOfferedOnce(string stProp, TreeTableView ttvDev)
        {
            IList<IDeviceIdentification> devs = new List<IDeviceIdentification>();
            foreach( TreeTableViewNode node in ttvDev.Nodes )
            {
                ITreeTableNode nd = ttvDev.GetModelNode(node);
                if (nd is PropDeviceNode && (nd as PropDeviceNode).DeviceIdentification != null)
                    devs.Add((nd as PropDeviceNode).DeviceIdentification);
            }
            return GeneratedDeviceProperties.AllPropertiesOfDevIds(devs.ToArray()).Contains(stProp);
        }

        /// <summary>
        /// Any result other than Cancel is treated as OK: it saves and stores the window bounds and
        /// splitter position. Afterwards NeedsShow can still turn the result into Cancel. It does
        /// not set e.Cancel, so the form closes either way and the caller sees the result.
        /// </summary>
        public void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.DialogResult != DialogResult.Cancel)   // OK pressed
            {
                GeneratedDeviceProperties.SaveAll();

                DevGenOptions.LastDevicePropertyBounds = DesktopBounds;
                DevGenOptions.LastDevicePropertySplit = this.m_Container.SplitterDistance;
                DialogResult = DialogResult.OK;
            }

            // only leave the dialog if everything has been settled.
            if (NeedsShow()) // (validating)
                DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// This runs after InitializeComponent has applied the resource layout, so stored values
        /// override the designer defaults; each is applied only when one has been saved.
        /// </summary>
        public void OnLoad(object sender, System.EventArgs e)
        {
            if (DevGenOptions.LastDevicePropertyBounds != null)
                this.DesktopBounds = (Rectangle)DevGenOptions.LastDevicePropertyBounds;
            if (DevGenOptions.LastDevicePropertySplit != null)
                this.m_Container.SplitterDistance = (int)DevGenOptions.LastDevicePropertySplit;
        }

        /// <summary>
        /// Shared by both tree-table views so column widths follow each resize; senders of another
        /// type are ignored.
        /// </summary>
        public void OnSizeChanged(object sender, System.EventArgs e)
        {
            TreeTableView ttv = sender as TreeTableView;
            if (ttv == null)
                return;
            AdjustColumns(ttv);
        }

        /// <summary>
        /// Releases the designer component container when disposing; the controls are released by
        /// the base Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Because m_btOK carries DialogResult.OK and is both AcceptButton and CancelButton, Enter
        /// and Escape both go through m_btOK_Click. Neither view opens an editor on double click,
        /// which leaves the device pane's double click to OnDoubleClick. Only the property pane
        /// edits immediately and forces focus on click.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertiesDialog));
            this.m_btOK = new System.Windows.Forms.Button();
            this.m_Container = new System.Windows.Forms.SplitContainer();
            this.m_ttvDev = new TreeTableView();
            this.m_ttvProp = new TreeTableView();
            ((System.ComponentModel.ISupportInitialize)(this.m_Container)).BeginInit();
            this.m_Container.Panel1.SuspendLayout();
            this.m_Container.Panel2.SuspendLayout();
            this.m_Container.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btOK
            // 
            resources.ApplyResources(this.m_btOK, "m_btOK");
            this.m_btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btOK.Name = "m_btOK";
            this.m_btOK.UseVisualStyleBackColor = true;
            this.m_btOK.Click += new System.EventHandler(this.m_btOK_Click);
            // 
            // m_Container
            // 
            resources.ApplyResources(this.m_Container, "m_Container");
            this.m_Container.Name = "m_Container";
            // 
            // m_Container.Panel1
            // 
            this.m_Container.Panel1.Controls.Add(this.m_ttvDev);
            // 
            // m_Container.Panel2
            // 
            this.m_Container.Panel2.Controls.Add(this.m_ttvProp);
            // 
            // m_ttvDev
            // 
            this.m_ttvDev.BackColor = System.Drawing.SystemColors.Window;
            this.m_ttvDev.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.m_ttvDev, "m_ttvDev");
             this.m_ttvDev.DoNotShrinkColumnsAutomatically = false;
             this.m_ttvDev.ForceFocusOnClick = false;
             this.m_ttvDev.GridLines = false;
             this.m_ttvDev.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
             this.m_ttvDev.HideSelection = true;
             this.m_ttvDev.ImmediateEdit = false;
             this.m_ttvDev.Indent = 20;
             this.m_ttvDev.KeepColumnWidthsAdjusted = false;
             this.m_ttvDev.Model = null;
             this.m_ttvDev.MultiSelect = true;
             this.m_ttvDev.Name = "m_ttvDev";
             this.m_ttvDev.OpenEditOnDblClk = false;
             this.m_ttvDev.ReadOnly = false;
             this.m_ttvDev.Scrollable = true;
             this.m_ttvDev.ShowLines = true;
             this.m_ttvDev.ShowPlusMinus = true;
             this.m_ttvDev.ShowRootLines = true;
            // 
            // m_ttvProp
            // 
            resources.ApplyResources(this.m_ttvProp, "m_ttvProp");
            this.m_ttvProp.BackColor = System.Drawing.SystemColors.Window;
            this.m_ttvProp.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
             this.m_ttvProp.DoNotShrinkColumnsAutomatically = false;
             this.m_ttvProp.ForceFocusOnClick = true;
             this.m_ttvProp.GridLines = false;
             this.m_ttvProp.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
             this.m_ttvProp.HideSelection = true;
             this.m_ttvProp.ImmediateEdit = true;
             this.m_ttvProp.Indent = 20;
             this.m_ttvProp.KeepColumnWidthsAdjusted = false;
             this.m_ttvProp.Model = null;
             this.m_ttvProp.MultiSelect = true;
             this.m_ttvProp.Name = "m_ttvProp";
             this.m_ttvProp.OpenEditOnDblClk = false;
             this.m_ttvProp.ReadOnly = false;
             this.m_ttvProp.Scrollable = true;
             this.m_ttvProp.ShowLines = true;
             this.m_ttvProp.ShowPlusMinus = true;
             this.m_ttvProp.ShowRootLines = true;
            // 
            // PropertiesDialog
            // 
            this.AcceptButton = this.m_btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btOK;
            this.Controls.Add(this.m_Container);
            this.Controls.Add(this.m_btOK);
            this.Name = "PropertiesDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.m_Container.Panel1.ResumeLayout(false);
            this.m_Container.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_Container)).EndInit();
            this.m_Container.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Stays null because the designer code adds no components, so Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button m_btOK;
        private System.Windows.Forms.SplitContainer m_Container;
        private TreeTableView m_ttvDev;
        private TreeTableView m_ttvProp;
    }


    /// <summary>
    /// Renders the device column: library-FB nodes are bold, and device, data-element and
    /// library-FB nodes get red or green backgrounds. Selected nodes use the stronger shade.
    /// </summary>
    public class DevicePropertiesTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// One shared instance is handed to the model column through the DeviceProperties property.
        /// </summary>
        private static DevicePropertiesTreeTableViewRenderer s_DevPropRenderer = new DevicePropertiesTreeTableViewRenderer();

        public DevicePropertiesTreeTableViewRenderer()
            : base(false)
        {
        }

        public static DevicePropertiesTreeTableViewRenderer DeviceProperties
        {
            get
            {
                return s_DevPropRenderer;
            }
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            ITreeTableNode nd = node.View.GetModelNode(node);
            if (nd is PropDeviceLibFBNode)
                return FontStyle.Bold;
            return base.GetFontStyle(node, nColumnIndex);
        }

        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            ITreeTableNode nd = node.View.GetModelNode(node);
            if (nd is PropDeviceNode)
            {
                PropDeviceNode pDev = (PropDeviceNode)nd;
                // A device is green only if every child is a known data element or a known library
                // FB; a child of any other kind counts as unknown and makes the device red.
                if (!Fun.ForAll(pDev.Children, (ITreeTableNode2 child) =>
                    (child is PropDeviceDataElementNode) ? (child as PropDeviceDataElementNode).IsDataElementKnown :
                        (child is PropDeviceLibFBNode) ? (child as PropDeviceLibFBNode).IsLibFBKnown : false))
                {
                    if (node.Selected)
                        return new SolidBrush(Color.Red);
                    else
                        return new SolidBrush(Color.IndianRed);
                }
                else
                {
                    if (node.Selected)
                        return new SolidBrush(Color.Green);
                    else
                        return new SolidBrush(Color.LightGreen);
                }
            }
            else if (nd is PropDeviceDataElementNode)
            {
                PropDeviceDataElementNode pDE = (PropDeviceDataElementNode)nd;
                if (!pDE.IsDataElementKnown)
                {
                    if (node.Selected)
                        return new SolidBrush(Color.Red);
                    else
                        return new SolidBrush(Color.IndianRed);
                }
                else
                {
                    if (node.Selected)
                        return new SolidBrush(Color.Green);
                    else
                        return new SolidBrush(Color.LightGreen);
                }
            }
            else if (nd is PropDeviceLibFBNode)
            {
                PropDeviceLibFBNode fb = (PropDeviceLibFBNode)nd;
                if (!fb.IsLibFBKnown)
                {
                    if (node.Selected)
                        return new SolidBrush(Color.Red);
                    else
                        return new SolidBrush(Color.IndianRed);
                }
                else
                {
                    if (node.Selected)
                        return new SolidBrush(Color.Green);
                    else
                        return new SolidBrush(Color.LightGreen);
                }
            }

            return base.GetBackColorBrush(node, nColumnIndex);
        }
    }

    /// <summary>
    /// Renders the property name column: instance-reference properties are bold, and IO and
    /// instance-reference properties are LightGreen when offered by the listed devices and
    /// IndianRed otherwise.
    /// </summary>
    public class PropertiesTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        private static PropertiesTreeTableViewRenderer s_PropRenderer = new PropertiesTreeTableViewRenderer();

        public PropertiesTreeTableViewRenderer()
            : base(false)
        {
        }

        public static PropertiesTreeTableViewRenderer Properties
        {
            get
            {
                return s_PropRenderer;
            }
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            ITreeTableNode nd = node.View.GetModelNode(node);
            if (nd is PropPropertyInstRefNode)
                return FontStyle.Bold;
            return base.GetFontStyle(node, nColumnIndex);
        }

        /// <summary>
        /// Unlike the device renderer, the color here does not depend on selection. It is
        /// recomputed on each draw from IsPropertyOfferedOnce, which OnDeviceSelectionChanged
        /// triggers by raising changes.
        /// </summary>
        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            ITreeTableNode nd = node.View.GetModelNode(node);
            if (nd is PropPropertyIONode)
            {
                PropPropertyIONode pI = (nd as PropPropertyIONode);
                if (!pI.IsPropertyOfferedOnce)
                    return new SolidBrush(Color.IndianRed);
                else
                    return new SolidBrush(Color.LightGreen);
            }
            else if (nd is PropPropertyInstRefNode)
            {
                PropPropertyInstRefNode pIR = (nd as PropPropertyInstRefNode);
                if (!pIR.IsPropertyOfferedOnce)
                    return new SolidBrush(Color.IndianRed);
                else
                    return new SolidBrush(Color.LightGreen);
            }

            return base.GetBackColorBrush(node, nColumnIndex);
        }
    }

    /// <summary>
    /// Draws the check-box column of the property pane but leaves module IO and module
    /// instance-reference nodes without a check box.
    /// </summary>
    public class PropertiesCheckBoxTreeTableViewRenderer : CheckBoxTreeTableViewRenderer
    {
        private static PropertiesCheckBoxTreeTableViewRenderer s_PropCheckRenderer = new PropertiesCheckBoxTreeTableViewRenderer();

        public PropertiesCheckBoxTreeTableViewRenderer()
        {
        }

        public static PropertiesCheckBoxTreeTableViewRenderer PropertiesCheckBox
        {
            get
            {
                return s_PropCheckRenderer;
            }
        }

        /// <summary>
        /// Returning early paints nothing in this cell for the two module node kinds; every other
        /// node gets the base check box.
        /// </summary>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            ITreeTableNode nd = node.View.GetModelNode(node);
            if (nd is PropPropertyModuleIONode)
                return;
            if (nd is PropPropertyModuleInstRefNode)
                return;
            base.DrawCell(node, nColumnIndex, g);
        }
    }
}
