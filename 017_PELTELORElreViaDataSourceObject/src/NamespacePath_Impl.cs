/*
 * Builds a tree of symbol-path nodes and turns it into IEC variable declarations and
 * initialisation statements. SymbolPathItem derives each node's variable name from its parent's
 * ChildVariableName and the index the parent assigned. ParentPathItem sorts its children, leaves
 * out ConstantVariablePathItem entries, numbers the rest, and emits initialisation statements
 * depth-first. NamespacePathItem sets its ChildVariableName while declarations are filled, so
 * FillDeclarations has to run on the tree before FillInitCode produces usable names.
 * SignaturePathItem declares the leaf arrays that hold its children, and EnumDeclarationItem only
 * carries an enumeration's initial value.
 */
#region Using directives

using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using IEC = PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DataSourceObject.CodeGeneration;

#endregion Using directives

namespace PELTELOR.ElreVia.DataSourceObject
{
    #region SymbolPathItem

    /// <summary>
    /// SymbolPathItem (Import Data)
    ///	Basisklasse für alle Knoten im Symbolbaum
    ///	abgeleitete Klassen: siehe Codedoc
    /// </summary>
    [StorageVersion("3.3.0.0")]
    [TypeGuid("{5DEB9146-652F-432a-81DA-01AB02720883}")]
    public abstract class SymbolPathItem : DataSourceItemBase
    {
        ///<summary>
        ///Index
        ///</summary>
        ///<exclude/>
        protected int _iIndex = -1;

        ///<exclude/>
        public SymbolPathItem() : base()
        {
            // The parameterless constructor starts both name strings empty rather than null, so a
            // node created for deserialisation or duplication still yields usable names before its
            // fields are filled.
            _stName = string.Empty;
            _stQualifiedName = string.Empty;
        }
        ///<exclude/>
        public SymbolPathItem(string stName, string stQualifiedName, Guid objectGuid) : base(stName, stQualifiedName, objectGuid)
        {
        }

        /// <summary>
        /// Name of the variable that holds the children of this node
        /// </summary>
        public abstract string ChildVariableName { get; set; }

        /// <summary>
        /// Setter Property for Index
        /// </summary>
        /// <value>Der neue Index</value>
        public int Index
        {
            set
            {
                // Index can only be written, and ParentPathItem.SortedContent is what writes it;
                // until that runs the field stays at -1, so a non-root name such as "App[-1]"
                // would come out.
                _iIndex = value;
            }
        }

        /// <summary>
        /// VariableName of this object
        /// </summary>
        public virtual string VariableName
        {
            get
            {
                // A root node's name is built from its own ChildVariableName, e.g. "Dev" gives
                // "Dev__", and it is null while ChildVariableName is null.
                if (Parent == null)
                    return ChildVariableName == null ? null : string.Format("{0}{1}", ChildVariableName, "__");
                // A child names an element of its parent's child array: with parent
                // ChildVariableName "Dev" and index 2 this gives "Dev[2]"; Parent must be a
                // SymbolPathItem or the cast throws.
                return string.Format("{0}[{1}]", ((SymbolPathItem)Parent).ChildVariableName, _iIndex);
            }
        }

        /// <summary>
        /// Expression form of VariableName for the language model, built by VariableNameExprHelp
        /// with no suffix.
        /// </summary>
        internal virtual IEC.IExpression VariableNameExpr(LanguageModelHelper lmHelp)
        {
            return VariableNameExprHelp(string.Empty, lmHelp);
        }


        /// <summary>
        /// VariableName of its interface class in declaration
        /// </summary>
        public virtual string VariableNameInterface
        {
            get
            {
                // Same scheme with "ITF" inserted, e.g. "DevITF__" for a root or "DevITF[2]" for
                // the child at index 2.
                if (Parent == null)
                    return ChildVariableName == null ? null : string.Format("{0}ITF{1}", ChildVariableName, "__");
                return string.Format("{0}ITF[{1}]", ((SymbolPathItem)Parent).ChildVariableName, _iIndex);
            }
        }

