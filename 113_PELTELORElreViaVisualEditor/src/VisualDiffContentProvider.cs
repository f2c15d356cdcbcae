using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Components;
using static PELTELOR.ElreVia.Core.SystemInstances;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Diff content provider for the visual editor
    /// </summary>
    [CLSCompliant(false)]
    internal class VisualDiffContentProvider : IDiffGenericContentProvider, IDiffGenericContentProviderBlockAccept, ITraceMgrPacketDiffGenericContentProvider
    {
        #region implementation

        internal static readonly Guid GUID_VISUELEMENT_DIFF_SNIPPET_PROVIDER = new Guid("{E3C699C5-8DA2-41D9-9E75-37D3EFB9B755}");
        internal static readonly Guid GUID_PACKET_SNIPPET_PROVIDER = new Guid("{60B857A3-520F-442C-8FDF-572FCD1EC806}");
        internal static readonly Guid GUID_VARIABLES_SNIPPET_PROVIDER = new Guid("{6460ACC1-7A18-43FB-A5EC-F6444B61C664}");

        internal static readonly Guid GUID_PACKET_SNIPPET_PROVIDER_CONTEXT = new Guid("{42E59DF8-936E-44D7-A9CA-675E7303D004}");
        internal static readonly Guid GUID_VARIABLES_SNIPPET_PROVIDER_CONTEXT = new Guid("{B50AC343-8FFC-416D-8042-F9E7FC60D032}");

        internal static readonly String ATTRIBUTE_COLUMN_TEMPLATE = "ColumnTemplate";
        internal static readonly String ATTRIBUTE_COLUMN_TEMPLATE_SELECTION_NODE = "TemplateSelectionNode";

        protected readonly int _nLeftProjectHandle;
        protected readonly int _nRightProjectHandle;

        protected readonly Guid _leftObjectGuid;
        protected readonly Guid _rightObjectGuid;

        protected IDiffGenericViewer _parentViewer;

        private CompoundVisualEditor _edLeft;
        private CompoundVisualEditor _edRight;

        internal VisualDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, CompoundVisualEditor edLeft, CompoundVisualEditor edRight)
        {
            _nLeftProjectHandle = nLeftProjectHandle;
            _leftObjectGuid = leftObjectGuid;
            _nRightProjectHandle = nRightProjectHandle;
            _rightObjectGuid = rightObjectGuid;
            _hotkeysDiff = new Hotkeys.HotkeysDiffContentProvider();
            _hotkeysDiff.Parent = this;
            _hotkeysDiff.Initialize(new VisualObjectHotkeyConfigurationProvider());

            List<String> lstaccessPath = new List<String>();
            lstaccessPath.Add("C8EF9CDB-E204-4382-AAAD-687D97488A83");
            lstaccessPath.Add("7CC6AC06-A9C0-4224-AA73-90DF22A85D18");

            _criticalNodeAttributes.Add("ComplexPropertyChangeListener", lstaccessPath);

            List<String> lstvalue = new List<String>();
            lstvalue.Add("true");
            _criticalNodeAttributes.Add("VisualDiffCriticalChange", lstvalue);

            lstvalue = new List<String>();
            lstvalue.Add(String.Empty);
            _criticalNodeAttributes.Add("TableColumns", lstvalue);

            _inputActionsFromVisuElementDiffSnippetProvider =
                          (IDiffGenericSnippetProvider)ComponentManager.Singleton.CreateInstance(GUID_VISUELEMENT_DIFF_SNIPPET_PROVIDER);
            _inputActionsFromVisuElementDiffSnippetProvider.Parent = this;

            _edLeft = edLeft;
            _edRight = edRight;

            GetTree(_nLeftProjectHandle, _leftObjectGuid, _edLeft, true, true);
            GetTree(_nRightProjectHandle, _rightObjectGuid, _edRight, true, false);

            _modifications = Utilities.CreateDiffModificationsTable();
        }

        internal void AddAdditionalSnippetProvider(IDiffVisualElemSnippetProvider provider)
        {
            _additionalSnippetProviders.Add(provider);
        }

        internal IDiffGenericSnippetProvider InputActionsFromVisuElementDiffSnippetProvider
        {
            get
            {
                if (_inputActionsFromVisuElementDiffSnippetProvider == null)
                {

                    _inputActionsFromVisuElementDiffSnippetProvider =
                      (IDiffGenericSnippetProvider)ComponentManager.Singleton.CreateInstance(GUID_VISUELEMENT_DIFF_SNIPPET_PROVIDER);
                }
                return _inputActionsFromVisuElementDiffSnippetProvider;
            }
        }

        internal Boolean HasCriticalNodeAttribute(ITypeNodeAttributes attributes)
        {


            foreach (String strAttrName in _criticalNodeAttributes.Keys)
            {
                if (attributes.HasAttribute(strAttrName))
                {
                    List<String> lstValues = _criticalNodeAttributes[strAttrName];

                    foreach (String strValue in lstValues)
                    {
                        if (String.Equals(attributes.GetAttributeValue(strAttrName), strValue, StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        internal Boolean HasElementProperty(String stElementProperty)
        {
            return _htUsedElementProperties.ContainsKey(stElementProperty);
        }

        internal Object GetElementProperty(String stElementProperty)
        {
            return _htUsedElementProperties[stElementProperty];
        }

        internal void AddElementProperty(String stElementProperty, Object value)
        {
            if (!_htUsedElementProperties.ContainsKey(stElementProperty))
                _htUsedElementProperties.Add(stElementProperty,value);
        }

        protected Hashtable _htUsedElementProperties = new Hashtable();
        protected Dictionary<String, List<String>> _criticalNodeAttributes = new Dictionary<String, List<String>>();

        internal Boolean InterfaceListNodeCalled
        {
            get { return _bInterfaceListNodeCalled; }
            set { _bInterfaceListNodeCalled = value; }
        }

        internal CompoundVisualEditor EdLeft
        {
            get { return _edLeft; }
        }

        internal CompoundVisualEditor EdRight
        {
            get { return _edRight; }
        }

        #endregion

        #region IDiffGenericContentProvider Members

        /// <summary>
        /// Gets or sets the container for this provider.
        /// </summary>
        /// <value></value>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is null</exception>
        public IDiffGenericViewer ParentViewer
        {
            get { return _parentViewer; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("ContainingViewer");
                }

                _parentViewer = value;
            }
        }

        /// <summary>
        /// Gets the left tree of nodes, which is diplayed in the left dialog window.
        /// </summary>
        /// <returns>The top node of the node tree.</returns>
        /// <remarks><para>Every call returns a new tree. </para>
        /// <para>This implementation looses all changes not commited.</para></remarks>
        public IDiffGenericNode GetLeftTree()
        {
            return GetTree(_nLeftProjectHandle, _leftObjectGuid, _edLeft, false, true);
        }

        /// <summary>
        /// Gets the right tree of nodes, which is diplayed in the right dialog window.
        /// </summary>
        /// <returns>The top node of the node tree.</returns>
        /// <remarks><para>Every call returns a new tree. </para>
        /// <para>This implementation looses all changes not commited.</para></remarks>
        public IDiffGenericNode GetRightTree()
        {
            return GetTree(_nRightProjectHandle, _rightObjectGuid, _edRight, false, false);
        }

        /// <summary>
        /// Load the tree of diffable objects for and editor.
        /// </summary>
        /// <param name="projectHandle">Handle which denote the search key in the
        /// project database</param>
        /// <param name="objectGuid">Guid which denote the search key in the
        /// project database</param>
        /// <param name="editor">Editor containing the data.</param>
        /// <param name="bInit">true - use for initialization. false - use it for add nodes to the tree.</param>
        /// <param name="bLeft">true - use for left side. false - use it for right side.</param>
        /// <returns>Root node of the tree.</returns>
        private IDiffGenericNode GetTree(int projectHandle, Guid objectGuid, CompoundVisualEditor editor, Boolean bInit, Boolean bLeft)
        {
            // vo and it's elements (live objects, not a snapshot)
            IMetaObject moVisu = editor.GetObjectToRead();
            IVisualObject vo = ((VisualEditor)editor.VisualEditor).CurrentVisualObject;

            Debug.Assert(vo != null, "vo != null");

            VisualEditor ve = editor.VisualEditor as VisualEditor;
            ve.AssignToElementsForReading(vo);
            Hashtable htImages = ve.ImageHashtable;

            VisualElemListDiffNode categoryElements = new VisualElemListDiffNode(
                     this,
                     null,
                     Strings.Diff_VisualElementList,
                     SystemInstances.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.ShowVisualElemListSmall.ico"));

            if (bInit == true)
            {
                foreach (IVisualElem elem in vo.VisualElemList)
                {
                    categoryElements.AddChild(
                        VisualDiffUtilities.CreateNodeForElem(this, _modifications, vo, elem, htImages, bInit, bLeft));
                }

                return null;
            }
            else
            {
                IVisualObject4 vo2 = vo as IVisualObject4;

                SentinelDiffNode result = new SentinelDiffNode(this);

                SentinelCategoryDiffNode elemSentinel = new SentinelCategoryDiffNode(
                    this,
                    moVisu.Name,
                    Icons.VisuIconSmall
                );

                // background

                IVisualElemList3 elemList3 = (IVisualElemList3)vo.VisualElemList;
                IBackgroundSettings background = elemList3.Background;
                IBackgroundSettings2 background2 = background as IBackgroundSettings2;
                CategoryDiffNode categoryBackground = new CategoryDiffNode(this, Strings.VisualBackground_Name, Icons.BackgroundIconSmall);
                categoryBackground.AddChild(new SettingDiffNode(this, _modifications, Strings.Diff_UseBackgroundColor, background.UseBackgroundColor,
                                                                (IVisualObject voModify, Object value) => ((IVisualElemList3)voModify.VisualElemList).Background.UseBackgroundColor = (Boolean)value)
                                                                );
                categoryBackground.AddChild(new SettingDiffNode(this, _modifications, Strings.Diff_BackgroundColor, background.BackgroundColor,
                                                                (IVisualObject voModify, Object value) => ((IVisualElemList3)voModify.VisualElemList).Background.BackgroundColor = (Int32)value)
                                                                );

                if (background2 != null)
                {
                    NamedColorBackgroundValueNode selectedBackgroundColor = new NamedColorBackgroundValueNode(this,
                                                                                                              _modifications,
                                                                                                              background2.NamedBackgroundColor);
                    categoryBackground.AddChild(new SettingDiffNode(this,
                                                                    _modifications,
                                                                    Strings.Diff_NamedBackgroundColor,
                                                                    selectedBackgroundColor)
                                               );
                }

                elemSentinel.AddChild(categoryBackground);

                InterfaceListNode categoryInterface =
                    new InterfaceListNode(
                       this,
                       Strings.Diff_Interface,
                       SystemInstances.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.ShowInterfaceEditorSmall.ico"));
                ITextDocument td = vo.Interface;
                String stInterface = td.Text;
                String[] lines = stInterface.Split('\n');
                for (Int32 i = 0; i < lines.Length; i++)
                    categoryInterface.AddChild(new InterfaceValueNode(this, _modifications, lines[i]));

                elemSentinel.AddChild(categoryInterface);

                if (bLeft)
                    _leftInterfaceListNode = categoryInterface;

                foreach (IVisualElem elem in vo.VisualElemList)
                {

                    categoryElements.AddChild(
                        VisualDiffUtilities.CreateNodeForElem(this, _modifications, vo, elem, htImages, bInit, bLeft));

                }

                elemSentinel.AddChild(categoryElements);

                IHotkeysConfiguration hotkeys = vo2 != null ? vo2.Hotkeys : null;

                ListCategoryNodeWrapper categoryHotkeys = new ListCategoryNodeWrapper(
                    this,
                    Strings.Diff_Hotkeys,
                    SystemInstances.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.ShowHotkeysEditorSmall.ico"));

                if (hotkeys != null)
                {
                    IDiffGenericNode subTree = _hotkeysDiff.GetTree(vo2, null);
                    Debug.Assert(subTree != null, "subTree != null");
                    IDiffGenericListNode listNode = subTree as IDiffGenericListNode;
                    Debug.Assert(listNode != null, "listNode != null");
                    categoryHotkeys.SetBaseList(listNode);

                    foreach (IDiffGenericNode node in subTree.ChildNodes)
                    {
                        categoryHotkeys.AddChild(node);
                    }
                }

                elemSentinel.AddChild(categoryHotkeys);

                result.AddChild(elemSentinel);
                return result;
            }
        }

        private Boolean CanInsert(IDiffGenericNode node)
        {
            Debug.Assert(node != null, "node != null");

            IDiffGenericNodePair parent = GetParentNode(node);
            if (parent == null || parent.Left == null)
            {
                return false;
            }

            return (node is VisualElemDiffNode
                    || node is InterfaceValueNode
                    || ((parent != null) && (parent.Right is VisualInputActionListDiffNode))
            );
        }
        private Boolean CanDelete(IDiffGenericNode node)
        {
            Debug.Assert(node != null, "node != null");

            IDiffGenericNodePair parent = GetParentNode(node);
            return (node is VisualElemDiffNode
                    || node is InterfaceValueNode
                    || ((parent != null) && (parent.Left is VisualInputActionListDiffNode))
            );
        }

        #region IDiffGenericContentProvider Members

        public Boolean CanAcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            if (selection.Left == null)
            {
                // insert
                return CanInsert(selection.Right);
            }
            else if (selection.Right == null)
            {
                // delete
                return CanDelete(selection.Left);
            }
            else if ((selection.Left is PropertyValueNode && selection.Right is PropertyValueNode)
                     || (selection.Left is ValueDiffNode && selection.Right is ValueDiffNode)
                     || (selection.Left is DynamicArrayDiffNode && selection.Right is DynamicArrayDiffNode)
                     || (selection.Left is NamedColorBackgroundValueNode && selection.Right is NamedColorBackgroundValueNode)
                     || (selection.Left is SentinelCategoryDiffNode && selection.Right is SentinelCategoryDiffNode))
            {
                // property or array modification only in allowed subtrees

                IDiffGenericNodePair parent = GetParentNode(selection.Left);
                while (parent != null && parent.Left != null && !(parent.Left is CriticalPropertiesDiffNode))
                {
                    parent = GetParentNode(parent.Left);
                }
                if (parent != null && parent.Left is CriticalPropertiesDiffNode)
                {
                    return false;
                }

                if (selection.Left is PropertyValueNode && ((PropertyValueNode)selection.Left).HasAttribute(ATTRIBUTE_COLUMN_TEMPLATE_SELECTION_NODE))
                {
                    return false;
                }

                return true;
            }
            else if (selection.Left is InterfaceValueNode && selection.Right is InterfaceValueNode ||
                     selection.Left is CriticalPropertiesDiffNode && selection.Right is CriticalPropertiesDiffNode)
            {
                //selected node is a change of the interface attribute -> accept allowed.
                return true;
            }
            else
            {
                return false;
            }
        }

        private IDiffGenericNodePair GetParentNode(IDiffGenericNode node)
        {
            if (node == null)
            {
                return null;
            }

            return ParentViewer.GetParentNode(node);
        }

        private void Insert(IDiffGenericNode nodeToInsert)
        {
            Debug.Assert(nodeToInsert != null, "nodeToInsert != null");

            IDiffGenericListMemberNode listMemberNode = nodeToInsert as IDiffGenericListMemberNode;
            Debug.Assert(listMemberNode != null, "listMemberNode != null");

            IDiffGenericNodePair parent = GetParentNode(nodeToInsert);
            Debug.Assert(parent != null && parent.Left != null, "parent != null && parent.Left != null");
            IDiffGenericListNode listNode = parent.Left as IDiffGenericListNode;
            Debug.Assert(listNode != null, "listNode != null");

            _modifications.AcceptInsertionToList(listNode, listMemberNode);
        }

        private void Delete(IDiffGenericNode nodeToDelete)
        {
            Debug.Assert(nodeToDelete != null, "nodeToDelete != null");

            IDiffGenericListMemberNode listMemberNode = nodeToDelete as IDiffGenericListMemberNode;
            Debug.Assert(listMemberNode != null, "listMemberNode != null");

            IDiffGenericNodePair parent = GetParentNode(nodeToDelete);
            Debug.Assert(parent != null && parent.Left != null, "parent != null && parent.Left != null");
            IDiffGenericListNode listNode = parent.Left as IDiffGenericListNode;
            Debug.Assert(listNode != null, "listNode != null");

            _modifications.AcceptDeletionFromList(listNode, listMemberNode);
        }

        public Boolean AcceptSingle(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            if (selection.Left == null)
            {
                Insert(selection.Right);
            }
            else if (selection.Right == null)
            {
                Delete(selection.Left);
            }
            else
            {
                _modifications.AcceptValueModification(selection);
            }
            return true;
        }

        #endregion

        #region IDiffGenericContentProviderBlockAccept Members

        public bool CanAcceptBlock(IDiffGenericNodePair selection)
        {
            if (selection == null)
            {
                throw new ArgumentNullException("selection");
            }

            bool result = false;
            if (selection.Left is PropertyValueNode && 
                selection.Right is PropertyValueNode && 
                ((PropertyValueNode)selection.Left).HasAttribute(ATTRIBUTE_COLUMN_TEMPLATE_SELECTION_NODE))
            {
                result = true;
            }

            return result;
        }

        public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock(IDiffGenericNodePair selection)
        {
            Dictionary<IDiffGenericNodePair, bool> acceptedNodes = new Dictionary<IDiffGenericNodePair, bool>();

            _modifications.AcceptValueModification(selection);
            if (selection.Left is PropertyValueNode
                && selection.Right is PropertyValueNode)
            {
                acceptedNodes.Add(selection, true);

                //select all columntemplate nodes
                IEnumerable<IDiffGenericNodePair> selectedTemplateNodes = ParentViewer.FindNodes(ATTRIBUTE_COLUMN_TEMPLATE);                

                foreach (IDiffGenericNodePair node in selectedTemplateNodes)
                {
                    //get parentnodes of the current node
                    IDiffGenericNodePair parentLeft = GetParentNode(node.Left);
                    IDiffGenericNodePair parentRight = GetParentNode(node.Right);

                    bool validNodeFound = false;
                    bool parentIsColumnTemplateSelectionNode = true;

                    //is the current node the columntemplate column of the selected node parent?
                    //then it is the line above cohesive with the selected node 
                    if (parentLeft != null)
                    {
                        IDiffGenericNodePair tempLeft = GetParentNode(selection.Left);//get parent node of selected node
                        tempLeft = GetParentNode(tempLeft.Left);//get parent node of columntemplate column
                        if (parentLeft.Left == tempLeft.Left)
                        {
                            validNodeFound = true;
                            parentIsColumnTemplateSelectionNode = false;
                        }
                    }

                    if (parentRight != null)
                    {
                        IDiffGenericNodePair tempRight = GetParentNode(selection.Right);//get parent node of selected node
                        tempRight = GetParentNode(tempRight.Right);//get parent node of columntemplate column
                        if (parentRight.Right == tempRight.Right)
                        {
                            validNodeFound = true;
                        }
                    }

                    if (validNodeFound)
                    {
                        acceptedNodes.Add(node, true);

                        //to avoid accepting twice, the element nodes are saved in a dictionary. on accept register element node is checked for containment and true or false is returned.
                        if (parentIsColumnTemplateSelectionNode)
                        {
                            bool acceptRegister;
                            if (_additionalAcceptedNodes.TryGetValue(node.Right, out acceptRegister))
                            {
                                _additionalAcceptedNodes[node.Right] = !acceptRegister;
                            }
                            else
                            {
                                _additionalAcceptedNodes.Add(node.Right, true);
                            }
                        }
                    }
                }
            }

            return acceptedNodes;
        }

        #endregion

        #region IDiffGenericContentProvider

        public Boolean IsDirty()
        {
            Boolean bIsDirty = false;
            foreach (IDiffVisualElemSnippetProvider provider in _additionalSnippetProviders)
            {
                bIsDirty = bIsDirty || provider.IsDirty();
            }
            return bIsDirty
                || _modifications.IsDirty()
                || _hotkeysDiff.IsDirty()
                || _inputActionsFromVisuElementDiffSnippetProvider.IsDirty();

        }

        public void Finish(Boolean commit)
        {
            if (!commit || !IsDirty())
            {
                return; // do not edit source object
            }
            IMetaObject moVisu = null; // do not invoke SetObject() twice...

            try
            {
                _edLeft = new CompoundVisualEditor();
                _edLeft.SetObject(_nLeftProjectHandle, _leftObjectGuid);
                _edLeft.Reload();
                moVisu = _edLeft.GetObjectToModify();

                IVisualObject visualObject = moVisu.Object as IVisualObject;
                Debug.Assert(visualObject != null, "visualObject != null");
                _modifications.AssignModifications(visualObject);

                if (_additionalAcceptedNodes.Count > 0)
                {
                    Boolean executeAssignment;
                    foreach (IDiffGenericNode node in _additionalAcceptedNodes.Keys)
                    {
                        if (_additionalAcceptedNodes.TryGetValue(node, out executeAssignment))
                        {
                            if (executeAssignment == true)
                            {
                                VisualDiffUtilities.AssignModifications(node, visualObject, false);
                            }
                        }
                    }
                }

                _hotkeysDiff.Finish(visualObject, commit);
                _inputActionsFromVisuElementDiffSnippetProvider.Finish(visualObject, commit);

                foreach (IDiffVisualElemSnippetProvider provider in _additionalSnippetProviders)
                {
                    provider.Finish(moVisu.Object, commit);
                }

                if (!InterfaceListNodeCalled && _leftInterfaceListNode != null)
                {
                    _leftInterfaceListNode.InsertAndDeleteFromList(visualObject, null, null);
                }

            }
            finally
            {
                if (moVisu != null)
                {
                    SystemInstances.ObjectMgr.SetObject(moVisu, commit, this);
                }
            }
        }

        #endregion

        public ITraceMgrPacket GetPacket(IObject modifiableObject)
        {
            foreach (IDiffVisualElemSnippetProvider provider in _additionalSnippetProviders)
            {
                if (provider is ITraceMgrPacketDiffGenericContentProvider)
                {
                    return ((ITraceMgrPacketDiffGenericContentProvider)provider).GetPacket(modifiableObject);
                }
            }
            return null;
        }

        #endregion

        #region fields
        protected readonly IDiffGenericModificationsTable _modifications;

        private IHotkeysDiffSnippetProvider _hotkeysDiff;
        #endregion // members

        protected Boolean _bInterfaceListNodeCalled = false;
        protected InterfaceListNode _leftInterfaceListNode;

        protected IDiffGenericSnippetProvider _inputActionsFromVisuElementDiffSnippetProvider;

        //to avoid accepting twice, the element nodes are saved in a dictionary. 
        //on accept register element node is checked for containment and true or false is returned.
        protected Dictionary<IDiffGenericNode, Boolean> _additionalAcceptedNodes = new Dictionary<IDiffGenericNode, Boolean>();

        protected List<IDiffVisualElemSnippetProvider> _additionalSnippetProviders = new List<IDiffVisualElemSnippetProvider>();
    }

    /// <summary>
    /// Class implements IDiffGenericNode, which denotes a node in the tree.
    /// </summary>
    /// <remarks>Abstract base class of all visual node classes</remarks>
    internal abstract class VisualDiffNodeBase : IDiffGenericNode, IDiffGenericNodeWithProvider
    {
        protected IDiffGenericContentProviderBase _provider;

        protected VisualDiffNodeBase(IDiffGenericContentProviderBase provider)
        {
            Debug.Assert(provider != null, "provider != null");
            _provider = provider;
        }


        #region IDiffGenericNode Members

        public IList<IDiffGenericNode> ChildNodes
        {
            get { return _children; }
        }

        public abstract Boolean EqualsFlat(IDiffGenericNode other);

        public abstract String GetString();

        public virtual System.Drawing.Icon Icon
        {
            get
            {
                return null;
            }
        }
        #endregion

        #region internal methods
        protected LList<IDiffGenericNode> _children = new LList<IDiffGenericNode>();


        internal void AddChild(IDiffGenericNode node)
        {
            Debug.Assert(node != null, "node != null");

            _children.Add(node);
        }

        #endregion

        #region IDiffGenericNodeWithProvider Members

        public IDiffGenericContentProviderBase Provider
        {
            get { return _provider; }
        }

        #endregion
    }

    /// <summary>
    /// A node class itself without representation in the tree, which
    /// is the root node of displayed trees.
    /// </summary>
    internal sealed class SentinelDiffNode : VisualDiffNodeBase
    {
        internal SentinelDiffNode(IDiffGenericContentProviderBase provider)
            : base(provider)
        {
        }

        public override Boolean EqualsFlat(IDiffGenericNode other)
        {
            return false;
        }

        public override String GetString()
        {
            throw new InvalidOperationException("SentinelDiffNode must not be used for displaying to the user");
        }
    }

    /// <summary>
    /// The abstract base class for node classes presenting objects with an icon and a name.
    /// </summary>
    /// <remarks>Abstract base class for node presenting simple objects with an icon and a name to the user.</remarks>
    internal abstract class IconStringDiffNode : VisualDiffNodeBase
    {
        protected String _string;
        private readonly System.Drawing.Icon _icon;

        internal IconStringDiffNode(IDiffGenericContentProviderBase provider, String @string, System.Drawing.Icon icon)
            : base(provider)
        {
            Debug.Assert(@string != null, "@string != null");
            _string = @string;
            _icon = icon;
        }

        public override Boolean EqualsFlat(IDiffGenericNode other_)
        {
            if (GetType() != other_.GetType())
            {
                return false;
            }
            IconStringDiffNode other = other_ as IconStringDiffNode;
            return other != null && other._string == _string;
        }

        public override String GetString()
        {
            return _string;
        }

        internal String Name
        {
            get { return _string; }
            set { _string = value; }
        }

        public override System.Drawing.Icon Icon
        {
            get { return _icon; }
        }
    }

    /// <summary>
    /// Class which represents a category (grouping) of elements.
    /// </summary>
    internal class CategoryDiffNode : IconStringDiffNode
    {
        internal CategoryDiffNode(IDiffGenericContentProviderBase provider, String category, System.Drawing.Icon icon)
            : base(provider, category, icon)
        {
        }
    }

    internal class SentinelCategoryDiffNode : CategoryDiffNode, IDiffGenericNodeOpposeDespiteChanges, IDiffGenericNodeWithSimpleValue
    {
        private object _value;

        internal SentinelCategoryDiffNode(IDiffGenericContentProviderBase provider, String category, System.Drawing.Icon icon)
            : base(provider, category, icon)
        {
            _value = category;
        }

        public void AssignValue(IObject modifiableObject, Object value)
        {
            _value = value;
        }

        public Object Value
        {
            get { return _value; }
        }
    }

    /// <summary>
    /// Wrapper class for additional categories which can be inserted or deleted together.
    /// </summary>
    internal class ListCategoryNodeWrapper : CategoryDiffNode, IDiffGenericListNode
    {
        private IDiffGenericListNode _listNode;

        internal ListCategoryNodeWrapper(IDiffGenericContentProviderBase provider, string category, System.Drawing.Icon icon)
            : base(provider, category, icon)
        {
        }

        internal void SetBaseList(IDiffGenericListNode listNode)
        {
            Debug.Assert(listNode != null, "listNode != null");
            _listNode = listNode;
        }

        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            _listNode.InsertAndDeleteFromList(obj, insertions, deletions);
        }
    }
}
