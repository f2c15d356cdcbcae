/*
 * Builds the rows of a tree table for editing CIP configuration parameters, taken either from a
 * list of EtherNet/IP connections or from a single configuration assembly. Each constructor stores
 * its source and calls Initialize. Initialize sets up five columns, creates an empty value
 * container and calls Refill. Refill clears the root nodes and rebuilds them from the source that
 * is set, and the connection list wins when it is set. Each UsrPrmNode keeps a back reference to
 * this model and reads its bytes through UsrPrm and its display mode through Symbolic, so
 * replacing either changes what existing rows show.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    class ConfigParameterUsrPrmTreeModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Column indices. They must match the order in which Initialize adds the columns, because
        /// UsrPrmNode and UsrPrmGroupNode switch on them in GetValue, IsEditable and SetValue.
        /// </summary>
        public const int COLIDX_PARAMETER = 0;
        public const int COLIDX_VALUE = 1;
        public const int COLIDX_DATATYPE = 2;
        public const int COLIDX_DEFAULTVALUE = 3;
        public const int COLIDX_HELPSTRING = 4; 
        
        /// <summary>
        /// Holds the value and default byte images, keyed by connection index. Nodes look up
        /// DataImage and DefDataImage with the index passed to their constructor, so the container
        /// needs an entry for every index the rows use.
        /// </summary>
        private IUsrPrmContainer _usrPrm;
        private bool _symbolic;
        private IConnectorEditor _editor;
        private List<EthernetIPConnection> _connections;
        private CIPAssembly _cfgAssem;

        public ConfigParameterUsrPrmTreeModel(IConnectorEditor editor,List<EthernetIPConnection> connections, bool symbolic)
        {
            // With only the connection list set, Refill builds one root per connection that has
            // config bytes, and the assembly field stays null.
            _connections = connections;
            Initialize(editor, symbolic);
        }
        public ConfigParameterUsrPrmTreeModel( IConnectorEditor editor, CIPAssembly CfgAssembly, bool symbolic)
        {
            // Used only when no connection list is set. Refill also requires a nonzero size and a
            // nonempty link path, or the table stays empty.
            _cfgAssem = CfgAssembly;
            Initialize(editor, symbolic);
        }

        /// <summary>
        /// Init. der Columns und des Editors in denen Parameter zu bearbeiten sind
        /// </summary>
        private void Initialize( IConnectorEditor editor, bool symbolic)
        {
            _editor = editor;
            _symbolic = symbolic;

            // Columns are added in the order of the COLIDX constants. Only the value column uses
            // the generic renderer with the silent editor and passes true as the last argument;
            // UsrPrmNode.IsEditable decides per cell.
            UnderlyingModel.AddColumn(PELTELOR.ElreVia.DeviceEditorCIP.Strings.TreetableParameterColumn, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(PELTELOR.ElreVia.DeviceEditorCIP.Strings.TreetableValueColumn, HorizontalAlignment.Left, GenericCellTreeTableViewRenderer.Generic, GenericCellTreeTableViewEditor.Silent, true);
            UnderlyingModel.AddColumn(PELTELOR.ElreVia.DeviceEditorCIP.Strings.TreetableDataTypeColumn, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(PELTELOR.ElreVia.DeviceEditorCIP.Strings.TreetableDefaultValueColumn, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(PELTELOR.ElreVia.DeviceEditorCIP.Strings.TreetableColumnHelpString, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            // Starts with empty images. A value cell can be read only when DataImage holds the
            // node's connection index, so a populated container must be assigned through UsrPrm
            // before the value column is drawn.
            _usrPrm = new UsrPrmContainer(new Dictionary<int, byte[]>(), new Dictionary<int, byte[]>(), _symbolic);

            Refill();
        }

        private void Refill()
        {
            // Existing roots are dropped before the rebuild, so no row appears twice.
            UnderlyingModel.ClearRootNodes();

            if (_connections != null)
            {
                RefillConnectionConfigData();
            }
            else
            {
                if (_cfgAssem != null && _cfgAssem.uiSize > 0 && _cfgAssem.LinkPath.Length>0)
                {   
                    RefillConfigAssembly();
                }
            }
        }

        private void RefillConnectionConfigData()
        {
            // Counter for generated parameter names, shared by both config sections and by all
            // connections. For example, a generic connection with 2 bytes in section 1 and 1 byte
            // in section 2 yields Parameter 1, 2 and 3, and the next connection starts at 4.
            int j = 1; //fuer generische parameter 
            for (int i = 0; i < _connections.Count; i++)
            {
                EthernetIPConnection ethCon = _connections[i];

                // An exception while building one connection skips that connection's root and
                // moves on to the next. Any arrays already reallocated below keep their new size.
                try
                {
                    // Config daten faken wenn erforderlich
                    if ((ethCon.IsGenericConnection || ethCon.uiConfigSize1 > 0 || ethCon.uiConfigSize2 > 0)
                        && _editor is CIPTargetEditorBase)
                    {
                        // For target editors, the value and default arrays are replaced by
                        // zero-filled arrays when missing or not exactly uiConfigSize1 +
                        // uiConfigSize2 long (4 + 2 gives 6 bytes). A wrong-length array loses its
                        // content.
                        if (ethCon.byConfigData == null || ethCon.byConfigData.Length != (ethCon.uiConfigSize1 + ethCon.uiConfigSize2))
                            ethCon.byConfigData = new byte[ethCon.uiConfigSize1 + ethCon.uiConfigSize2];

                        if (ethCon.byDefData == null || ethCon.byDefData.Length != (ethCon.uiConfigSize1 + ethCon.uiConfigSize2))
                            ethCon.byDefData = new byte[ethCon.uiConfigSize1 + ethCon.uiConfigSize2];
                    }

                    // Connections without config bytes get no root node at all.
                    if (ethCon.uiConfigSize1 > 0 || ethCon.uiConfigSize2 > 0)
                    {
                        UsrPrmGroupNode rootNode = new UsrPrmGroupNode(ethCon.stConnectionName);

                        if (ethCon.uiConfigSize1 > 0)
                        {
                            // Stays true only when neither a single parameter nor an assembly
                            // supplied rows for section 1. In that case one BYTE parameter is
                            // generated per config byte.
                            bool bUsrPrmGenPrm1 = true;

                            UsrPrmGroupNode groupNodeGenPrm1 = new UsrPrmGroupNode("Config#1 Data");
                            rootNode.AddChild(groupNodeGenPrm1);

                            //config prm 1 ist ein parameter
                            if (ethCon.config1Parameter != null)
                            {
                                CIPParameter param = ethCon.config1Parameter;
                                UsrPrmNode parmNode = new UsrPrmNode(this, param, i, 0);
                                groupNodeGenPrm1.AddChild(parmNode);
                                bUsrPrmGenPrm1 = false;
                            }

                            //config *prm* 1 ist ein assembley
                            if (ethCon.config1Assembly != null && ethCon.config1Assembly.AssemblyParameters.Count > 0)
                            {
                                // Read-only assembly parameters are left out, so the group can end
                                // up empty even though the flag is cleared.
                                foreach (CIPParameter param in ethCon.config1Assembly.AssemblyParameters)
                                {
                                    if (!param.IsReadonly)
                                    {
                                        UsrPrmNode parmNode = new UsrPrmNode(this, param, i, 0);
                                        groupNodeGenPrm1.AddChild(parmNode);
                                    }
                                }
                                bUsrPrmGenPrm1 = false;
                            }

                            //generierte Parameter erstellen
                            if (ethCon.IsGenericConnection || bUsrPrmGenPrm1)
                            {
                               // Generic connections get the generated bytes even when defined
                               // parameters are present. Offsets are in bits: byte k sits at bit
                               // k*8, so k = 3 gives uiOffset 24, which is read from byte 3.
                               for (int k = 0; k < ethCon.uiConfigSize1; k++)
                                {
                                    CIPParameter param = new CIPParameter();
                                    param.stDatatype = "BYTE";
                                    param.stDefault = "0";
                                    param.uiOffset = (uint)(k*8);
                                    param.uiBitSize = 8;
                                    param.byDataSize = 1;
                                    param.stParameterName = string.Format("Parameter {0}", j++);
                                       
                                    UsrPrmNode parmNode = new UsrPrmNode(this, param, i, 0);
                                    groupNodeGenPrm1.AddChild(parmNode);
                                }
                            }
                        }

                        if (ethCon.uiConfigSize2 > 0)
                        {
                            bool bUsrPrmGenPrm2 = true;                            

                            UsrPrmGroupNode groupNodeGenPrm2 = new UsrPrmGroupNode("Config#2 Data");
                            rootNode.AddChild(groupNodeGenPrm2);

                            //config prm 2 ist ein parameter
                            if (ethCon.config2Parameter != null)
                            {
                                CIPParameter param = ethCon.config2Parameter;
                                // Section 2 bytes follow section 1 in the same image, so its rows
                                // get a bit offset of uiConfigSize1*8. With 4 bytes in section 1,
                                // a parameter at uiOffset 16 is read from byte 4 + 2 = 6.
                                UsrPrmNode parmNode = new UsrPrmNode(this, param, i, ethCon.uiConfigSize1*8);
                                groupNodeGenPrm2.AddChild(parmNode);
                                bUsrPrmGenPrm2 = false;
                            }

                            //config prm 2 ist ein assembley
                            if (ethCon.config2Assembly != null && ethCon.config2Assembly.AssemblyParameters.Count > 0)
                            {
                                foreach (CIPParameter param in ethCon.config2Assembly.AssemblyParameters)
                                {
                                    if (!param.IsReadonly)
                                    {
                                        UsrPrmNode parmNode = new UsrPrmNode(this, param, i, ethCon.uiConfigSize1*8);
                                        groupNodeGenPrm2.AddChild(parmNode);
                                    }
                                }
                                bUsrPrmGenPrm2 = false;
                            }

                            //generierte Parameter erstellen
                            if (ethCon.IsGenericConnection == true || bUsrPrmGenPrm2)
                            {
                                // Generated offsets restart at 0 here because the section start is
                                // carried by the node's bit offset.
                                for (int k = 0; k < ethCon.uiConfigSize2; k++)
                                {
                                    CIPParameter param = new CIPParameter();
                                    param.stDatatype = "BYTE";
                                    param.stDefault = "0";
                                    param.uiOffset = (uint)(k*8);
                                    param.uiBitSize = 8;
                                    param.byDataSize = 1;
                                    param.stParameterName = string.Format("Parameter {0}", j++);

                                    UsrPrmNode parmNode = new UsrPrmNode(this, param, i, ethCon.uiConfigSize1 * 8);
                                    groupNodeGenPrm2.AddChild(parmNode);
                                }
                            }
                        }

                        // The root is added only after both sections were built without an
                        // exception.
                        UnderlyingModel.AddRootNode(rootNode);
                    }                 
                }
                catch
                {
                }
            }
        }

        private void RefillConfigAssembly()
        {
            //config assembly parameter 
            foreach (CIPParameter param in _cfgAssem.AssemblyParameters)
            {
                // Writable parameters become root rows directly, without a group, each with
                // connection index 0 and bit offset 0.
                if (!param.IsReadonly)
                {
                    UsrPrmNode parmNode = new UsrPrmNode(this, param, 0, 0);
                    UnderlyingModel.AddRootNode(parmNode);
                }
            }
        }


        /// <summary>
        /// Nodes go through this property on every GetValue and SetValue, so a replacement takes
        /// effect on their next access.
        /// </summary>
        public IUsrPrmContainer UsrPrm
        {
            get
            {
                return _usrPrm;
            }
            set
            {
                _usrPrm = value;
            }
        }

        /// <summary>
        /// Read by nodes for every value and default cell: true shows enum names, false shows enum
        /// numbers.
        /// </summary>
        public bool Symbolic
        {
            get
            {
                return _symbolic;
            }
            set
            {
                _symbolic = value;
            }
        }

		/// <summary>
        /// <see cref="PELTELOR.ElreVia.Controls.Controls.ITreeTableNode"/>
		/// </summary>
        public void RaiseChanged(ITreeTableNode node)
		{
            if (node == null)
                throw new ArgumentNullException("node");
            // The event carries the node's index under its parent, or under the root sentinel when
            // there is no parent. Both node types here report no parent, so the sentinel is always
            // asked for them.
            int nodeCount = (node.Parent != null)  ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);

            this.RaiseChanged(new TreeTableModelEventArgs(node, nodeCount, node));
		}

        public void Invalidate()
        {
            // With no rows there is nothing to report.
            if (UnderlyingModel.Sentinel.ChildCount == 0)
                return;

            ITreeTableNode child = UnderlyingModel.Sentinel.GetChild(0);
            int nodeCount = (child.Parent != null) ? child.Parent.GetIndex(child) : UnderlyingModel.Sentinel.GetIndex(child);
            // Reports a structure change anchored at the first root, with null as the first
            // argument.
            base.RaiseStructureChanged(new TreeTableModelEventArgs(null, nodeCount, child));
        }
    }
}