        /// <summary>
        /// Expression form of VariableNameInterface, built by the shared helper with the "ITF"
        /// suffix.
        /// </summary>
        internal virtual IEC.IExpression VariableNameInterfaceExpr(LanguageModelHelper lmHelp)
        {
            return VariableNameExprHelp("ITF", lmHelp);
        }

        /// <summary>
        /// Shared builder for both expression names; suffix is either empty or "ITF", so the
        /// results match the string properties.
        /// </summary>
        IEC.IExpression VariableNameExprHelp(string suffix, LanguageModelHelper lmHelp)
        {
            // These checks run only in debug builds; in release a null argument reaches the code
            // unchecked.
            Debug.Assert(suffix != null, "suffix != null");
            Debug.Assert(lmHelp != null, "lmHelp != null");

            if (Parent == null)
            {
                Debug.Assert(ChildVariableName != null, "ChildVariableName != null");
                // A root becomes a plain variable named ChildVariableName + suffix + "__", for
                // example "DevITF__".
                return lmHelp.CreateVarExpr(string.Format(
                    "{0}{1}{2}", ChildVariableName, suffix, "__"));
            }

            var parent = Parent as SymbolPathItem;
            Debug.Assert(parent != null, "parent != null");
            Debug.Assert(parent.ChildVariableName != null, "parent.ChildVariableName != null");
            // A child becomes an array access with its index as a literal, on the parent's array
            // name plus the suffix, e.g. DevITF[2].
            return lmHelp.CreateLiteralArrayAccess(parent.ChildVariableName + suffix, _iIndex);
        }

        /// <summary>
        /// VariableName for all interfaces of the childs of this class in declaration
        /// </summary>
        public virtual string ChildVariableNameInterface
        {
            // Interface array for the children, e.g. "Dev" gives "DevITF"; it pairs with the child
            // names built by VariableNameInterface.
            get { return ChildVariableName + "ITF"; }
        }

        /// <summary>
        /// Returns the nodetype of this node
        /// <para>
        /// Default implementation return the value, a node is structured
        /// </para>
        /// </summary>
        public virtual string NodeType
        {
            get
            {
                // Structured is the default; subclasses may override this together with
                // NodeTypeExpr.
                return "Data_Server.SymbolicVarsBase.Collections.InstancePathBuildingNodeType.StructuredNode";
            }
        }

        /// <summary>
        /// Builds the same dotted node-type path as NodeType, as a component-access expression
        /// instead of text.
        /// </summary>
        internal virtual IEC.IExpression NodeTypeExpr(LanguageModelHelper lmHelp)
        {
            Debug.Assert(lmHelp != null, "lmHelp != null");
            // Components are given one by one so the language model can build the nested access
            // itself.
            return lmHelp.CreateCompoAccess(
                "Data_Server",
                "SymbolicVarsBase", 
                "Collections", "InstancePathBuildingNodeType", "StructuredNode");
        }

        /// <summary>
        /// Returns a sorted list of all childs o children
        /// <para>
        /// Default: no sorted childs on default
        /// </para>
        /// </summary>
        /// <returns>Liste mit Kindelementen</returns>
        public virtual IList SortedContent { get { return _items; } }

        /// <summary>
        /// Adds the declarations for this class or class hierachie from this class into the passed strings
        /// </summary>
        /// <param name="sbBranches">Variablendeklaration für Array of BranchTreeNode</param>
        /// <param name="sbLeafs">Variablendeklaration für Array of LeafTreeNode</param>
        /// <param name="stPrefix">vorbelegter Präfix</param>
        /// <exlude/>
        [Obsolete("Textual language model is no longer up to date. Use FillDeclarations instead")]
        public abstract void AddDeclarations(StringBuilder sbBranches, StringBuilder sbLeafs, string stPrefix);
        /// <summary>
        /// Each node appends the declarations it owns; the prefix keeps nested names apart in
        /// NamespacePathItem.
        /// </summary>
        internal abstract void FillDeclarations(List<CodeGeneration.Variable> result, string prefix);

