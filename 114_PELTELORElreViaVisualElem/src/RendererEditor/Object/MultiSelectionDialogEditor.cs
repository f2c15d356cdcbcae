using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Object
{
    /// <summary>
    /// This class is the implementation of the IPropertyViewEditor interface. The editor
    /// provides a generic object selection editor by using the MultiSelectionDialog.
    /// </summary>
    internal sealed class MultiSelectionDialogEditor: IPropertyViewEditor
    {
        /// <summary>
        /// Stored value that means every object of the type is selected, instead of a
        /// comma-separated list of names. BeginEdit and AcceptEdit both compare against it exactly,
        /// so changing it would make values that were already stored read as a single object name.
        /// </summary>
        internal const string ALL_VALUE = "__All";
        /// <summary>
        /// The object type, whose objects will be selected.
        /// </summary>
        private Type _typeForDialog;
        /// <summary>
        /// The icon for the type, whose objects will be selected.
        /// </summary>
        private Icon _icon;
        /// <summary>
        /// The name of the type whose objects will be selected.
        /// </summary>
        private string _stTypeName;
        /// <summary>
        /// The project handle of the project, whose objects will be selected.
        /// </summary>
        private int _iProjectHandle;
        /// <summary>
        /// The parent VisuElem object to find the visualization manager, which contains
        /// the visualization and the possible Applications.
        /// </summary>
        private Guid _owningObjectGuid;
        /// <summary>
        /// The most current GenericVisualElem used to get the type of the selected Application
        /// to compute possible Applications from any library.
        /// </summary>
        private GenericVisualElem _genericVisualElem;
        /// <summary>
        /// The length of the array must be one or two.
        /// Index 0: if not null, the value is used for the title of the MultiSelectionDialog.
        /// Index 1: if value equals "SingleSelection", only one item can be selected in the
        ///          MultiSelectionDialog.
        /// </summary>
        private string[] _stAdditionalParameters;
        /// <summary>
        /// indicates if datasource should be used to select allowed objects
        /// </summary>
        private bool _bOptionalDataSource = false;
        /// <summary>
        /// name of feature that' s required to support in datasource
        /// </summary>
        private string _stRequiredFeatureInDatasource;

        /// <summary>
        /// The contructor.
        /// </summary>
        /// <param name="typeForDialog">The object type, whose objects will be selected.</param>
        /// <param name="icon">The icon for the type, whose objects will be selected.</param>
        /// <param name="stTypeName">The name of the type whose objects will be selected.</param>
        /// <param name="iProjectHandle">The project handle of the project, whose objects will be selected.</param>
        /// <param name="owningObjectGuid">The parent VisuElem object to find the visualization manager, which contains
        ///   the visualization and the possible Applications.</param>
        /// <param name="genericVisualElem">he most current GenericVisualElem used to get the type of the selected Application
        ///   to compute possible Applications from any library.</param>
        /// <param name="stAdditionalParameters">The length of the array must be one or two.
        /// Index 0: if not null, the value is used for the title of the MultiSelectionDialog.
        /// Index 1: if value equals "SingleSelection", only one item can be selected in the
        ///          MultiSelectionDialog.</param>
        internal MultiSelectionDialogEditor(Type typeForDialog, Icon icon, string stTypeName, int iProjectHandle,
            Guid owningObjectGuid, GenericVisualElem genericVisualElem, string[] stAdditionalParameters,
            bool bOptionalDataSource, string stRequiredFeatureInDatasource)
        {
            // The arguments are stored unchecked. A null genericVisualElem only fails later, in
            // BeginEdit, where its DescriptionTree is always read and, with the optional data
            // source, its members are read too.
            _typeForDialog = typeForDialog;
            _icon = icon;
            _stTypeName = stTypeName;
            _iProjectHandle = iProjectHandle;
            _owningObjectGuid = owningObjectGuid;
            _genericVisualElem = genericVisualElem;
            _stAdditionalParameters = stAdditionalParameters;
            _bOptionalDataSource = bOptionalDataSource;
            _stRequiredFeatureInDatasource = stRequiredFeatureInDatasource;
        }

        #region Interface members: IPropertyViewEditor

        /// <summary>
        /// This method creates a multiple selection dialog and initializes it with
        /// the available objects of the type.
        /// </summary>
        /// <param name="nodeDescription">IPropertyViewNodeDescription</param>
        /// <param name="nColumnIndex">int</param>
        /// <param name="cImmediate">char</param>
        /// <param name="bEditComplete">ref bool</param>
        /// <returns>SelectionContainingControl, containing the selected items.</returns>
        /// <implements>IPropertyViewEditor.BeginEdit</implements>
        public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // Picks which EditorType attribute value marks the application node in the description
            // tree. "Application2" is used only when the optional data source is enabled and a
            // non-empty data source name is set.
            string stCompileInfoAttribute = "Application"; // default
            bool bUsesCompileInfo = false;
            string stDataSource = null; 
            string stApplication = null;
            if (_bOptionalDataSource)
            {
                // uses attribute "Application2" if a datasource is set; uses "Application", otherwise
                IVisualElemMember visuElemMember = _genericVisualElem.GetVisualElemMember("m_sDatasource");
                if (visuElemMember != null
                    && visuElemMember.Value != null)
                {
                    stDataSource = visuElemMember.Value as string;
                    bUsesCompileInfo = !string.IsNullOrEmpty(stDataSource);
                }
                if (bUsesCompileInfo)
                {
                    stCompileInfoAttribute = "Application2";
                }
            }

            IMultipleSelectionDialog3 msDialog = APEnvironment.CreateMultipleSelectionDialog();
            string[] selectedObjects = null;
            bool bAllObjectsSelected = false;
            if (nodeDescription.Value != null)
            {
                string stValue = nodeDescription.Value.ToString();
                if (ALL_VALUE.Equals(stValue))
                {
                    bAllObjectsSelected = true;
                }
                else
                {
                    // A stored value such as "A, B" splits into "A" and " B", and the trim turns
                    // these into "A" and "B". This matches the ", " separator that AcceptEdit
                    // writes. An empty value gives a single empty entry.
                    selectedObjects = stValue.Split(new char[] { ',' });
                    for (int i = 0; i < selectedObjects.Length; i++)
                    {
                        selectedObjects[i] = selectedObjects[i].Trim();
                    }
                }
            }
            Icon icon = ((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.VisualEditorSmall.ico");
            List<IMetaObjectStub> owningObjects = null;
            IMetaObjectStub metaObjectStub = null;
            // A resolved application guid narrows the candidates to that one object. Without it,
            // the candidates are every application that owns the visual element.
            ITypeNode applicationTypeNode = GetApplicationTypeNode(_genericVisualElem.DescriptionTree, stCompileInfoAttribute);
            if (applicationTypeNode != null)
            {
                IBasicTypeNode basicAppTypeNode = applicationTypeNode as IBasicTypeNode;
                if (basicAppTypeNode != null)
                {
                    NameGuidObject app = basicAppTypeNode.Value as NameGuidObject;
                    if (app != null)
                    {
                        // An empty guid means the name was not resolved to a project object, so
                        // the fallback through the owning objects is used.
                        if (!Guid.Empty.Equals(app.Guid))
                        {
                            metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectHandle, app.Guid);
                        }
                    }
                    else
                    {
                        // A plain string value is kept only for the data source provider. Without
                        // a data source it is ignored.
                        if (bUsesCompileInfo)
                        {
                            stApplication = basicAppTypeNode.Value as string;
                        }
                    }
                }
            }
            if (metaObjectStub == null)
            {
                owningObjects = ((IObjectManagerUtilities2)APEnvironment.ObjectMgrUtilities).FindOwningObjects(
                    _iProjectHandle, _owningObjectGuid, typeof(IApplicationObject));
            }
            else
            {
                owningObjects = new List<IMetaObjectStub>();
                owningObjects.Add(metaObjectStub);
            }

            ISelectionConfiguration selectionConfiguration = null;
            // Single selection needs both entries in the array. With a one-element array, or any
            // other second entry, the dialog allows multiple selection.
            if(_stAdditionalParameters != null 
                && _stAdditionalParameters.Length == 2
                && "SingleSelection".Equals(_stAdditionalParameters[1]))
            {
                selectionConfiguration = new SingleSelectionConfiguration();
            }
            else
            {
                selectionConfiguration = new MultiSelectionConfiguration();
            }

            // Returning null means no editor control is shown. The dialog was created above but is
            // never shown in this case.
            if (owningObjects == null || owningObjects.Count == 0)
            {
                return null;
            }
            else
            {
                IHasAssociatedOnlineHelpTopic onlineHelpTopics = null;
                // The help topic is attached only when the selected type is a trend recording
                // type. Otherwise null is passed and no help is offered.
                if (typeof(ITrendRecordingObject2).IsAssignableFrom(_typeForDialog))
                {
                    onlineHelpTopics = new TrendRecordingOnlineHelpTopics();
                }
                if (bUsesCompileInfo)
                {
                    DataSourceMultipleSelectionProvider multipleSelectionProvider = new DataSourceMultipleSelectionProvider(
                        stDataSource, stApplication, _stRequiredFeatureInDatasource, _typeForDialog, owningObjects);
                    msDialog.Initialize(multipleSelectionProvider, _icon, icon,
                    _stTypeName, selectedObjects, bAllObjectsSelected, selectionConfiguration, onlineHelpTopics);
                }
                else
                {
                    msDialog.Initialize(owningObjects, _typeForDialog, _icon, icon,
                        _stTypeName, selectedObjects, bAllObjectsSelected, selectionConfiguration, onlineHelpTopics);
                }
                // Set before the modal dialog runs, because the dialog finishes the whole edit.
                // AcceptEdit then reads the outcome from the returned container.
                bEditComplete = true;

                DialogResult result = msDialog.ShowDialog(((IEngine)APEnvironment.Engine).Frame.Form);
                // The selection is copied out of the dialog before Dispose, because AcceptEdit
                // runs after the dialog has been disposed.
                SelectionContainingControl container =
                    new SelectionContainingControl(result, msDialog.GetSelectedItems(), msDialog.AllSelected);
                msDialog.Dispose();

                return container;
            }
        }

        /// <summary>
        /// This method reads the node description and appends the values to the state value.
        /// </summary>
        /// <param name="nodeDescription">IPropertyViewNodeDescription</param>
        /// <param name="control">Control, a SelectionContainingControl, containing the selected items.</param>
        /// <returns>object</returns>
        /// <implements>IPropertyViewEditor.AcceptEdit</implements>
        public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            StringBuilder sb = new StringBuilder();
            if (control is SelectionContainingControl)
            {
                SelectionContainingControl container = (SelectionContainingControl)control;
                if (DialogResult.Cancel == container.DialogResult)
                {
                    // Cancel keeps the previous value unchanged instead of writing an empty
                    // string.
                    return nodeDescription.Value;
                }
                if (container.AllSelected)
                {
                    sb.Append(ALL_VALUE);
                }
                else
                {
                    // Names are joined as "A, B, C". A null or empty selection yields an empty
                    // string. A name that itself contains a comma would split into two entries
                    // when read back in BeginEdit.
                    ICollection<IMultipleSelectionItem> selectedItems = container.SelectedItems;
                    if (selectedItems != null)
                    {
                        foreach (IMultipleSelectionItem item in selectedItems)
                        {
                            if (0 < sb.Length)
                            {
                                sb.Append(", ");
                            }
                            sb.Append(item.Name);
                        }
                    }
                }
            }
            else if (control is TextBox)
            {
                TextBox textBox = (TextBox)control;
                // A TextBox control is accepted as free text without parsing. Any other control
                // type yields an empty string.
                sb.Append(textBox.Text);
            }

            return sb.ToString();
        }

        /// <summary>
        /// The editor can forwarded directly, when the editor is visible.
        /// </summary>
        /// <param name="nodeDescription">IPropertyViewNodeDescription</param>
        /// <param name="nColumnIndex">int</param>
        /// <returns>bool</returns>
        /// <implements>IPropertyViewEditor.OneClickEdit</implements>
        public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            // Opens the dialog on the first click, without first selecting the cell.
            return true;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Searches in the specified type node tree for the node, wherer an Attribute EditorType with
        /// value stApplicationEditorAttribute is contained.
        /// </summary>
        /// <param name="typeNodeTree">ITypeNodeTree</param>
        /// <param name="stApplicationEditorAttribute">string</param>
        /// <returns>ITypeNode</returns>
        private ITypeNode GetApplicationTypeNode(ITypeNodeTree typeNodeTree, string stApplicationEditorAttribute)
        {
            // Depth-first search over the top-level nodes. The first match in tree order wins, and
            // null is returned if nothing matches.
            ITypeNode typeNode = null;
            foreach (ITypeNode node in typeNodeTree.TypeNodes)
            {
                typeNode = GetApplicationTypeNode(node, stApplicationEditorAttribute);
                if (typeNode != null)
                {
                    break;
                }
            }

            return typeNode;
        }

        /// <summary>
        /// Searches in the specified type node and its children for the node, where an Attribute EditorType with
        /// value stApplicationEditorAttribute is contained.
        /// </summary>
        /// <param name="typeNode">ITypeNode</param>
        /// <param name="stApplicationEditorAttribute">string</param>
        /// <returns>ITypeNode</returns>
        private ITypeNode GetApplicationTypeNode(ITypeNode typeNode, string stApplicationEditorAttribute)
        {
            ITypeNode childTypeNode = null;
            // A node matches only if its EditorType attribute equals the requested value exactly.
            // The node itself is checked before its children, so an outer match hides any deeper
            // ones.
            if (typeNode.Attributes.HasAttribute("EditorType") && stApplicationEditorAttribute.Equals(typeNode.Attributes.GetAttributeValue("EditorType")))
            {
                childTypeNode = typeNode;
            }
            if (childTypeNode == null)
            {
                int iChildCount = typeNode.ChildCount;
                int iIndex = 0;
                bool bFound = false;
                while (iIndex < iChildCount && !bFound)
                {
                    ITypeNode currentTypeNode = typeNode.GetChild(iIndex);
                    childTypeNode = GetApplicationTypeNode(currentTypeNode, stApplicationEditorAttribute);
                    if (childTypeNode == null)
                    {
                        ++iIndex;
                    }
                    else
                    {
                        bFound = true;
                    }
                }
            }

            return childTypeNode;
        }
        #endregion

        #region private classes
        private class TrendRecordingOnlineHelpTopics : IHasAssociatedOnlineHelpTopic
        {
            // IHasAssociatedOnlineHelpTopic
            public string GetOnlineHelpKeyword()
            {
                return null;
            }
            public string GetOnlineHelpUrl()
            {
                return "core_Visualization.chm::/_visu_dlg_trend_select_trend_recording.htm";
            }
        }

        /// <summary>
        /// Several items can be chosen, and "all" is offered. Count 0 is returned together with
        /// Multiple cardinality.
        /// </summary>
        private class MultiSelectionConfiguration : ISelectionConfiguration
        {
            public SelectionCardinality SelectionCardinality
            {
                get { return SelectionCardinality.Multiple; }
            }

            public bool AllowEmptySelection
            {
                get { return false; }
            }

            public uint Count
            {
                get { return 0; }
            }

            public bool AllowAll
            {
                get { return true; }
            }
        }

        /// <summary>
        /// Exactly one item must be chosen. Neither an empty selection nor "all" is allowed.
        /// </summary>
        private class SingleSelectionConfiguration : ISelectionConfiguration
        {
            public SelectionCardinality SelectionCardinality
            {
                get { return SelectionCardinality.Single; }
            }

            public bool AllowEmptySelection
            {
                get { return false; }
            }

            public uint Count
            {
                get { return 1; }
            }

            public bool AllowAll
            {
                get { return false; }
            }
        }

        /// <summary>
        /// Hidden control used only to carry the dialog outcome from BeginEdit to AcceptEdit; it is
        /// never displayed.
        /// </summary>
        private class SelectionContainingControl : Control
        {
            private ICollection<IMultipleSelectionItem> _selectedItems;
            private bool _bAllSelected;
            private DialogResult _dialogResult;

            internal SelectionContainingControl(DialogResult dialogResult, ICollection<IMultipleSelectionItem> selectedItems, bool bAllSelected)
            {
                _dialogResult = dialogResult;
                _selectedItems = selectedItems;
                _bAllSelected = bAllSelected;
            }

            internal ICollection<IMultipleSelectionItem> SelectedItems
            {
                get { return _selectedItems; }
            }

            internal bool AllSelected
            {
                get { return _bAllSelected; }
            }

            internal DialogResult DialogResult
            {
                get { return _dialogResult; }
            }
        }
        #endregion
    }
}
