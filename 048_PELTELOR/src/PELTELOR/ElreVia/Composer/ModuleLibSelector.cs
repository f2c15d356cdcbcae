/*
 * User control listing libraries in a two-column tree table, where the user ticks the ones to use.
 * Init builds the model and fills it with one root LibNode per library title and company. Only
 * libraries that depend on AC_ModuleBase and are not rejected by the filter are listed, and only
 * the highest version of each is kept. The model is then attached to the view. SelectedLibs and
 * LibNodes read back from the view's nodes, so they only return rows after Init has run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Composer
{
    public partial class ModuleLibSelector : UserControl
    {
        private DefaultTreeTableModel m_model;

        private IManagedLibraryManager m_libManager;

        /// <summary>
        /// static reference to GUID of managed-library Manager
        /// </summary>
        public static Guid GUID_MANAGEDLIBRARYMANAGER = new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");

        /// <summary>
        /// flag if module-base-libs are loaded
        /// </summary>
        private bool m_bIsAlreadyInit = false;

        /// <summary>
        /// c_tor
        /// </summary>
        public ModuleLibSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds a fresh model on each call. Columns are added before filling so each LibNode has
        /// both columns, and widths are adjusted only once the model is attached to the view.
        /// </summary>
        public void Init(ModuleLibFilter filter)
        {
            m_model = new DefaultTreeTableModel();

            m_model.AddColumn(string.Empty, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
            m_model.AddColumn(Strings.Wizard_LibName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            FillModelWithModuleLibs(filter);

            m_ttv.Model = m_model;

            for (int ii = 0; ii < m_model.ColumnCount; ++ii)
                m_ttv.AdjustColumnWidth(ii, true);
            m_bIsAlreadyInit = true;
        }

        public bool Initialized
        {
            get { return m_bIsAlreadyInit; }
        }

        private IManagedLibraryManager LibManager
        {
            get
            {
                // The manager is created through its GUID on first use and reused afterwards.
                if (m_libManager == null)
                    m_libManager = ObjHelper.CreateInstance<IManagedLibraryManager>(GUID_MANAGEDLIBRARYMANAGER);
                return m_libManager;
            }
        }

        private void FillModelWithModuleLibs(ModuleLibFilter filter)
        {
            IManagedLibrary[] allLibs = LibManager.GetAllLibraries(true);

            IDictionary<string, LibNode> nodes = new Dictionary<string, LibNode>();

            foreach (IManagedLibrary lib in allLibs)
            {
                foreach (string dependency in lib.Dependencies)
                {
                    // The filter excludes a library when it returns true.
                    if (dependency.Contains("AC_ModuleBase") && !filter(lib.Title, lib.Company, lib.Version))
                    {
                        bool createIt = true;
                        LibNode existingNode = null;
                        string nodeKey = string.Format("{0} ({1})", lib.Title, lib.Company);
                        // Same title and company seen before: with 1.0 stored and 2.0 arriving,
                        // the old row is removed and replaced. With 0.9 or an equal version the
                        // stored row stays, which also stops a library with several matching
                        // dependencies from being added twice.
                        if (nodes.TryGetValue(nodeKey, out existingNode))
                        {
                            if (lib.Version > ((LibIdentification)existingNode.GetValue(1)).Version)
                                m_model.RemoveRootNode(existingNode);
                            else
                                createIt = false;
                        }
                        if (createIt)
                        {
                            LibNode ln = new LibNode(lib.Company, lib.Title, lib.Version, m_ttv);
                            m_model.AddRootNode(ln);
                            nodes[nodeKey] = ln;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Generator yields all selected Lib-identifications (title, company, version)
        /// </summary>
        public IEnumerable<LibIdentification> SelectedLibs
        {
            get 
            {
                // Evaluated lazily on each enumeration, reading the current checkbox state of
                // every root row.
                foreach (TreeTableViewNode ndview in m_ttv.Nodes)
                {
                    ITreeTableNode nd = m_ttv.GetModelNode(ndview);
                    if ((bool)nd.GetValue(0))
                        yield return (LibIdentification)nd.GetValue(1);
                }
            }
        }

        public IEnumerable<LibNode> LibNodes
        {
            // Every model node is cast to LibNode, so the model must hold only LibNode rows.
            get { return Fun.Cast<LibNode>(Fun.Map<TreeTableViewNode, ITreeTableNode>(viewNode => m_ttv.GetModelNode(viewNode), (IEnumerable<TreeTableViewNode>)m_ttv.Nodes)); }
        }
    }
}