        /// <summary>
        /// Adds the initcode FBs this class or class hierachie from this class into the passed strings
        /// </summary>
        /// <param name="sbInit">Zuweisung von Initwerten</param>
        [Obsolete("Textual language model is no longer up to date. Use FillInitCode instead")]
        public abstract void AddInitcode(StringBuilder sbInit);
        /// <summary>
        /// Each node appends its statements to result in place; ParentPathItem recurses so a whole
        /// subtree lands in one sequence.
        /// </summary>
        internal abstract void FillInitCode(IEC.ISequenceStatement2 result, CodeGeneration.LanguageModelHelper lmHelp);
    }

    #endregion SymbolPathItem

    #region ParentPathItem

    /// <summary>
    /// ParentPathItem
    ///	Basisklasse für alle Container im Symbolbaum
    ///	abgeleitete Klassen: siehe Codedoc
    ///	nur intern verwendet
    /// </summary>
    [StorageVersion("3.3.0.0")]
    [TypeGuid("{5104D6FF-E1B5-4aae-A41B-76F4BC7484BF}")]
    public abstract class ParentPathItem : SymbolPathItem
    {
        /// <exclude/>
        public ParentPathItem() : base()
        {
        }

        /// <exclude/>
        public ParentPathItem(string stName, string stQualifiedName, Guid objectGuid) : base(stName, stQualifiedName, objectGuid)
        {
        }

        /// <exclude/>
        [Obsolete("Textual language model is no longer up to date. Use FillInitCode instead")]
        public override void AddInitcode(StringBuilder sbInit)
        {
            // Text-form counterpart of FillInitCode, with the same order of assignments and the
            // same recursion.
            sbInit.AppendFormat("{0} := {1};\n", VariableNameInterface, VariableName);
            sbInit.AppendFormat("{0}._pstName := ADR('{1}');\n", VariableName, Name);
            sbInit.AppendFormat("{0}._type := {1};\n", VariableName, NodeType);
            IList Items = SortedContent;
            if(Items != null && Items.Count > 0)
            {
                sbInit.AppendFormat("{0}._pChildren := ADR({1});\n", VariableName, ChildVariableNameInterface);
				// Reads SortedContent again, which sorts and renumbers a second time; the count
				// equals Items.Count.
				sbInit.AppendFormat("{0}._iChildCount := {1};\n", VariableName, SortedContent.Count);
				if(Parent != null)
					sbInit.AppendFormat("{0}._Father := {1};\n", VariableName, ((SymbolPathItem)Parent).VariableName);
				else
					sbInit.AppendFormat("{0}._Father := 0;\n", VariableName);
				for(int i = 0; i < Items.Count; i++)
					(Items[i] as SymbolPathItem).AddInitcode(sbInit);
            }
        }

