/*
 * Two type-tree node kinds. BasicTypeNode holds one value for a leaf and, when its type's
 * signature is an enumeration, the list of enum members that AssignValue checks string values
 * against. Writes through Value are pushed to the matching visual element member of the owner and
 * then invalidate the node. BeforeSerialize flattens the enum information into parallel string
 * arrays, and AfterDeserialize rebuilds it from them. DynamicArrayNode keeps its children named
 * "[0]", "[1]", … and keeps a separate counter node's value in step with the child count. New
 * children are cloned from a child template or, when there is none, generated from the node's
 * type.
 */
#region Using directives

using System;
using System.Collections.Generic;

using System.Diagnostics;
using System.ComponentModel.Design;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Dialogs;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ImplementationObject;
#endregion

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Leaf node whose value can be a constant, an expression or an enum member name, depending on
    /// the node's type and on whether it accepts expressions.
    /// </summary>
    [TypeGuidAttribute("{F7E1E748-EA0F-4fcb-B563-94837EE17E8D}")]
    [StorageVersion("3.3.0.0")]
    public class BasicTypeNode : TypeNode, IBasicTypeNode3
    {


        /// <summary>
        /// Current value. AssignValue decides what may be stored here. CreateValueContent,
        /// MergeNode, AfterClone and AfterDeserialize write it directly, without pushing it to the
        /// visual element member.
        /// </summary>
        [DefaultSerializationAttribute("BasicTypeNodeValue")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CopyValue)]
        private object m_Value;

        /// <summary>
        /// Set by the constructor or by Clone only. It decides whether the constructor looks up
        /// enum members, and it lets AssignValue pass any value through.
        /// </summary>
        [DefaultSerializationAttribute("BasicTypeNodeAcceptsExpression")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CopyValue)]
        private bool m_bAcceptsExpression;

        [DefaultSerializationAttribute("BasicTypeNodeFastAccess")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CopyValue)]
        private string m_stFastAccessString;
        /// <summary>
        /// Parallel to m_stsEnumValues: entry i belongs to enum member i. A null or shorter array
        /// gives null display text ids for the missing positions in AfterDeserialize.
        /// </summary>
        [DefaultSerializationAttribute("EnumValueDisplayTextIds")]
        [StorageVersion("3.4.3.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.CopyValue)]
        [Obsolete("Access only for (de)serialization")]
        private string[] m_stsEnumValueDisplayTextIds = null;
        /// <summary>
        /// Parallel to m_stsEnumValues in the same way as the display text ids. It holds each
        /// member's VisibleIf value, or null.
        /// </summary>
        [DefaultSerializationAttribute("EnumValueVisibilityAttributeValues")]
        [StorageVersion("3.5.8.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.CopyValue)]
        [Obsolete("Access only for (de)serialization")]
        private string[] m_stsEnumValueVisibilityAttributeValues = null;
        /// <summary>
        /// Library id of the enum information, saved from _enumInfo.LibraryId and passed back to
        /// EnumValueInformation on load.
        /// </summary>
        [DefaultSerializationAttribute("EnumValueLibraryId")]
        [StorageVersion("3.4.3.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.CopyValue)]
        [Obsolete("Access only for (de)serialization")]
        private string m_stEnumValueLibraryId = null;
        /// <summary>
        /// Type guid string of the enum's dynamic visibility checker, copied to and from _enumInfo
        /// around serialization.
        /// </summary>
        [DefaultSerializationAttribute("DynamicEnumMemberVisibilityCheckerTypeGuid")]
        [StorageVersion("3.5.8.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.CopyValue)]
        [Obsolete("Access only for (de)serialization")]
        private string m_stDynamicEnumMemberVisibilityCheckerTypeGuid = null;
        /// <summary>
        /// Member names of the enum. An empty array means the node has no enum information, and
        /// AfterDeserialize then builds no _enumInfo.
        /// </summary>
        [DefaultSerializationAttribute("BasicTypeNodeEnumValues")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CopyValue)]
        [Obsolete("Access only for (de)serialization")]
        private string[] m_stsEnumValues = new string[] { };

        /// <summary>
        /// Runtime form of the enum member list. It is null for non-enum nodes and for nodes whose
        /// constructor skipped the lookup. It is not serialized itself but goes through the string
        /// fields above.
        /// </summary>
        private EnumValueInformation _enumInfo = null;
        private BasicTypeNodeFlags _flags = BasicTypeNodeFlags.None;

        [DefaultSerializationAttribute("Flags")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CopyValue)]
        private long SerializeFlags
        {
            // The getter casts the flags to int and widens them to long. The setter narrows back
            // through int.
            get { return (int)_flags; }
            set { _flags = (BasicTypeNodeFlags)(int)value; }
        }

        #region Constructors 

        /// <summary>
        /// Used by Clone, which fills every field itself. No enum lookup runs here, so _enumInfo
        /// stays null until it is copied or deserialized.
        /// </summary>
        public BasicTypeNode()
        {
        }
        public BasicTypeNode(TypeNode parent,
                              string stName,
                              ITypeNodeType type,
                              bool bAccExpression,
                              TypeNodeIDManager ids,
                              LocalizationInfo localizationInfo)
            : base(parent, type, stName, ids, localizationInfo)
        {
            m_bAcceptsExpression = bAccExpression;

            
            // Enum members are loaded only for nodes that take no expressions, or when
            // HasAttributeRecursive reports both ProvideInsertButton and DynamicArray for the
            // parent.
            if (m_bAcceptsExpression==false ||
                ( HasAttributeRecursive(parent, "ProvideInsertButton") &&
                  HasAttributeRecursive(parent, "DynamicArray")))
            {
                CheckForEnumValue();
            }
        }
        #endregion

        #region internal methods

        /// <summary>
        /// an internal method an will be called when the value is set. 
        /// This method assigns the value to the corresponding visualElemMember 
        /// and invalidates the OPC item.
        /// internally used implementation
        /// 
        /// </summary>
        /// <param name="value"></param>
        private void SetValue(object value, bool bAssignToMemberIfPossible)
        {
            
            // The field is written before the push, because AssignToElemMemberAndInvalidate reads
            // m_Value rather than the argument.
            m_Value = value;
            if (bAssignToMemberIfPossible)
                 AssignToElemMemberAndInvalidate();
        }
        /// <summary>
        /// Looks up the visual element member by this node's _lId in the owner and copies m_Value
        /// into it if the member is found. Invalidate runs even when there is no owner or no
        /// member.
        /// </summary>
        private void AssignToElemMemberAndInvalidate()
        {
            if(_owner != null)
            {
                IVisualElemMember visElem = _owner.GetVisualElemMember(_lId, null, false, null);
                if (visElem != null)
                    visElem.Value = m_Value;
            }
            Invalidate();               	
        }

        /// <summary>
        /// Applies the same type rules as the Value setter but skips both the member push and
        /// Invalidate.
        /// </summary>
        internal void SetValueWithoutMemberAssign(object value)
        {
            AssignValue(value, false);            
        }
        /// <summary>
        /// Branches are tried in order: enum member name, same runtime type as the current value,
        /// expression node, directly assignable type class, integer type. The first match wins.
        /// Anything else throws ArgumentException.
        /// </summary>
        private void AssignValue(object value, bool bAssignToMemberIfPossible)
        {
            //For Enums, if a Enum member was set we transform it to an expression (bzw. string)
            // On a node that takes expressions any string is an expression and goes to the branches
            // below. On any other node a string that names no member is not assigned.
            if (_enumInfo != null && !m_bAcceptsExpression && value != null && value.GetType() == typeof(string))
            {
                string s = (string)value;
                // Linear scan with case-sensitive string equality. For members "Red" and "Green",
                // "Green" is stored and "green" is not.
                foreach (IEnumValue o in _enumInfo.EnumValues)
                {
                    if (o.ValueName == s)
                    {
                        //Value is a constant expression of an enum member of this enum type (the targeted enum type provides this member)
                        SetValue(s, bAssignToMemberIfPossible);
                        return;
                    }
                }
            }

            //Direct assign for same types (does value a existent enum member? no check needed)    
            //(E.g. color assign to color)
            else if (m_Value != null && value != null && m_Value.GetType() == value.GetType())
            {
                // This needs a non-null current value. On a fresh node whose m_Value is still
                // null, the value falls through to the later branches.
                SetValue(value, bAssignToMemberIfPossible);
            }

            //Direct assign for Expressions (BTN accepts constant expression, so it will be assigned through)
            else if (m_bAcceptsExpression)
            {
                SetValue(value, bAssignToMemberIfPossible);
            }

            else if (IECTypeConverter.IsDirectAssignToValueAllowed(Type.Class))
            {
                // IECTypeConverter decides from the type class whether the value may be stored as
                // given.
                SetValue(value, bAssignToMemberIfPossible);
            }
            //Some type conversions of int types and cutom color types:
            else if (IECTypeConverter.IsIntType(Type.Class))
            {
                //Is the value that will be assigned really a int, nether if it is a color?
                if (value.GetType().IsPrimitive == false)
                {
                    // A named style color is kept as an object even on an integer-typed node,
                    // instead of being converted to a number.
                    INamedStyleColor namedColor = value as INamedStyleColor;
                    if (namedColor != null)
                    {
                        SetValue(value, bAssignToMemberIfPossible);
                        return;
                    }
                }

                // This path does not call SetValue. The value goes through a TypeSafeInteger bound
                // to this node, and only the member push and invalidation are done here.
                TypeSafeInteger tsi = new TypeSafeInteger(this);
                tsi.Assign(value);
                if (bAssignToMemberIfPossible)
                    AssignToElemMemberAndInvalidate();
            }
            else
                throw new ArgumentException("An unknown Type can't be set for a BasicTypeNode.Value");
        }
        #endregion 

        #region IBasicTypeNode implementation
        /// <summary>
        /// Reading returns the stored object unchanged. Writing goes through AssignValue with the
        /// member push enabled.
        /// </summary>
        public object Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                AssignValue(value, true);
            }

        }
        public bool AcceptsExpression
        {
            get
            {
                return m_bAcceptsExpression;
            }
        }
        /// <summary>
        /// Builds a new array of member names on each call, in _enumInfo order. It returns an empty
        /// array for non-enum nodes.
        /// </summary>
        public string[] EnumValues
        {
            get 
            {
                if (_enumInfo == null)
                    return new string[0];
                else
                {
                    string[] arr = new string[_enumInfo.EnumValues.Length];
                    for (int i = 0; i < _enumInfo.EnumValues.Length; i++)
                        arr[i] = _enumInfo.EnumValues[i].ValueName;
                    return arr;
                }
            }
        }
        public string FastAccessString
        {
            get
            {
                return m_stFastAccessString;
            }
            set
            {
                m_stFastAccessString = value;
            }
        }
        #endregion 


        #region generic implementation
        /// <summary>
        /// Builds a parentless node without an ID manager, copying name, type, expression flag, ids
        /// and a deep copy of the attributes. The value, flags, fast access string and children are
        /// not copied. The constructor runs its enum lookup again for the copy.
        /// </summary>
        public override ITypeNode FlatCopy
        {
            get {
                BasicTypeNode cpy = new BasicTypeNode(null, m_stName, m_TypeNodeType, m_bAcceptsExpression, null, this.LocalizationInfo);
                cpy._sId = _sId;
                cpy._sIdUnique = _sIdUnique;
                cpy.m_Attributes = m_Attributes.DeepCopy;
                return cpy;
            }
            
        }
        #endregion 

        #region ITraversable implementation
        public override void Accept(ITypeNodeVisitor vis)
        {
            vis.visit(this);
        }
        #endregion

        #region Common interface IEnumerable implementation

        /// <summary>
        /// Stores the default object for the node's IEC type class, bypassing AssignValue, so no
        /// member push or invalidation happens.
        /// </summary>
        public void CreateValueContent()
        {
            m_Value = IECTypeConverter.GetObjectFromIECType(Type.Class);
        }

        protected override void MergeNode(TypeNode tnOld)
        {
            Debug.Assert(tnOld is BasicTypeNode);
            // Only the old node's value is taken over, written directly into the field.
            m_Value = (tnOld as BasicTypeNode).m_Value;
        }

        /// <summary>
        /// Strips an ADR operator from the three binding names. Example: "ADR(MyVar)" → Replace
        /// gives "(MyVar)" → leading parenthesis removed gives "MyVar)" → trailing one removed
        /// gives "MyVar".
        /// </summary>
        public override void AfterClone()
        {
            base.AfterClone();
            // Cheap prefilter before the name comparison: all three names start with 'p' and are
            // at least 8 characters long ("pVarText" has exactly 8).
            if (m_Value != null && m_stName.Length >= 8 && m_stName[0] == 'p')
            {
                if (m_stName == "pVariable" || m_stName == "pVarText" || m_stName == "pVarTooltip")
                {
                    // Only string values whose trimmed text begins with ADR are rewritten. Other
                    // values stay as they are.
                    if (m_Value is string && ((string)m_Value).Trim().StartsWith("ADR"))
                    {
                        //Remove blind ADR operator for bmp selection binding and text binding
                        string stValue = (string)m_Value;
                        stValue = stValue.Replace("ADR", "");
                        if (stValue.Trim().StartsWith("("))
                            stValue = stValue.Trim().Remove(0, 1);
                        if (stValue.Trim().EndsWith(")"))
                            stValue = stValue.Trim().Remove(stValue.Trim().Length - 1, 1);
                        m_Value = stValue;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same ADR stripping as AfterClone to loaded values, then rebuilds _enumInfo
        /// from the parallel arrays.
        /// </summary>
        public override void AfterDeserialize()
        {
            base.AfterDeserialize();

            if (m_Value != null && m_stName.Length >= 8 && m_stName[0] == 'p')
            {
                if (m_stName == "pVariable" || m_stName == "pVarText" || m_stName == "pVarTooltip")
                {
                    if (m_Value is string && ((string)m_Value).Trim().StartsWith("ADR"))
                    {
                        //Remove blind ADR operator for bmp selection binding and text binding
                        string stValue = (string)m_Value;
                        stValue = stValue.Replace("ADR", "");
                        if (stValue.Trim().StartsWith("("))
                            stValue = stValue.Trim().Remove(0, 1);
                        if (stValue.Trim().EndsWith(")"))
                            stValue = stValue.Trim().Remove(stValue.Trim().Length - 1, 1);
                        m_Value = stValue;
                    }
                }
            }

            // With no stored member names, _enumInfo is left as it was rather than set to an empty
            // list.
            if (m_stsEnumValues != null && m_stsEnumValues.Length > 0)
            {
                List<EnumValue> lst = new List<EnumValue>();
                for (int iValue = 0; iValue < m_stsEnumValues.Length; iValue++)
                {
                    // Index-guarded lookup, so a null or shorter display text array gives null for
                    // the positions that are missing.
                    string sDisplayTextId = (m_stsEnumValueDisplayTextIds != null && m_stsEnumValueDisplayTextIds.Length > iValue) ? m_stsEnumValueDisplayTextIds[iValue] : null;
                    string sVisibilityAttributeValue = null;
                    if (m_stsEnumValueVisibilityAttributeValues != null && m_stsEnumValueVisibilityAttributeValues.Length > iValue)
                    {
                        sVisibilityAttributeValue = m_stsEnumValueVisibilityAttributeValues[iValue];
                    }
                    lst.Add(new EnumValue(m_stsEnumValues[iValue], sDisplayTextId, sVisibilityAttributeValue));
                }
                // Library id and checker guid come from the scalar fields, so they must have been
                // read before this step.
                _enumInfo = new EnumValueInformation(lst, m_stEnumValueLibraryId, 
                    this.m_stDynamicEnumMemberVisibilityCheckerTypeGuid);
            }
        }
        /// <summary>
        /// Flattens _enumInfo into the parallel arrays in member order, so that index i in each
        /// array describes the same member.
        /// </summary>
        public override void BeforeSerialize()
        {
            base.BeforeSerialize();

            if (_enumInfo != null)
            {
                List<string> lstValue = new List<string>(_enumInfo.EnumValues.Length);
                List<string> lstDisplayTextId = new List<string>(_enumInfo.EnumValues.Length);
                List<string> lstVisibility = new List<string>(_enumInfo.EnumValues.Length);
                foreach (IEnumValue e in _enumInfo.EnumValues)
                {
                    lstValue.Add(e.ValueName);
                    lstDisplayTextId.Add(e.DisplayTextId);
                    // Members that do not implement IEnumValue2 carry no visibility value, and
                    // null keeps the arrays aligned.
                    IEnumValue2 enumValue2 = e as IEnumValue2;
                    if (enumValue2 == null)
                    {
                        lstVisibility.Add(null);
                    }
                    else
                    {
                        lstVisibility.Add(enumValue2.VisibilityAttributeValue);
                    }
                }
                m_stsEnumValues = lstValue.ToArray();
                m_stsEnumValueDisplayTextIds = lstDisplayTextId.ToArray();
                m_stEnumValueLibraryId = _enumInfo.LibraryId;
                m_stDynamicEnumMemberVisibilityCheckerTypeGuid = _enumInfo.DynamicEnumMemberVisibilityCheckerTypeGuid;
                m_stsEnumValueVisibilityAttributeValues = lstVisibility.ToArray();
            }
            else
            {
                // Without enum information, the name array is emptied, which tells
                // AfterDeserialize to build no _enumInfo on load.
                m_stsEnumValues = new string[] { };
                m_stsEnumValueDisplayTextIds = null;
                m_stEnumValueLibraryId = null;
                m_stDynamicEnumMemberVisibilityCheckerTypeGuid = null;
            }
        }

        /// <summary>
        /// Special clone method of ICloneable interface, which I have to
        /// implement since I derive from a BB-Base class
        /// </summary>
        /// <returns>a clone of basic type node typed as object</returns>
        public override object Clone()
        {
            // Built with the parameterless constructor, so no enum lookup runs. The enum
            // information is cloned from this node instead.
            BasicTypeNode cpy = new BasicTypeNode();
            CloneIntoTypeNode(cpy);

            // BasicTypeNode
            if (m_Value != null)
                cpy.m_Value = CloneHelper.CloneBasicTypeNodeValue(m_Value);
            else cpy.m_Value = null;

            cpy.m_bAcceptsExpression = m_bAcceptsExpression;
            cpy.m_stFastAccessString = CloneHelper.CloneString(m_stFastAccessString);

            if (_enumInfo != null)
                cpy._enumInfo = (EnumValueInformation)_enumInfo.Clone();
            cpy._flags = _flags;

            // Runs last, so the ADR stripping sees the value already copied into the clone.
            cpy.AfterClone();
            return cpy;
        }

        #endregion

        #region helper methods

        /// <summary>
        /// Determines if a typenode is an enum type and will initialize
        /// the members if this is the case  
        /// </summary>
        private void CheckForEnumValue()
        {
            //Get signature of basic tpye node
            ISignature sig = PELTELOR.ElreVia.VisualElem.LanguageModelUtilities.FindSignatureGlobally(Type.Name);
            
            
            //Signature is found? signature is enum?
            if (sig != null && sig.GetFlag(PELTELOR.ElreVia.Core.LanguageModel.SignatureFlag.Enumeration))
            {
                //Add new enum entries to private list
                List<EnumValue> lstEnumValues = new List<EnumValue>(sig.All.Length);
                // Read from the signature's attribute, or left null when the signature has no
                // DynamicEnumMemberVisibilityChecker attribute.
                string sDynamicEnumMemberVisibilityCheckerTypeGuid = null;
                if (sig.HasAttribute("DynamicEnumMemberVisibilityChecker"))
                {
                    sDynamicEnumMemberVisibilityCheckerTypeGuid = sig.GetAttributeValue("DynamicEnumMemberVisibilityChecker");
                }
                // A member is kept when it has no Visible attribute or when that attribute is
                // exactly "True". "true" or "False" exclude it. Members keep the order of sig.All.
                foreach (IVariable variable in sig.All)
                {
                    if (variable.HasAttribute("Visible") == false ||
                        variable.GetAttributeValue("Visible") == "True")
                    {
                        string sDisplayTextId = null;
                        string sVisibilityAttributeValue = null;
                        if (variable.HasAttribute("DisplayTextId"))
                            sDisplayTextId = variable.GetAttributeValue("DisplayTextId");
                        if (variable.HasAttribute("VisibleIf"))
                        {
                            sVisibilityAttributeValue = variable.GetAttributeValue("VisibleIf");
                        }
                        lstEnumValues.Add(new EnumValue(variable.Name, sDisplayTextId, sVisibilityAttributeValue));
                    }
                }
                // The signature's library path becomes the LibraryId that BeforeSerialize saves in
                // m_stEnumValueLibraryId.
                _enumInfo = new EnumValueInformation(lstEnumValues, sig.LibraryPath, sDynamicEnumMemberVisibilityCheckerTypeGuid);
            }
        }
        #endregion

        #region IBasicTypeNode3 Members

        /// <summary>
        /// Readable by anyone but settable only inside this assembly.
        /// </summary>
        public BasicTypeNodeFlags Flags
        {
            get
            {
                return _flags;
            }
            internal set { _flags = value; }
        }

        /// <summary>
        /// True when any bit of flag is set. HasFlag(A | B) is true with only A set, and
        /// HasFlag(None) is always false.
        /// </summary>
        public bool HasFlag(BasicTypeNodeFlags flag)
        {
            return (_flags & flag) != 0;
        }

        /// <summary>
        /// Null for nodes without enum members.
        /// </summary>
        public IEnumValueInformation EnumInfo
        {
            get
            {
                return _enumInfo;
            }
        }

        #endregion
    }

    /// <summary>
    /// Array node whose children are named by index and whose length is mirrored in the value of a
    /// separate counter node.
    /// </summary>
    [TypeGuidAttribute("{6C16F79C-DD98-4c29-B3BA-7042E3055542}")]
    [StorageVersion("3.3.0.0")]
    public class DynamicArrayNode : TypeNode, IDynamicArrayNode
    {
        /// <summary>
        /// Basic node whose value tracks the number of children. It is assigned through CounterNode
        /// and must be set before children are added or removed.
        /// </summary>
        [DefaultSerializationAttribute("DynamicArrayNodeCounterNode")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CopyValue)]
        private IBasicTypeNode m_CounterNode;
        [DefaultSerializationAttribute("DynamicArrayNodeFastAccess")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CopyValue)]
        private string m_stFastAccessString;
        /// <summary>
        /// Prototype cloned for each new child. When it is null, AddChild generates the child from
        /// the type instead.
        /// </summary>
        [DefaultSerializationAttribute("ChildTemplate")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CopyValue)]
        private TypeNode _tnChildTemplate;
        #region Constructors 
        public DynamicArrayNode()
        {
        }
        /// <summary>
        /// Builds the child template from this node's own type node type, using the library id of
        /// the localization info when there is one.
        /// </summary>
        public DynamicArrayNode(TypeNode parent,
                                ITypeNodeType type,
                                string stName,
                                TypeNodeIDManager ids,
                                LocalizationInfo localizationInfo)
            : base(parent, type, stName, ids, localizationInfo)
        {
            TypeTreeGenerator visElTypeTreeContent = new TypeTreeGenerator(null);
            _tnChildTemplate = visElTypeTreeContent.CreateTypeNodeByTypeNodeType(this, m_TypeNodeType, localizationInfo != null ? localizationInfo.LibraryId : null);
            _tnChildTemplate._Attributes.AttributeConversionDone = true;
        }
        #endregion

        #region internal methods
        public ITypeNode GetChildTemplate()
        {
            return _tnChildTemplate;
        }

        /// <summary>
        /// Names the added child by its position. With two existing children the new one becomes
        /// "[2]", and the counter goes from 2 to 3.
        /// </summary>
        public override void AddChild(TypeNode child)
        {
            base.AddChild(child);
            child.Name = String.Format("[{0}]", ChildCount - 1);
            TypeSafeInteger tsiValue = new TypeSafeInteger(m_CounterNode);
            int i = tsiValue.AsInt;
            m_CounterNode.Value = tsiValue + 1;
        }


        /// <summary>
        /// Zero or a negative count adds nothing, so OnBeforeMerge never shrinks the array.
        /// </summary>
        public void AddChildren(int iCount)
        {
            for (int i = 0; i < iCount; i++)
                AddChild();
        }

        /// <summary>
        /// Resets the counter to zero to match the now empty child list.
        /// </summary>
        public override void RemoveAllChilds()
        {
            base.RemoveAllChilds();
            m_CounterNode.Value = 0;
        }

        /// <summary>
        /// The new child's index comes from the counter value before the increment, not from
        /// ChildCount. A counter of 3 gives a child "[3]" and leaves the counter at 4.
        /// </summary>
        public void AddChild()
        {
            System.Diagnostics.Debug.Assert(m_CounterNode != null);

            // A null counter value is first replaced with its type's default, so the
            // TypeSafeInteger has a value to read.
            if (m_CounterNode.Value == null)
            {
                m_CounterNode.CreateValueContent();
            }
            TypeSafeInteger tsiValue = new TypeSafeInteger(m_CounterNode);
            int i = tsiValue.AsInt;
            m_CounterNode.Value = tsiValue + 1;

            TypeNode node;
            // With no template, projects are loaded if needed before the child is generated from
            // the type and library id.
            if (_tnChildTemplate == null)
            {
                //A dyn. array container is loaded, load projects if not done yet
                ProjectLoadHelper loadHelper = new ProjectLoadHelper();
                if (loadHelper.HaveToLoadProjects)
                    loadHelper.FinishLoadNeededVisuProjects();


                TypeTreeGenerator visElTypeTreeContent = new TypeTreeGenerator(null);
                node = visElTypeTreeContent.CreateTypeNodeByTypeNodeType(this, m_TypeNodeType, _stLibraryId);
                node._Attributes.AttributeConversionDone = true;
            }
            else
            {
                // The template is cloned and attached to this node, so the template itself is
                // never added as a child.
                node = (TypeNode)((GenericObject)_tnChildTemplate).Clone();
                node.Parent = this;
            }
            // The index name is set before the id refresh and before the node is added.
            node.Name = "[" + i + "]";
            //30.01.03 Bug fixed for tooltip duplicate bug, this never worked if a new element were added
            node.UpdateCRCIdNumber();
            // Calls the base AddChild because this class's AddChild(TypeNode) would rename the
            // child and increment the counter a second time.
            base.AddChild(node);
        }

        /// <summary>
        /// Gets or sets Node which contains value of the counter of a dynamic array
        /// </summary>
        public IBasicTypeNode CounterNode
        {
            get
            {
                return m_CounterNode;
            }
            set
            {
                m_CounterNode = value;
            }
        }
        public ITypeNode ChildTemplate
        {
            get
            {
                return _tnChildTemplate;
            }
            set
            {
                _tnChildTemplate = (TypeNode)value;
            }
        }
        /// <summary>
        /// Decrements the counter, clamps a negative short value to 0, removes the child, then
        /// renames the rest by position. Removing index 1 from [0], [1], [2] leaves [0], [1], and
        /// the counter goes from 3 to 2.
        /// </summary>
        public void RemoveChild(int iNumber)
        {
            TypeSafeInteger tsiValue = new TypeSafeInteger(m_CounterNode);
            m_CounterNode.Value = tsiValue - 1;
            if (m_CounterNode.Value is short && (short)m_CounterNode.Value < 0)
            {
                m_CounterNode.Value = 0;
            }
            base.RemoveChild(iNumber);
            for (int iRem = 0; iRem < ChildCount; iRem++)
            {
                // Each remaining child's id is refreshed after its rename.
                TypeNode node = (TypeNode)m_alChildren[iRem];
                node.Name = String.Format("[{0}]", iRem);
                node.UpdateCRCIdNumber();
            }
            // An empty array always ends with the counter at zero, whatever the counter held
            // before.
            if (ChildCount == 0)
            {
                m_CounterNode.Value = 0;
            }
        }
        #endregion

        #region ITraversable implementation
        public override void Accept(ITypeNodeVisitor vis)
        {
            vis.visit(this);
        }
        #endregion

        #region IDynamicArrayNode implementation
        public string FastAccessString
        {
            get
            {
                return m_stFastAccessString;
            }
            set
            {
                m_stFastAccessString = value;
            }
        }
        #endregion // IDynamicArrayNode implementation

        #region generic implementation
        /// <summary>
        /// Copies ids and attributes into a parentless node that builds its own fresh template.
        /// Children are not copied.
        /// </summary>
        public override ITypeNode FlatCopy
        {
            get {
                DynamicArrayNode cpy = new DynamicArrayNode(null, m_TypeNodeType, m_stName, null, this.LocalizationInfo);
                cpy._sId = _sId;
                cpy._sIdUnique = _sIdUnique;
                cpy.m_Attributes = m_Attributes.DeepCopy;
                
                // The counter node and each of its ancestors are flat-copied into a new parent
                // chain, so the copy's counter is linked to none of the original nodes.
                cpy.m_CounterNode = (IBasicTypeNode)m_CounterNode.FlatCopy;
                ITypeNode copiedParent = cpy.m_CounterNode;
                ITypeNode iterParent = m_CounterNode;

                while ((iterParent = iterParent.Parent) != null)
                {
                    copiedParent.Parent = iterParent.FlatCopy;
                    copiedParent = copiedParent.Parent;
                }

                return cpy;           
            }
        }

        /// <summary>
        /// Only the counter node is merged, and only when both counters are BasicTypeNodes with the
        /// same name.
        /// </summary>
        protected override void MergeNode(TypeNode tnOld)
        {
            Debug.Assert(tnOld is DynamicArrayNode);
            if (m_CounterNode is BasicTypeNode)
            {
                BasicTypeNode counterNode = m_CounterNode as BasicTypeNode;
                DynamicArrayNode tnOldArray = tnOld as DynamicArrayNode;
                if (tnOldArray.CounterNode is BasicTypeNode && tnOldArray.CounterNode.Name == CounterNode.Name)
                {
                    counterNode.Merge(tnOldArray.CounterNode as BasicTypeNode);
                }
            }
        }

        /// <summary>
        /// Grows this array to the old node's child count before merging. An old count of 5 against
        /// a current 2 adds 3 children, and a smaller old count adds none.
        /// </summary>
        protected override void OnBeforeMerge(TypeNode tnOld)
        {
            AddChildren(tnOld.ChildCount - this.ChildCount);
        }

        /// <summary>
        /// Special clone method of ICloneable interface, which I have to
        /// implement since I derive from a BB-Base class
        /// </summary>
        /// <returns>a clone of DynamicArrayNode typed as object</returns>
        public override object Clone()
        {
            // The parameterless constructor builds no template. The template is cloned instead and
            // its parent set to the copy.
            DynamicArrayNode cpy = new DynamicArrayNode();
            CloneIntoTypeNode(cpy);
            cpy.m_CounterNode = CloneHelper.CloneBasicTypeNode(m_CounterNode);
            cpy.m_stFastAccessString = CloneHelper.CloneString(m_stFastAccessString);

            if (_tnChildTemplate != null)
            {
                cpy._tnChildTemplate = (TypeNode)((GenericObject)_tnChildTemplate).Clone();
                cpy._tnChildTemplate.Parent = cpy;
            }

            cpy.AfterClone();
            // The copy is given the same parent as this node after AfterClone has run.
            cpy.Parent = Parent;

            return cpy;
        }
        #endregion

        /// <summary>
        /// After loading, the template's parent is set back to this node.
        /// </summary>
        public override void AfterDeserialize()
        {
            base.AfterDeserialize();
            if (_tnChildTemplate != null)
                _tnChildTemplate.Parent = this;
        }
    }
}
