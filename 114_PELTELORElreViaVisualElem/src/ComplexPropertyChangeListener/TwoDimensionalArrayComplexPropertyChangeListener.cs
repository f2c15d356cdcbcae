/*
 * Checks and stores the array variable chosen for a table-style visual element's data property,
 * and later compares or refreshes what was stored against the variable's current declaration.
 * PropertyChanged runs when the property string changes. It compares the new name with the
 * persisted one and evaluates it through DataVariableEvaluator, sometimes asking the user first.
 * It checks the result against a ValidArrayType restriction taken from the parent or grandparent
 * node, then stores a DataVariableInformation under the node's m_DataArrayType member.
 * HasArrayDeclarationChanged and UpdateDataArray walk all TwoDimensionalArray nodes of an element
 * and compare or overwrite that stored information. Any evaluation failure restores the old
 * property value through the ref parameter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem.Table;
using PELTELOR.ElreVia.VisualElem.Table.Exceptions;
using PELTELOR.ElreVia.VisualElem.Table.TableModel;
using PELTELOR.ElreVia.VisualElem.Table.Merge;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem.Table.ComplexPropertyChangeListener;
namespace PELTELOR.ElreVia.VisualElem.ComplexPropertyChangeListener
{
    /// <summary>
    /// Implements both the property-change callback and the data-array updater, so the member
    /// written in PropertyChanged is the same one read back in HasArrayDeclarationChanged and
    /// UpdateDataArray.
    /// </summary>
    [TypeGuid("{C8EF9CDB-E204-4382-AAAD-687D97488A83}")]
    internal sealed class TwoDimensionalArrayComplexPropertyChangeListener : IComplexPropertyChangeListener, ITableElementDataArrayUpdater
    {
        #region constants
        /// <summary>
        /// Name of the child member appended to a type node's complete path, as
        /// "{path}.m_DataArrayType", where the evaluated DataVariableInformation is kept.
        /// </summary>
        internal static readonly string ARRAY_TYPE_MEMBER = "m_DataArrayType";
        /// <summary>
        /// Attribute on the parent or grandparent node whose value lists the allowed kinds as enum
        /// names separated by '|'.
        /// </summary>
        private const string VALID_ARRAY_TYPE_ATTRIBUTE = "ValidArrayType";
        /// <summary>
        /// Bit flags combined with OR; for example "OneDimensional|NumericBaseType" parses to 1 |
        /// 16 = 17.
        /// </summary>
        [Flags]
        private enum EValidArrayType : int
        {
            None = 0,
            OneDimensional = 1,
            TwoDimensional = 2,
            ArrayOfStruct = 4,
            /// <summary>
            /// Not an array shape but an extra rule on top of the shape flags: every column base
            /// type must pass IsNumericType.
            /// </summary>
            NumericBaseType = 16,
            /// <summary>
            /// Means no restriction; IsValidArray skips every check only when the mask equals this
            /// value exactly.
            /// </summary>
            Any = 65535
        }
        #endregion

        #region members
        /// <summary>
        /// Stays null until DetermineAllVisuElementsOfCurrentProfile first runs, so being non-null
        /// also marks that the profile-change handler is already subscribed.
        /// </summary>
        private IVisualizationProfileManager _visualizationProfileManager = null;
        /// <summary>
        /// Installed visual elements, keyed by GetVisuElementHashtableKey(name, type name) so that
        /// lookups in HasArrayDeclarationChanged avoid scanning the whole repository.
        /// </summary>
        private Dictionary<string, IVisualElementIdentification> _htVisuElementsOfCurrentProfile = null;
        #endregion

        #region implementation
        /// <summary>
        /// Lazy one-time setup: fetches the profile manager, subscribes to profile changes and
        /// fills the dictionary; later calls do nothing.
        /// </summary>
        private void DetermineAllVisuElementsOfCurrentProfile()
        {
            if (null == _visualizationProfileManager)
            {
                _visualizationProfileManager = APEnvironment.VisualProfileMgr;
                _visualizationProfileManager.AfterActiveProfileChanged += new VisualizationProfileChangedEventHandler(OnActiveVisuProfileChanged);

                FillVisuElementsHashtable();
            }
        }

        private void FillVisuElementsHashtable()
        {
            // When the repository reports no installed elements, the dictionary is left as it was,
            // and stays null if it was never built.
            if (null != APEnvironment.VisualElementRepository.AllInstalledElements)
            {
                IVisualElementIdentification[] arVisuElements = APEnvironment.VisualElementRepository.AllInstalledElements;

                // Fill our hashtable with the installed visu elements
                if (null == _htVisuElementsOfCurrentProfile)
                {
                    _htVisuElementsOfCurrentProfile = new Dictionary<string, IVisualElementIdentification>();
                }
                else
                {
                    // Reused and emptied rather than replaced, so a profile change drops every
                    // entry from the previous profile before the new set is added.
                    _htVisuElementsOfCurrentProfile.Clear();
                }

                if (null != arVisuElements)
                {
                    foreach (IVisualElementIdentification ve in arVisuElements)
                    {
                        // Each name/type pair must be unique, because Dictionary.Add throws
                        // ArgumentException on a duplicate key.
                        _htVisuElementsOfCurrentProfile.Add(GetVisuElementHashtableKey(ve.Name, ve.TypeName), ve);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the lookup whenever the active visualization profile changes, since the set of
        /// installed elements may differ per profile.
        /// </summary>
        private void OnActiveVisuProfileChanged(object sender, VisualizationProfileChangedEventArgs e)
        {
            FillVisuElementsHashtable();
        }

        /// <summary>
        /// A tab separates the two parts, so name "A" with type "B" gives the key "A\tB".
        /// </summary>
        private string GetVisuElementHashtableKey(string stName, string stTypeName)
        {
            return string.Format("{0}\t{1}", stName, stTypeName);
        }

        /// <summary>
        /// The IComplex element call is defines in a another type node. Determine this 
        /// IComplex element call complete path.
        /// </summary>
        /// <returns>The complete path of the IComplex element call</returns>
        private string GetIComplexElementCallCompletePath(ITypeNode typeNode)
        {
            // Scans the siblings of typeNode, which are the children of its parent, in order and
            // stops at the first one carrying OptionalComplexElementInitProvider. The result stays
            // null if no sibling has it. The parent is used without a null check.
            bool bFound = false;

            // The IComplex element call must be present on the same hierarchy level as the m_DataArrayType-Node
            ITypeNode refParent = typeNode.Parent;
            int iParentNumOfChilds = refParent.ChildCount;

            int i = 0;
            string stResult = null;
            while (i < iParentNumOfChilds && !bFound)
            {
                ITypeNode refCurrNode = refParent.GetChild(i);

                bFound = refCurrNode.Attributes.HasAttribute("OptionalComplexElementInitProvider");
                if (bFound)
                {
                    stResult =  refCurrNode.CompletePath;
                }
                else
                {
                    i++;
                }
            }

            return stResult;
        }

        /// <summary>
        /// Looks at the parent first and at the grandparent only when the parent lacks the
        /// attribute; with neither present, the result stays Any.
        /// </summary>
        private EValidArrayType GetArrayTypeRestriction(ITypeNode typeNode)
        {
            EValidArrayType eResult = EValidArrayType.Any;
            
            // search for a attribute ValidArrayType
            string stValidArrayType = null;
            if (null != typeNode.Parent)
            {
                if (typeNode.Parent.Attributes.HasAttribute(VALID_ARRAY_TYPE_ATTRIBUTE))
                {
                    stValidArrayType = typeNode.Parent.Attributes.GetAttributeValue(VALID_ARRAY_TYPE_ATTRIBUTE);
                }
                else if (null != typeNode.Parent.Parent)
                {
                    if (typeNode.Parent.Parent.Attributes.HasAttribute(VALID_ARRAY_TYPE_ATTRIBUTE))
                    {
                        stValidArrayType = typeNode.Parent.Parent.Attributes.GetAttributeValue(VALID_ARRAY_TYPE_ATTRIBUTE);
                    }
                }
            }

            if (null != stValidArrayType)
            {
                // Each '|' part is parsed separately with Enum.Parse, which matches enum names
                // case-sensitively and throws ArgumentException for an unknown name.
                string[] arstValidArrayTypes = stValidArrayType.Split('|');

                // Starts from None so that only the listed flags are allowed once any restriction
                // attribute is present.
                eResult = EValidArrayType.None;

                foreach(string stValidArrayEnum in arstValidArrayTypes)
                {
                    try
                    {
                        EValidArrayType eValidArrayType = (EValidArrayType)Enum.Parse(typeof(EValidArrayType), stValidArrayEnum);

                        eResult |= eValidArrayType;

                    }
                    catch(ArgumentException)
                    {
                        // parse error
                        string stErrorMsg = string.Format(Strings.InvalidArrayTypeValue_Error, stValidArrayEnum, VALID_ARRAY_TYPE_ATTRIBUTE);
                        APEnvironment.MessageService.Error(stErrorMsg, string.Empty);
                        // Stops at the first bad entry and returns the flags parsed so far; for
                        // example "TwoDimensional|Foo" shows an error and returns TwoDimensional.
                        return eResult;
                    }
                }
            }

            return eResult;
        }

        /// <summary>
        /// Checks the array shape first and the numeric base types second. When either check fails,
        /// it reports all allowed kinds to the user and returns false.
        /// </summary>
        private bool IsValidArray(DataVariableInformation currVarInfo, EValidArrayType validArrayTypes)
        {
            bool bIsValid = true;
            if (EValidArrayType.Any != validArrayTypes)
            {
                if (bIsValid)
                {
                    // Array types not named in the switch keep bIsValid true, so only these three
                    // shapes are tested against the mask.
                    switch (currVarInfo.ArrayType)
                    {
                        case EArrayType.OneDimensional:
                            // For example, with a mask of TwoDimensional (2), a one-dimensional
                            // array gives 1 & 2 = 0 and is rejected.
                            bIsValid = (((int)EValidArrayType.OneDimensional) & ((int)validArrayTypes)) != 0;
                            break;
                        case EArrayType.TwoDimensional:
                            bIsValid = (((int)EValidArrayType.TwoDimensional) & ((int)validArrayTypes)) != 0;
                            break;
                        case EArrayType.ArrayOfStruct:
                            bIsValid = (((int)EValidArrayType.ArrayOfStruct) & ((int)validArrayTypes)) != 0;
                            break;
                    }
                }

                if (bIsValid)
                {
                    if (((int)EValidArrayType.NumericBaseType & (int)validArrayTypes) != 0)
                    {
                        // A null ColumnTypes array skips the numeric check and leaves the array
                        // valid.
                        TypeClass[] tcArray = currVarInfo.ColumnTypes;

                        if (null != tcArray)
                        {
                            int i = 0;
                            bool bWrongBasetypeFound = false;

                            // Stops at the first non-numeric column type, so a single string
                            // column fails the whole array.
                            while (i < tcArray.Length && !bWrongBasetypeFound)
                            {
                                if (IsNumericType(tcArray[i]))
                                {
                                    i++;
                                }
                                else
                                {
                                    bWrongBasetypeFound = true;
                                }
                            }

                            bIsValid = !bWrongBasetypeFound;
                        }
                    }
                }
            }

            if (!bIsValid)
            {
                // show an error message with all possible array types
                StringBuilder arrayTypes = new StringBuilder();

                // Builds one line per allowed flag, each starting with a line break and "- ",
                // which is then inserted into the error text.
                if (((int)EValidArrayType.OneDimensional & (int)validArrayTypes) != 0)
                {
                    arrayTypes.AppendFormat("\r\n- {0}", Strings.ArrayPropertyOneDimensional_Text);
                }
                if (((int)EValidArrayType.TwoDimensional & (int)validArrayTypes) != 0)
                {
                    arrayTypes.AppendFormat("\r\n- {0}", Strings.ArrayPropertyTwoDimensional_Text);
                }
                if (((int)EValidArrayType.ArrayOfStruct & (int)validArrayTypes) != 0)
                {
                    arrayTypes.AppendFormat("\r\n- {0}", Strings.ArrayPropertyArrayOfStruct_Text);
                }
                if (((int)EValidArrayType.NumericBaseType & (int)validArrayTypes) != 0)
                {
                    arrayTypes.AppendFormat("\r\n- {0}", Strings.ArrayPropertyNumericBaseType_Text);
                }

                string stArrayTypes = arrayTypes.ToString();

                string stErrorMsg = string.Format(Strings.InvalidArrayType_Error, stArrayTypes);
                APEnvironment.MessageService.Error(stErrorMsg, string.Empty);
            }

            return bIsValid;
        }

        /// <summary>
        /// Treats integer, bit-string and real types as numeric, and also the date and time types
        /// Date, DateAndTime, Time and TimeOfDay.
        /// </summary>
        private bool IsNumericType(TypeClass typeClass)
        {
            bool bResult = (TypeClass.Byte == typeClass ||
                           TypeClass.Word == typeClass ||
                           TypeClass.DWord == typeClass ||
                           TypeClass.LWord == typeClass ||
                           TypeClass.SInt == typeClass ||
                           TypeClass.Int == typeClass ||
                           TypeClass.DInt == typeClass ||
                           TypeClass.LInt == typeClass ||
                           TypeClass.UInt == typeClass ||
                           TypeClass.UDInt == typeClass ||
                           TypeClass.ULInt == typeClass ||
                           TypeClass.Real == typeClass ||
                           TypeClass.LReal == typeClass ||
                           TypeClass.Date == typeClass ||
                           TypeClass.DateAndTime == typeClass ||
                           TypeClass.Time == typeClass);
            
            bResult |= (TypeClass.TimeOfDay == typeClass);

            return bResult;
        }
        #endregion

        #region IComplexPropertyChangeListener Member

        /// <summary>
        /// Always returns false. Its effects are the stored member, the sibling init member, user
        /// messages, and currentValue reset to the old value when something fails.
        /// </summary>
        public bool PropertyChanged(IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, IPropertyViewNode propertyViewNode, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree, ref object currentValue)
        {
            string stOldValue = string.Empty;

            try
            {
                // The restriction is read from the node tree before any evaluation, so a bad
                // ValidArrayType attribute is reported even when the value turns out unchanged.
                EValidArrayType validArrayType = GetArrayTypeRestriction(typeNode);

                VisualizationContext visuContext = DataArrayComplexPropertyChangeListener.CreateVisualizationContext(guidOwningObject);

                // Get the complete path the variable declaration element
                string stCompletePath = visualElemMemberProvider.GetCompletePath(propertyViewNode);

                // Check in the existing (persistent) visu elements, whether some value is present.
                IVisualElemMember persistantVisuElemMember = visualElemMemberProvider.GetVisualElemMember(lTypeNodeId, stCompletePath, true, null);
                // Reads the persisted value. stOldValue stays the empty string when there is no
                // member or its value is not a string, and that empty string then counts as no
                // earlier assignment.
                if (persistantVisuElemMember != null && null != persistantVisuElemMember.Value && persistantVisuElemMember.Value is string)
                {
                    stOldValue = (string)persistantVisuElemMember.Value;
                }


                bool bNotifyVisuElem = false;
                bool bClearArray = false;

                ITableModel tableModel = null;

                IVisualElemMember visualElemMember = null;

                // The branches are tested in order. A non-null value with no earlier assignment is
                // accepted without a prompt, and a null currentValue matches none of the branches
                // and changes nothing.
                if (null != currentValue && string.Empty.Equals(stOldValue))
                {
                    bNotifyVisuElem = true;
                }
                else if (null != currentValue && typeof(string).Equals(currentValue.GetType()) && ((string)currentValue).Length == 0 && !currentValue.Equals(stOldValue))
                {
                    // An empty string replacing a non-empty one means the variable was removed, so
                    // the stored array information is cleared instead of evaluated.
                    bClearArray = true;
                }
                else if (null != currentValue && !currentValue.Equals(stOldValue))
                {
                    // check for validity of the new variable declaration
                    string stErrorMessage = null;
                    // A different new value is evaluated with the overload that returns an error
                    // text, so the user can see why the name was rejected before any prompt
                    // appears.
                    tableModel = DataVariableEvaluator.Instance.Evaluate(currentValue as string, visuContext, out stErrorMessage);

                    if (null == tableModel)
                    {
                        // show an error message; don't change the variable declaration
                        string stErrorMsg = string.Format(stErrorMessage, currentValue);
                        APEnvironment.MessageService.Error(stErrorMsg, string.Empty);

                        // reset the value
                        currentValue = stOldValue;
                    }
                    else
                    {
                        string stPromptMsg = Strings.ChangeArrayVariable_Message1;
                        // The default answer is No, so declining the prompt restores the old
                        // variable name and nothing is stored.
                        PromptResult prompt = APEnvironment.MessageService.Prompt(stPromptMsg, PromptChoice.YesNo, PromptResult.No, string.Empty);

                        if (PromptResult.Yes == prompt)
                        {
                            bNotifyVisuElem = true;
                        }
                        else
                        {
                            // reset the value
                            currentValue = stOldValue;
                        }
                    }

                }
                else if (null != currentValue && currentValue.Equals(stOldValue))
                {
                    // Re-entering the same value still re-evaluates and stores the information
                    // again, which refreshes it if the declaration has changed meanwhile.
                    bNotifyVisuElem = true;
                }

                if (bNotifyVisuElem)
                {
                    // Evaluated again without the error-text overload. If it returns null here,
                    // nothing is stored and currentValue keeps the new value.
                    tableModel = DataVariableEvaluator.Instance.Evaluate(currentValue as string, visuContext);
                    if (null != tableModel)
                    {
                        DataVariableInformation dataVarInfo = new DataVariableInformation(tableModel);
                        // DataArrayType holds the declaration text that HasArrayDeclarationChanged
                        // later compares, ignoring case.
                        dataVarInfo.DataArrayType = DataVariableEvaluator.Instance.GetVariableDeclarationInfo(currentValue as string, visuContext);

                        // Only arrays that pass the ValidArrayType restriction are stored; a
                        // failed check has already shown its error and leads to the old value
                        // being restored.
                        if (this.IsValidArray(dataVarInfo, validArrayType))
                        {
                            string stMemberPath = string.Format("{0}.{1}", typeNode.CompletePath, TwoDimensionalArrayComplexPropertyChangeListener.ARRAY_TYPE_MEMBER);
                            // The info object is passed when the member is requested and then
                            // assigned to Value, so the member holds the new
                            // DataVariableInformation either way.
                            visualElemMember = visualElemMemberProvider.GetVisualElemMember(stMemberPath, true, dataVarInfo);
                            visualElemMember.Value = dataVarInfo;

                            // you have to create the IComplex element with the call to the CreateInstance method
                            stMemberPath = this.GetIComplexElementCallCompletePath(typeNode);
                            visualElemMemberProvider.GetVisualElemMember(stMemberPath, true, typeNode.CompletePath);
                        }
                        else
                        {
                            // reset the value
                            currentValue = stOldValue;
                        }
                    }
                }
                else if (bClearArray)
                {
                    string stMemberPath = string.Format("{0}.{1}", typeNode.CompletePath, TwoDimensionalArrayComplexPropertyChangeListener.ARRAY_TYPE_MEMBER);
                    // Passes false when requesting the member, and clears it only if it already
                    // exists, so a missing member stays missing.
                    visualElemMember = visualElemMemberProvider.GetVisualElemMember(stMemberPath, false, null);
                    if (visualElemMember != null)
                    {
                        visualElemMember.Value = null;
                    }
                }
            }
            catch (InvalidArrayDimensionsException)
            {
                // Each catch shows its own message and restores the old value, so a declaration
                // that cannot be evaluated is never kept in the property.
                string stMessage = Strings.InvalidArrayDimensions_Message;
                APEnvironment.MessageService.Error(stMessage, string.Empty);

                // reset the value
                currentValue = stOldValue;
            }
            catch (ReverseArrayBoundsException e)
            {
                // The message includes the lower and upper bound reported by the exception.
                string stMessage = string.Format(Strings.ReverseArrayBoundsException_Message, e.GetLowerBound(), e.GetUpperBound());
                APEnvironment.MessageService.Error(stMessage, string.Empty);

                // reset the value
                currentValue = stOldValue;
            }
            catch (UnknownUserDefinedTypeException e)
            {
                string stMessage = string.Format(Strings.UnknownUserDefinedTypeException_Message, e.TypeName);
                APEnvironment.MessageService.Error(stMessage, string.Empty);

                // reset the value
                currentValue = stOldValue;
            }
            catch (UnsupportedBaseTypeException e)
            {
                string stMessage = string.Format(Strings.UnsupportedBaseTypeException_Message, e.TypeName);
                APEnvironment.MessageService.Error(stMessage, string.Empty);

                // reset the value
                currentValue = stOldValue;
            }
            catch (ArrayBoundsException e)
            {
                // This handler shows the exception's own reason text instead of a fixed resource
                // string.
                APEnvironment.MessageService.Error(e.Reason.Message, string.Empty);

                // reset the value
                currentValue = stOldValue;
            }

            return false;
        }

        public void Replace(int nPositionOffset, int nLength, string stReplacement, IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree)
        {
        }

        #endregion

        #region IArrayUpdater Member

        /// <summary>
        /// Reports true as soon as one TwoDimensionalArray node's stored declaration text differs
        /// from the current declaration of its variable. Only elements whose installed header
        /// implements IVisualElementIdentification5 and carries UpdateDataArray are checked.
        /// </summary>
        public bool HasArrayDeclarationChanged(IVisualElem visualElem, Guid guidOwningObject)
        {
            bool bHasDeclarationChanged = false;

            // Inititialize the default profile manager and our hashtable
            DetermineAllVisuElementsOfCurrentProfile();

            // we need a hashtable for performance improvement!
            string stVisuElemHashKey = GetVisuElementHashtableKey(visualElem.ElementName, visualElem.TypeName);
            IVisualElementIdentification header = null;
            // An element not found under its name/type key in the current profile is treated as
            // unchanged.
            if (_htVisuElementsOfCurrentProfile.TryGetValue(stVisuElemHashKey, out header))
            {
                IVisualElementIdentification5 header5 = header as IVisualElementIdentification5;
                if (null != header5)
                {
                    if (header5.HasAttribute("UpdateDataArray"))
                    {
                        VisualizationContext visuContext = DataArrayComplexPropertyChangeListener.CreateVisualizationContext(guidOwningObject);

                        // search then all table elements with the TwoDimensionalArray attribute
                        ITypeNode[] arTableElements = Utilities.FindTypeNodesByAttribute(visualElem.DescriptionTree, "TwoDimensionalArray");
                        if (arTableElements != null)
                        {
                            int iNumOfTableElement = arTableElements.Length;
                            int i = 0;
                            // Stops the loop as soon as one changed declaration is found, because
                            // the caller only needs a yes/no answer.
                            while (i < iNumOfTableElement && !bHasDeclarationChanged)
                            {
                                IBasicTypeNode typeNode = arTableElements[i] as IBasicTypeNode;
                                if (typeNode != null)
                                {
                                    string stVariableName = typeNode.Value as string;
                                    // Nodes with an empty variable name, or elements that are not
                                    // GenericVisualElem, are skipped and count as unchanged.
                                    if (!string.IsNullOrEmpty(stVariableName) && visualElem is GenericVisualElem)
                                    {
                                        GenericVisualElem genVisuElem = (GenericVisualElem)visualElem;
                                        string stTypeNodeHasTableElementName = string.Format("{0}.{1}", typeNode.CompletePath, TwoDimensionalArrayComplexPropertyChangeListener.ARRAY_TYPE_MEMBER);
                                        
                                        // get the visu element member for the stored m_DataArrayType information
                                        IVisualElemMember visuElemMember = genVisuElem.GetVisualElemMember(stTypeNodeHasTableElementName, false, null);
                                        // Only nodes that already hold a stored
                                        // DataVariableInformation are compared, so a
                                        // never-assigned table node cannot report a change.
                                        if (visuElemMember != null && visuElemMember.Value != null && visuElemMember.Value is DataVariableInformation)
                                        {
                                            DataVariableInformation arrayDataTypeOfVisu = (DataVariableInformation)visuElemMember.Value;

                                            ITableModel tableModel = DataVariableEvaluator.Instance.Evaluate(stVariableName, visuContext);
                                            // If the variable can no longer be evaluated, the node
                                            // counts as unchanged here rather than as changed.
                                            if (null != tableModel)
                                            {
                                                DataVariableInformation arrayDataTypeOfVariableDeclaration = new DataVariableInformation(tableModel);
                                                arrayDataTypeOfVariableDeclaration.DataArrayType = DataVariableEvaluator.Instance.GetVariableDeclarationInfo(stVariableName, visuContext);

                                                // The comparison ignores case, so "ARRAY[0..9] OF
                                                // INT" against "array[0..9] of int" is unchanged,
                                                // while "ARRAY[0..19] OF INT" is changed.
                                                bHasDeclarationChanged = !arrayDataTypeOfVariableDeclaration.DataArrayType.Equals(arrayDataTypeOfVisu.DataArrayType, StringComparison.OrdinalIgnoreCase);
                                            }
                                        }
                                    }
                                }
                                i++;
                            }
                        }
                    }
                }
            }

            return bHasDeclarationChanged;
        }

        /// <summary>
        /// Unlike HasArrayDeclarationChanged, this method runs no profile or UpdateDataArray header
        /// check. It refreshes every TwoDimensionalArray node that already has stored information
        /// and whose variable still evaluates.
        /// </summary>
        public void UpdateDataArray(IVisualElem visualElem, Guid guidOwningObject)
        {
            VisualizationContext visuContext = DataArrayComplexPropertyChangeListener.CreateVisualizationContext(guidOwningObject);

            // search then all table elements with the TwoDimensionalArray attribute
            ITypeNode[] arTableElements = Utilities.FindTypeNodesByAttribute(visualElem.DescriptionTree, "TwoDimensionalArray");
            if (null != arTableElements)
            {
                foreach (ITypeNode tableElement in arTableElements)
                {
                    IBasicTypeNode typeNode = tableElement as IBasicTypeNode;
                    if (typeNode != null)
                    {
                        string stVariableName = typeNode.Value as string;
                        if (!string.IsNullOrEmpty(stVariableName) && visualElem is GenericVisualElem)
                        {
                            GenericVisualElem genVisuElem = (GenericVisualElem)visualElem;
                            string stTypeNodeHasTableElementName = string.Format("{0}.{1}", typeNode.CompletePath, TwoDimensionalArrayComplexPropertyChangeListener.ARRAY_TYPE_MEMBER);

                            // Passes false, so nodes without an existing m_DataArrayType member
                            // are left without one.
                            IVisualElemMember visuElemMember = genVisuElem.GetVisualElemMember(stTypeNodeHasTableElementName, false, null);
                            if (visuElemMember != null && visuElemMember.Value != null && visuElemMember.Value is DataVariableInformation)
                            {
                                // update the array member;
                                DataVariableInformation staticArrayDataType = (DataVariableInformation)visuElemMember.Value;

                                ITableModel tableModel = DataVariableEvaluator.Instance.Evaluate(stVariableName, visuContext);
                                if (null != tableModel)
                                {
                                    DataVariableInformation arrayDataTypeOfVariableDeclaration = new DataVariableInformation(tableModel);
                                    arrayDataTypeOfVariableDeclaration.DataArrayType = DataVariableEvaluator.Instance.GetVariableDeclarationInfo(stVariableName, visuContext);

                                    // The stored object is replaced as a whole with fresh
                                    // information. No comparison is made first, so values that are
                                    // equal are rewritten too.
                                    visuElemMember.Value = arrayDataTypeOfVariableDeclaration;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}