        /// <summary>
        /// Emits the statements for this node first, then for its children, so parents are
        /// initialised before children.
        /// </summary>
        internal override void FillInitCode(IEC.ISequenceStatement2 result, CodeGeneration.LanguageModelHelper lmHelp)
        {
            Debug.Assert(result != null, "result != null");
            Debug.Assert(lmHelp != null, "lmHelp != null");
            // Built once and passed through DUP for each statement instead of reusing the same
            // expression object.
            var variableName = VariableNameExpr(lmHelp);
            // First links the interface variable to the node variable, e.g. DevITF__ := Dev__ for
            // a root.
            result.AddStatement(
                lmHelp.Builder.CreateAssignmentStatement(null, VariableNameInterfaceExpr(lmHelp), variableName));

            // Stores the address of the node's Name literal in its _pstName component.
            result.AddStatement(
                lmHelp.CreateAssignToCompo(
				    lmHelp.DUP(variableName),
					"_pstName",
					lmHelp.CreateAdrExpression(lmHelp.LIT(Name))));

			result.AddStatement(
                lmHelp.CreateAssignToCompo(
                    lmHelp.DUP(variableName),
					"_type",
					NodeTypeExpr(lmHelp)));

            
			IList items = SortedContent;
			// A node with no remaining children stops here, so _pChildren, _iChildCount and
			// _Father are not assigned for it.
			if(items == null || items.Count == 0)
            {
                return;
            }
            // Points _pChildren at the interface array declared under ChildVariableNameInterface,
            // which FillDeclarations created.
            result.AddStatement(
                lmHelp.CreateAssignToCompo(
                    lmHelp.DUP(variableName),
                    "_pChildren",
                    lmHelp.CreateAdrExpression(lmHelp.CreateVarExpr(ChildVariableNameInterface))));
            // The count is taken after constants are removed, so it matches the declared
            // ARRAY[0..Count-1].
            result.AddStatement(
                lmHelp.CreateAssignToCompo(
                    lmHelp.DUP(variableName),
                    "_iChildCount",
                    lmHelp.LIT(items.Count)));

            // das Element, dass das Root-Element enthält bekommt als Vater Null
			if(Parent != null)
            {
				// Uses the parent's own node variable, e.g. Dev__ for a root parent or Dev[1] for
				// a nested one.
				result.AddStatement(
                    lmHelp.CreateAssignToCompo(
                        lmHelp.DUP(variableName),
						"_Father",
                        ((SymbolPathItem)Parent).VariableNameExpr(lmHelp)));
            }
			else
            {
				// Literal 0 marks the father of the root node.
				result.AddStatement(
                    lmHelp.CreateAssignToCompo(
                        lmHelp.DUP(variableName),
						"_Father",
                        lmHelp.LIT(0)));
            }

            // Children in sorted order have already been given their indices by SortedContent; any
            // non-SymbolPathItem entry makes the foreach cast throw.
            foreach (SymbolPathItem item in items)
            {
                item.FillInitCode(result, lmHelp);
            }
        }

        /// <exclude/>
        public override IList SortedContent
        {
            get
            {
				// Sorting changes _items itself, so the stored order of children is changed by
				// every read.
				if(_items != null)
				{
					SymbolPathEntryComparer comparer = new SymbolPathEntryComparer();
					_items.Sort(comparer);
                    IList items = _items;
					// Walks backwards so RemoveAt does not move entries that have not yet been
					// visited.
					for(int i = items.Count - 1; i >= 0; i--)
					{
                        if (items[i] is ConstantVariablePathItem)
                        {
                            // Copies _items before the first removal, so constants stay in the
                            // stored list and only the returned list loses them.
                            if (items == _items)
                            {
                                items = new System.Collections.ArrayList(_items);
                            }
                            // Example: sorted [A, K, B] with K constant gives [A, B]; the loop
                            // below then sets A to 0 and B to 1, and K keeps its old index.
                            items.RemoveAt(i);
                        }
					}
                    // Indices count only the returned entries, so they match array positions in
                    // the generated code.
                    for (int i = 0; i < items.Count; i++)
                    {
                        (items[i] as SymbolPathItem).Index = i;
                    }
                    // With no constants this is _items itself, so a caller that changes it changes
                    // the node's children.
                    return items;
				}

                // A null child list is returned as null; callers treat that like an empty list.
                return _items;
            }
        }
    }

    #endregion ParentPathItem

    #region NamespacePathItem

    /// <summary>
    /// NamespacePathItem (Import Variables) 
    /// </summary>
    [StorageVersion("3.3.0.0")]
    [TypeGuid("{F2958269-D797-4515-872D-B0A46964F90B}")]
    [DebuggerDisplay("NamespacePathItem: {Name}")]
    internal class NamespacePathItem : ParentPathItem
    {
        /// <exclude/>
        protected string _stChildVariableName;

        /// <exclude/>
        public NamespacePathItem() : base()
        {
            // Sets the device icon for deserialised instances; the Icon getter below decides from
            // Parent anyway.
            _icon = DeviceProviderSourceNode.DEVICE_SOURCE_ICON;
        }
        /// <exclude/>
        public NamespacePathItem(string stName, string stQualifiedName, Guid objectGuid) : base(stName, stQualifiedName, objectGuid)
        {
        }

        /// <exclude/>
        public override System.Drawing.Icon Icon
        {
            get
            {
                // The root namespace shows the device icon and any nested namespace the
                // application icon.
                if (Parent != null)
                    return ApplicationProviderSourceNode.APPLICATION_SOURCE_ICON;
                else
                    return DeviceProviderSourceNode.DEVICE_SOURCE_ICON;
            }
        }

        /// <exclude/>
        public override string ChildVariableName
        {
            // Null until AddDeclarations or FillDeclarations assigns it, and those only do so when
            // the node has children.
            get { return _stChildVariableName; }
            set { _stChildVariableName = value; }
        }

        /// <exclude/>
        [Obsolete("Textual language model is no longer up to date. Use FillDeclarations instead")]
        public override void AddDeclarations(StringBuilder sbBranches, StringBuilder sbLeafs, string stPrefix)
        {
            // Text-form counterpart of FillDeclarations, with the same naming, recursion and root
            // handling.
            IList Items = SortedContent;
            if(Items != null && Items.Count > 0)
            {
                ChildVariableName = stPrefix + Name;
                sbBranches.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n", ChildVariableName, Items.Count -1, "Data_Server.SymbolicVarsBase.BranchTreeNode");
                sbBranches.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n", ChildVariableNameInterface, Items.Count - 1, "Data_Server.SymbolicVarsBase.Collections.IBaseTreeNode");

                stPrefix += "_";
                for(int i = 0; i < Items.Count; i++)
                {
                    SymbolPathItem item = Items[i] as SymbolPathItem;
                    if(item != null)
                    {
                        item.AddDeclarations(sbBranches, sbLeafs, stPrefix);
                    }
                }
                if (Parent == null)
                {
                    sbBranches.AppendFormat("\t{0} : {1};\n", VariableName, "Data_Server.SymbolicVarsBase.BranchTreeNode");
                    sbBranches.AppendFormat("\t{0} : {1};\n", VariableNameInterface, "Data_Server.SymbolicVarsBase.Collections.IBaseTreeNode");
                }
            }
        }

        /// <summary>
        /// Must run before FillInitCode, because the ChildVariableName set here is what the names
        /// of this node's children are built from.
        /// </summary>
        internal override void FillDeclarations(List<CodeGeneration.Variable> result, string prefix)
        {
            Debug.Assert(result != null, "result != null");
            Debug.Assert(prefix != null, "prefix != null");
            IList items = SortedContent;
            // An empty namespace declares nothing and leaves ChildVariableName unassigned.
            if (items == null || items.Count == 0)
            {
                return;
            }

            // For prefix "" and Name "Dev" this gives "Dev", the array of child nodes.
            ChildVariableName = prefix + Name;
            // With three children the type is ARRAY[0..2] OF the branch node type, one slot per
            // index from SortedContent.
            result.Add(
                new CodeGeneration.Variable(
                    ChildVariableName,
                    string.Format("ARRAY[0..{0}] OF {1}", items.Count - 1, "Data_Server.SymbolicVarsBase.BranchTreeNode"),
                    VarFlag.Constant));
            result.Add(
                new CodeGeneration.Variable(
                    ChildVariableNameInterface,
                    string.Format("ARRAY[0..{0}] OF {1}", items.Count - 1, "Data_Server.SymbolicVarsBase.Collections.IBaseTreeNode"),
                    VarFlag.Constant));

            // Each level adds one underscore: a child namespace "App" under a root gets "_App",
            // and its children get the prefix "__".
            prefix += "_";
            foreach (object entry in items)
            {
                // Entries that are not SymbolPathItems are skipped here instead of throwing.
                SymbolPathItem item = entry as SymbolPathItem;
                if (item != null)
                {
                    item.FillDeclarations(result, prefix);
                }
            }
            // Only the root declares its own node and interface variables; every other node lives
            // as an element of its parent's arrays.
            if (Parent == null)
            {
                // Declared after the children, so the root's entries come last in result.
                result.Add(new CodeGeneration.Variable(VariableName, "Data_Server.SymbolicVarsBase.BranchTreeNode", VarFlag.Constant));
                result.Add(new CodeGeneration.Variable(VariableNameInterface, "Data_Server.SymbolicVarsBase.Collections.IBaseTreeNode", VarFlag.Constant));
            }
        }

        /// <exclude/>
        public override IDataSourceItem Duplicate()
        {
            // Creates an empty node and copies the shared base state through DuplicateBase.
            NamespacePathItem item = new NamespacePathItem();
            DuplicateBase(item);
            return item;
        }
        /// <exclude/>
        public override string HtmlDocumentation
        {
            get
            {
                // Namespace nodes have no documentation and no type, so both properties return
                // null.
                return null;
            }
        }

        /// <exclude/>
        public override string Type
        {
            get
            {
                return null;
            }
        }
    }

    #endregion NamespacePathItem

    #region SignaturePathItem

    /// <summary>
    /// SignaturePathItem (Import Variables) 
    /// </summary>
    [StorageVersion("3.3.0.0")]
    [TypeGuid("{B91FB4E4-CE35-4b47-B54F-C41AB48A49FB}")]
    [DebuggerDisplay("SignaturePathItem: {Name}")]
    internal class SignaturePathItem : ParentPathItem
    {
        /// <summary>
        /// Prefix for the child array name, e.g. signature "Foo" gives "__Foo".
        /// </summary>
        private static readonly string NAME_PREFIX = "__";

        /// <summary>
        /// Loaded once by the static initialiser and shared as the fallback icon by all instances.
        /// </summary>
        private static readonly System.Drawing.Icon DEFAULT_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(SignatureDataSourceItem), "PELTELOR.ElreVia.DataSourceObject.Resources.VarSmall.ico");

        /// <exclude/>
        [DefaultSerializationAttribute("Type")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplicationAttribute (DuplicationMethod.Content)]
        private string _stType;

        /// <exclude/>
        public SignaturePathItem() : base() { }

        /// <exclude/>
        public SignaturePathItem(ISignature signature, string stName, string stQualifiedName, Guid objectGuid) : base(stName, stQualifiedName, objectGuid)
        {
            // The signature is required because the type string, icon and attributes below are all
            // read from it.
            if (signature == null)
                throw new ArgumentNullException("signature");
            // Keeps the signature's type text, which the Type property returns.
            _stType = Common.GetPOUTypeString(signature);

            // assign icon
            if (objectGuid != Guid.Empty)
            {
                // Looks up an icon only for a real object guid, in the project found from the
                // signature's library path.
                _icon = Common.GetIcon(Utilities.FindProjectHandleFromLibraryPath(signature.LibraryPath), objectGuid);
            }
            if (_icon == null)
            {
                _icon = DEFAULT_ICON;
            }

            //Attribute übertragen
            AttributesTransferrer.CopyAttributes(this, signature);
        }

        /// <summary>
        /// Takes type and icon directly without a signature; a null icon is filled in later by the
        /// Icon getter.
        /// </summary>
        public SignaturePathItem(string stName, string stQualifiedName, Guid objectGuid, string stType, System.Drawing.Icon icon)
            : base(stName, stQualifiedName, objectGuid)
        {
            _stType = stType;
            _icon = icon;
        }

        /// <exclude/>
        public override string ChildVariableName { get { return NAME_PREFIX + Name; } set { } }

        /// <exclude/>
        [Obsolete("Textual language model is no longer up to date. Use FillDeclarations instead")]
        public override void AddDeclarations(StringBuilder sbBranches, StringBuilder sbLeafs, string stPrefix)
        {
            IList Items = SortedContent;
            if (Items != null && Items.Count > 0)
            {
                // Text-form leaf declarations; unlike namespaces there is no recursion and no root
                // node variable.
                sbLeafs.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n", ChildVariableName, Items.Count - 1, "DataItemLeafTreeNode");
                sbLeafs.AppendFormat("\t{0} : ARRAY[0..{1}] OF {2};\n", ChildVariableNameInterface, Items.Count - 1, "Data_Server.SymbolicVarsBase.Collections.IBaseTreeNode");
            }
        }

        /// <summary>
        /// Declares only the leaf and interface arrays for the children; the children themselves
        /// are not visited, since each one is one element of these arrays.
        /// </summary>
        internal override void FillDeclarations(List<CodeGeneration.Variable> result, string prefix)
        {
            IList items = SortedContent;
            if (items == null || items.Count == 0)
            {
                return;
            }
            // ChildVariableName has no prefix, so two signatures with the same Name get the same
            // array name.
            result.Add(
                new CodeGeneration.Variable(
                    ChildVariableName,
                    string.Format("ARRAY[0..{0}] OF {1}", items.Count - 1, "DataItemLeafTreeNode"),
                    VarFlag.Constant));
            result.Add(
                new CodeGeneration.Variable(
                    ChildVariableNameInterface,
                    string.Format("ARRAY[0..{0}] OF {1}", items.Count - 1, "Data_Server.SymbolicVarsBase.Collections.IBaseTreeNode"),
                    VarFlag.Constant));
        }

        /// <exclude/>
        public override IDataSourceItem Duplicate()
        {
            SignaturePathItem item = new SignaturePathItem();
            // The type is copied directly before the shared base state is duplicated.
            item._stType = _stType;
            DuplicateBase(item);
            return item;
        }

        /// <exclude/>
        public override string HtmlDocumentation
        {
            get
            {
                // Documentation is a minimal HTML page that holds only the qualified name.
                StringBuilder sbHtml = new StringBuilder();
                sbHtml.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">");
                sbHtml.Append("<HTML>");
                sbHtml.Append("<BODY FONT=\"Tahoma\">");
                sbHtml.Append(QualifiedName);
                sbHtml.Append("</BODY>");
                sbHtml.Append("</HTML>");
                return sbHtml.ToString();
            }
        }

        /// <exclude />
        public override System.Drawing.Icon Icon
        {
            get
            {
                // Resolves a missing icon lazily from the primary project using the stored guid,
                // and caches the result in _icon.
                if (_icon == null && _guid != Guid.Empty && APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    _icon = Common.GetIcon(APEnvironment.Engine.Projects.PrimaryProject.Handle, _guid);
                }
                // When the lookup gives nothing or cannot run, the shared default icon is cached
                // instead.
                if (_icon == null)
                {
                    _icon = DEFAULT_ICON;
                }
                return _icon;
            }
        }

        /// <exclude/>
        public override string Type
        {
            get
            {
                return _stType;
            }
        }
    }

    #endregion SignaturePathItem

    #region EnumDeclarationItem

    /// <summary>
    /// EnumDeclarationItem
    /// Repräsentiert alle im Symboltree darzustellenden Enumerationen.
    /// EnumDeclarationItem enthält EnumEntryItem Elemente
    /// </summary>
    [StorageVersion("3.3.0.0")]
    [TypeGuid("{CF5CD22E-1133-4219-8BD3-7CE6DB3F7491}")]
    [DebuggerDisplay("EnumDeclarationItem: {Name}")]
    internal class EnumDeclarationItem : DataSourceItemBase
    {
        /// <exclude/>
        [DefaultSerializationAttribute("Initial")]
        [StorageVersion("3.4.1.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplicationAttribute (DuplicationMethod.None)]
        private string _stInitial;

        /// <exclude/>
        public EnumDeclarationItem() : base() { }

        /// <param name="stName">Name der Enumeration</param>
        /// <param name="stInitial">Initial der Enumeration</param>
        public EnumDeclarationItem(string stName, string stInitial)
            : base(stName, stName, Guid.Empty)
        {
            // The initial value is stored as given and may be null; the qualified name is the same
            // as the name, and the guid is empty.
            _stInitial = stInitial;
        }

        /// <exclude/>
        public override IDataSourceItem Duplicate()
        {
            EnumDeclarationItem item = new EnumDeclarationItem();
            // The field is marked DuplicationMethod.None, so the copy is made here by hand.
            item._stInitial = _stInitial;
            DuplicateBase(item);
            return item;
        }

        /// <exclude/>
        public override string HtmlDocumentation
        {
            get
            {
                // Enumerations have no documentation or type; both return an empty string rather
                // than null.
                return string.Empty;
            }
        }

        /// <exclude/>
        public override string Type
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Read-only access to the initial value from the constructor or storage; it may be null.
        /// </summary>
        public string InitialValue
        {
            get { return _stInitial; }
        }
    }

    #endregion EnumDeclarationItem
}
