/*
 * Applies edits from a property view to this visual element and its subelements, and collects the
 * previous values for undo. The public PropertiesChanged entry resolves each changed node to its
 * type node id and type node, then passes node and value to the per-node PropertiesChanged
 * overload. The Handle* methods each cover one kind of change: texts and tooltips, input data,
 * complex input tags, text list variables, tagged items, access rights, and plain base-type
 * values. The base-type path also merges transparency into colors, swaps toggle/tap placeholders
 * and keeps the element's center in step with its position. Shared state is the object-to-node
 * table, the item-to-type-node-id table and the _subElements table keyed by node path; several
 * handlers clear _sentinel when they finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Resources;
using PELTELOR.ElreVia.Core.Storage;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PropertyView;

using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.ActionObject;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Generisches Visualisierungselement.
    /// </summary>
    public partial class GenericVisualElem : GenericObject2, IVisualElem20, IVisualElem19, IVisualElem18, IVisualElem17, IVisualElem16, IVisualElem15, IVisualElem14, IVisualElem13, IVisualElem12, IVisualElem11, IVisualElem10, IVisualElem9, IVisualElem8, IVisualElem7, IVisualElem6, IVisualElem5, IVisualElem4, IVisualElem3, IVisualElem2, IVisualElem, IGenericObject, IArchivable, ICloneable, IComparable, IVisualElemMemberProvider, IVisualElemSpecialPainting, IVisualElemUndoRedo
    {
        #region IVisualElem Members

        /// <summary>
        /// Fallback lookup for a property view node that has no direct entry in
        /// m_htPropertyViewItem2TypeNodeId. It scans every registered node and matches on the
        /// IPropertyViewNode3 id, then returns the type node id stored for the matching node's
        /// item. It returns null when pn is not an IPropertyViewNode3 or when no registered node
        /// has the same id.
        /// </summary>
        private object GetTypeNodeId(IPropertyViewNode pn)
        {
            foreach (object obj in m_htObject2PropertyViewNode.Keys)
            {
                IPropertyViewNode node = m_htObject2PropertyViewNode[obj] as IPropertyViewNode;
                if (node != null)
                {
                    if (node is IPropertyViewNode3 && pn is IPropertyViewNode3)
                    {
                        // An empty or null id never counts as a match, so nodes without ids cannot
                        // resolve to each other. When several nodes share an id, the first one the
                        // enumeration reaches wins.
                        if (((IPropertyViewNode3)node).GetId() == ((IPropertyViewNode3)pn).GetId() && !string.IsNullOrEmpty((((IPropertyViewNode3)node).GetId())))
                        {
                            return m_htPropertyViewItem2TypeNodeId[node.Item];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// values runs in parallel with changedNodes, so values[i] is the new value for
        /// changedNodes[i] and values needs at least as many entries as there are nodes. The
        /// returned list gathers the old values that the per-node handlers add, in node order.
        /// </summary>
        public ArrayList PropertiesChanged(object[] changedNodes, ArrayList values)
        {
            // AfterSerialize runs before anything else, so it also runs on the early return below.
            AfterSerialize();
            
            ArrayList oldValues = new ArrayList();
            // A batch whose first value is a TypeNodeAction is not applied node by node. It only
            // clears _sentinel and returns an empty old-value list.
            if (values != null && values.Count > 0 && values[0] is TypeNodeAction)
            {
                _sentinel = null;
                return oldValues;
            }

            int index = 0;
            // The foreach casts each entry to IPropertyViewNode, so an entry of any other type
            // throws InvalidCastException.
            foreach (IPropertyViewNode pn in changedNodes)
            {
                object currentValue = values[index];
                
                // If a description tree was loaded from implementation, the current
                // value cannot be retrieved directly through the property view item tag.
                object tn = m_htPropertyViewItem2TypeNodeId[pn.Item];
                // No direct mapping for this item. Try to resolve it through a registered node
                // that has the same id instead.
                if(tn == null)
                {
                    tn = GetTypeNodeId(pn);
                    // If the resolved id is itself a property view node, its item receives the new
                    // value straight away, so that node shows the change as well.
                    if (tn != null && tn is IPropertyViewNode)
                        ((IPropertyViewNode)tn).Item.DataObject = currentValue;
                }

                ITypeNode typeNode = GetTypeNode(pn);
                
                // currentValue is passed by ref, so the handlers can replace it before it is
                // stored, for example with a placeholder string or a text list info object.
                PropertiesChanged(pn, typeNode, tn, ref currentValue, oldValues, changedNodes, values);

                index++;
            }

            return oldValues;
        }

        /// <summary>
        /// Prüft, ob der in einem Typknoten kodierte Pfad Subknoten eines Typknotens sind.
        /// </summary>
        /// <param name="typeNode">Der zu prüfende Typknoten.</param>
        /// <param name="stParentPath">Der Pfad des Elternknotens.</param>
        /// <returns>true, wenn der in einem Typknoten kodierte Pfad Subknoten des Typknotens ist, sonst false.</returns>
        private bool HasParent(ITypeNode typeNode, string stParentPath)
        {
            bool bFound = false;
            // The search starts at the node's parent, so a node whose own path equals stParentPath
            // does not count. A node without a parent yields false.
            ITypeNode parent = typeNode.Parent;

            while (!bFound && (parent != null))
            {
                // The comparison is an exact string match on CompletePath, so stParentPath must
                // use the same path format as the type nodes.
                if (stParentPath.Equals(parent.CompletePath))
                {
                    bFound = true;
                }
                else
                {
                    parent = parent.Parent;
                }
            }

            return bFound;
        }

        /// <summary>
        /// Modifiziert einen Knoten, der von einem anderen Knoten referenziert wird (über den Attributschlüssel AttachedNode).
        /// </summary>
        /// <param name="node">Der die Referenz repräsentierende Knoten.</param>
        /// <param name="currentValue">Der neue Wert, der in den anderen Knoten übernommen werden soll.</param>
        /// <returns>true, wenn der anderen Knoten erfolgreich modifiziert werden konnte, sonst false.</returns>
        internal bool ModifyAttachedNode(ITypeNode node, object currentValue)
        {
            bool bRes = false;

            bool bFound = false;

            // The member for the changed node's root holds the whole type node tree that is
            // searched for AssignDest nodes.
            ITypeNode nodeRoot = Utilities.FindRoot(node);

            IVisualElemMember vem = GetVisualElemMember(nodeRoot.CRCIdNumber, string.Empty, false, null);
            if (vem != null)
            {
                string stPath = node.CompletePath;
                // vem.Value is cast to ITypeNode here, so a member whose value is not a type node
                // throws InvalidCastException.
                ITypeNode[] assignableNodes = Utilities.FindTypeNodesByAttribute((ITypeNode)vem.Value, "AssignDest");
                bFound = false;
                int i = 0;
                // Picks the first AssignDest node that lies anywhere below the changed node's
                // path. If there is none, bRes stays false and no member is written.
                if (assignableNodes != null && assignableNodes.Length > 0)
                {
                    while (!bFound && i < assignableNodes.Length)
                    {
                        if (HasParent(assignableNodes[i], stPath))
                        {
                            bFound = true;
                        }
                        else
                        {
                            i++;
                        }
                    }
                }

                if (bFound)
                {
                    // The new value goes into the member of the found AssignDest node, looked up
                    // by that node's CRC id, and not into the changed node itself.
                    vem = GetVisualElemMember(assignableNodes[i].CRCIdNumber, string.Empty, true, currentValue);
                    if (vem != null)
                    {
                        vem.Value = currentValue;
                        bRes = true;
                    }
                }
            }

            // Runs whether or not an AssignDest node was found. A bool value is read as an enabled
            // flag and applied to child nodes. This does not affect the return value, which
            // reports only the AssignDest assignment.
            if (currentValue != null && currentValue is bool)
            {
                bool bEnabled = (bool)currentValue;
                vem = GetVisualElemMember(Utilities.FindRoot(node).CRCIdNumber, string.Empty, false, null);
                if (vem != null && vem.Value != null && vem.Value is ITypeNode)
                {
                    ITypeNode[] tns = Utilities.FindTypeNodesByPath(vem.Value as ITypeNode, node.CompletePath);
                    if (tns != null && tns.Length > 0)
                    {
                        // The loop count comes from the first node that matches the path in the
                        // member's tree, and the enabled state is set on the children of node.
                        int n = tns[0].ChildCount;
                        for (int i = 0; i < n; i++)
                        {
                            Utilities.SetNodeEnabled(node.GetChild(i), bEnabled);
                        }
                    }
                }
            }



            return bRes;
        }

        /// <summary>
        /// Liefert das VisualElem, welches für die Behandlung einer I18nText/-ToolTip-Änderung sowie
        /// einer CenterX-/CenterY-Änderung zuständig ist.
        /// </summary>
        /// <remarks>
        /// Ist der Typknoten, der die Änderung verursacht hatte, Bestandteil eines Subelements
        /// (z.B. ein Rahmenelement innerhalb einer Gruppe), so ist die Zuständigkeit an dieses
        /// Subelement zu übergeben.
        /// </remarks>
        /// <param name="typeNode">Typknoten.</param>
        /// <param name="bSubelementExists">Referenzparameter. Enthält als Rückgabewert true,
        /// wenn das VisualElem, welches für die Behandlung einer I18nText/-ToolTip-Änderung sowie
        /// einer CenterX-/CenterY-Änderung zuständig ist, ein Subelement (z.B. ein Rahmenelement innerhalb einer Gruppe) ist.
        /// </param>
        /// <returns>Das VisualElem, welches für die Behandlung einer I18nText/-ToolTip-Änderung sowie
        /// einer CenterX-/CenterY-Änderung zuständig ist.
        /// </returns>
        private GenericVisualElem GetChangeHandlingElement(ITypeNode typeNode, out bool bSubelementExists)
        {
            // parentTypeNode has to be an ancestor of typeNode
            ITypeNode parentTypeNode = null;
            // A null typeNode leaves parentTypeNode null, so the loop is skipped and the result is
            // this element with bSubelementExists set to false.
            if (typeNode != null)
            {
                parentTypeNode = typeNode.Parent;
            }

            string stKey = null;
            GenericVisualElem elem = null;

            // Walks upward from the parent and stops at the first ancestor whose CompletePath is a
            // key in _subElements. If the parent is not registered but the grandparent is, the
            // grandparent's subelement handles the change.
            while (elem == null && parentTypeNode != null)
            {
                stKey = parentTypeNode.CompletePath;
                if (_subElements.ContainsKey(stKey))
                {
                    elem = (GenericVisualElem)_subElements[stKey];
                }
                else
                {
                    parentTypeNode = parentTypeNode.Parent;
                }
            }

            // When no ancestor is registered, this element handles the change itself and the out
            // flag reports false.
            bSubelementExists = (elem != null);
            if (!bSubelementExists)
            {
                elem = this;
            }
            return elem;
        }

        private void HandleTextChange(bool bTextChanged, bool bTooltipChanged, IPropertyViewNode pn, object currentValue, bool bAddToMemberlist)
        {
            // Anlegen der textlist
            string stTemp = currentValue.ToString();
            // currentValue.ToString() above throws on null, so callers must pass a value. With an
            // object wrapper, the wrapper converts the value, and the first entry of its list form
            // is the text that gets registered.
            if (pn != null && pn.Item.ObjectWrapper != null)
            {
                pn.Item.ObjectWrapper.StandardObject = currentValue;
                stTemp = pn.Item.ObjectWrapper.ArrayListObject[0].ToString();
            }
            // Anlegen der textlist
            string stI18nId = string.Empty;

            // Textänderung
            if (!string.IsNullOrEmpty(stTemp))
            {
                // Only a non-empty text is added to the global text list of the owning object. An
                // empty text leaves stI18nId as string.Empty, which then clears TextId or
                // TooltipId below.
                stI18nId = Utilities.AddTextToGlobalTextList(_guidOwningObject, stTemp, null);
                Utilities.AddSystemTextlistIfNecessary(_guidOwningObject, stTemp);
            }

            // If both flags are set, only the text id is updated. The tooltip needs bTextChanged
            // to be false.
            if (bTextChanged)
                TextId = stI18nId;
            else if (bTooltipChanged)
                TooltipId = stI18nId;

            string stNameOfMember = null;
            long lMemberId = 0;
            // The member for the static text or tooltip is found by the CRC32 of its fixed member
            // name. It stores the raw currentValue, not the text list id.
            if (bAddToMemberlist)
            {
                if (bTextChanged)
                {
                    stNameOfMember = @"m_StaticTexts.pstText";
                }
                else if (bTooltipChanged)
                {
                    stNameOfMember = @"m_StaticTexts.pstToolTip";
                }

                if (stNameOfMember != null)
                {
                    lMemberId = Utilities.CalculateCrc32(stNameOfMember);
                    IVisualElemMember vem = GetVisualElemMember(lMemberId, stNameOfMember, true, currentValue);
                    if (vem != null)
                    {
                        vem.Value = currentValue;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the text change directly as it was retrieved from tag I18n. I.e. the current value
        /// is to get from the parent node when (for example) a button type node was modified.
        /// </summary>
        /// <remarks>This has to do with IDEDEV-2860</remarks>
        private void HandleTextChange(ITypeNode typeNode, object currentValue)
        {
            // Anlegen der textlist
            string stTemp = currentValue.ToString();
            string stI18nId = string.Empty;

            // Textänderung
            if (!string.IsNullOrEmpty(stTemp))
            {
                stI18nId = Utilities.AddTextToGlobalTextList(_guidOwningObject, stTemp, null);
            }

            // Unlike the other overload, this one writes the id into a sibling node. It looks
            // among the children of typeNode's parent, which include typeNode itself, for the
            // first one that carries the I18nId attribute.
            ITypeNode parent = typeNode.Parent;
            bool bFound = false;
            int i = 0;
            ITypeNode childNode = null;
            if (parent != null)
            {
                int childCount = parent.ChildCount;

                // The search stops at the first child with I18nId. If that child is not an
                // IBasicTypeNode, nothing is written, even if a later child would qualify.
                while (!bFound && i < childCount)
                {
                    childNode = parent.GetChild(i);
                    if (childNode != null && childNode.Attributes.HasAttribute("I18nId"))
                    {
                        bFound = true;
                    }
                    else
                    {
                        i++;
                    }
                }

                // A node without a parent still has its text added to the text list above, but no
                // node or member gets the id.
                if (bFound && childNode is IBasicTypeNode)
                {
                    ((IBasicTypeNode)childNode).Value = stI18nId;

                    IVisualElemMember vem = GetVisualElemMember(childNode.CRCIdNumber, childNode.CompletePath, true, stI18nId);
                    if (vem != null)
                        vem.Value = stI18nId;
                }
            }
        }

        private void HandleInputDataChange(IPropertyViewNode pn, object currentValue)
        {
            // The owning subelement is looked up from pn's grandparent. If pn has no parent or no
            // grandparent, this element handles the change.
            IPropertyViewNode pnTin = pn.ParentNode;
            if (pnTin != null)
            {
                pnTin = pnTin.ParentNode;
            }
            
            GenericVisualElem geTarget = this;
            if (pnTin != null)
            {
                string stKey = Utilities.GetKey(pnTin);
                // A grandparent whose key is not in _subElements also falls back to this element.
                geTarget = (GenericVisualElem)_subElements[stKey];
                if (geTarget == null)
                {
                    geTarget = this;
                }
            }
            
            // After the target element has handled the input data, _sentinel is cleared on this
            // element.
            geTarget.OnInputDataChanged(currentValue, pn);
            _sentinel = null;
        }

        private void HandleComplexInputTagChange(IPropertyViewNode pn, ArrayList oldValues, object[] changedNodes, ArrayList values, object currentValue)
        {
            // GetParent3 supplies the node whose key selects the subelement that owns this complex
            // input. If there is no such node, or no registered subelement for it, this element
            // handles the change.
            IPropertyViewNode pnMyParent = GetParent3(pn);
            
            GenericVisualElem geTarget = this;
            if (pnMyParent != null)
            {
                string stKey = Utilities.GetKey(pnMyParent);
                geTarget = (GenericVisualElem)_subElements[stKey];
                if (geTarget == null)
                {
                    geTarget = this;
                }
            }

            // When this element is the target, the change is applied to its own configured complex
            // inputs. Otherwise only this one node and its value are passed to the subelement's
            // PropertiesChanged.
            if (this.Equals(geTarget))
            {
                ComplexInputTag cit = (ComplexInputTag)pn.Item.Tag;
                // The tag must be a ComplexInputTag, or the cast throws. The change is applied
                // only when the tag names this element's identification, so tags of other elements
                // change nothing here.
                if (cit.ElementIdentification == this.Identification)
                {
                    // Each configured complex input with a matching name receives the whole batch
                    // of changedNodes and values, and the old values it returns are added to
                    // oldValues.
                    foreach (ComplexInput ci in _htConfiguredComplexInputs.Values)
                    {
                        if (ci.Name == cit.ComplexInputName)
                            oldValues.AddRange(ci.PropertiesChanged(changedNodes, values));
                    }
                    UpdateToggleTabPlaceholder(pn); 
                }
            }
            else
            {
                ArrayList currentValues = new ArrayList();
                currentValues.Add(currentValue);

                geTarget.PropertiesChanged(new IPropertyViewNode[] { pn }, currentValues);
            }
            _sentinel = null;
        }

        private void HandleTextVarChange(IPropertyViewItem pi, ref object currentValue)
        {
            VisualizationContext ctx = null;

            // Without a meta object stub for the owning object, there is no context, and
            // currentValue stays as it is.
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandleFromEditorContext, OwningObjectGuid);
            if (stub != null)
                ctx = new VisualizationContext(stub);

            if (ctx != null)
            {
                IPreCompileContext pcc = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).GetPrecompileContext(ctx.ApplicationGuid);
                if (pcc != null)
                {
                    // The value's text is parsed as an expression in the application's language
                    // model context, so its resolved type can be checked.
                    IExpressionInfo ei = pcc.GetExpressionInfo(ctx.LanguageModelContextGuid, currentValue.ToString());
                    // Only an expression of a text list enumeration type replaces currentValue,
                    // with an info object built from the expression text and its type. Any other
                    // value passes through unchanged.
                    if (IsTextListEnumeration(ei, pcc))
                    {
                        PELTELOR.ElreVia.TextList.ITextListEnumerationInfo tlInfo = APEnvironment.CreateTextListEnumerationInfo();
                        tlInfo.Initialize(currentValue.ToString(), ei.Type);
                        currentValue = tlInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether the expression's type is an enum that carries the textlistenumeration
        /// attribute. It returns false for a null expression, a null type or any type class other
        /// than ENUM.
        /// </summary>
        private static bool IsTextListEnumeration(IExpressionInfo expInfo, IPreCompileContext pcc)
        {
            bool retVal = false;

            if (expInfo != null && expInfo.Type != null)
            {
                if (expInfo.Type.Class == TypeClass.ENUM)
                {
                    // On profiles at or above the GE_V35_10 check, the attribute is read through a
                    // precompile scope's identifier info. Older profiles use FindSignature. Both
                    // paths check only the first result.
                    if (VisualizationProfileVersions.GE_V35_10)
                    {
                        IPrecompileScope5 precompileScope = pcc.CreatePrecompileScope(Guid.Empty) as IPrecompileScope5;
                        if (precompileScope != null)
                        {
                            IIdentifierInfo[] iiArray = precompileScope.GetIdentifierInfo(expInfo.Type.ToString());
                            // If the created scope does not implement IPrecompileScope5, the null
                            // check above leaves retVal false.
                            retVal = iiArray.Length > 0 && iiArray[0].Signature != null && iiArray[0].Signature.HasAttribute("textlistenumeration");
                        }
                    }
                    else
                    {
                        ISignature[] signatures = pcc.FindSignature(expInfo.Type.ToString());
                        retVal = signatures.Length > 0 && signatures[0].HasAttribute("textlistenumeration");
                    }
                }
            }

            return retVal;
        }

        private void UpdateToggleTabPlaceholder(IPropertyViewNode pn)
        {
            // update toggle bTapFalse if the "Set Variable" were changed
            if (pn is IPropertyViewNode3 && ((IPropertyViewNode3)pn).GetId().Equals("bTapFalse"))
            {
                IVisualElemMemberList memberList = MemberList;
                // Every member of this element is scanned, so each string member that holds a
                // placeholder is switched.
                for (int i = 0; i < memberList.Count; i++)
                {
                    IVisualElemMember member = memberList.GetVisualElemMember(i);
                    if (member.Value != null && member.Value is string)
                    {
                        // The plain placeholder becomes the NOT placeholder only when the
                        // project's toggle/tap storage format is up to date. The NOT placeholder
                        // always reverts to the plain one. Any other string is left as it is.
                        if(((string)member.Value).Equals("<toggle/tap variable>")
                            && ToogleTapInvertedLinkStorageFormatUpdater.IsStorageFormatUpToDate(ProjectHandleFromEditorContext))
                            member.Value = "<NOT toggle/tap variable>";
                        else if (((string)member.Value).Equals("<NOT toggle/tap variable>"))
                            member.Value = "<toggle/tap variable>";
                    }
                }
            }
        }

        private void HandlePropertyViewItemTagChange(IPropertyViewNode pn, ref object currentValue, ArrayList oldValues)
        {
            // pn.Item.Tag must be a PropertyViewItemTag, or the cast throws.
            PropertyViewItemTag pvt = (PropertyViewItemTag)pn.Item.Tag;

            object oldData = currentValue;

            switch (pvt)
            {
                // Renaming keeps m_htObject2PropertyViewNode keyed by the current instance name.
                // The entry under the old name is removed, the same node is stored under the new
                // name, and the old name is recorded as the old value.
                case PropertyViewItemTag.ElementName:
                    InstanceName = (string)currentValue;
                    // The (string) casts make this a value comparison. With a null DataObject, or
                    // an unchanged name, no remapping happens and no old value is recorded.
                    if (pn.Item.DataObject != null && ((string)pn.Item.DataObject) != InstanceName)
                    {
                        // update object - pn mapping
                        m_htObject2PropertyViewNode.Remove(pn.Item.DataObject);
                        oldValues.Add(pn.Item.DataObject);
                        m_htObject2PropertyViewNode[InstanceName] = pn;
                        pn.Item.DataObject = currentValue;
                    }
                    break;

                // This path does not clear _sentinel, unlike HandleInputDataChange.
                case PropertyViewItemTag.InputData:
                    OnInputDataChanged(currentValue, pn);
                    break;

                // The cast makes sure the value is InputActionData, and throws
                // InvalidCastException otherwise. The value is then only stored on the item, and
                // no old value is recorded.
                case PropertyViewItemTag.InputActionData:
                    InputActionData iad = (InputActionData)currentValue;

                    pn.Item.DataObject = currentValue;
                    // do not invoke OnInputActionDataChanged(currentValue, pn) here!
                    break;

                // Any other tag only records the item's current DataObject as the old value.
                // currentValue is not applied in this method.
                default:
                    oldValues.Add(pn.Item.DataObject);
                    break;
            }
        }

        private void HandleUserManagementItemTagChange(IPropertyViewNode pn, ref object currentValue, ArrayList oldValues)
        {
            UserManagementAccessRights = (ArrayList)currentValue;
            // Unlike the name case, this compares the two ArrayList references. A different list
            // instance with equal contents still re-keys the mapping and records the old list.
            if (pn.Item.DataObject != null && ((ArrayList)pn.Item.DataObject) != this.UserManagementAccessRights)
            {
                // update object - pn mapping
                m_htObject2PropertyViewNode.Remove(pn.Item.DataObject);
                oldValues.Add(pn.Item.DataObject);
                m_htObject2PropertyViewNode[this.UserManagementAccessRights] = pn;
                pn.Item.DataObject = currentValue;
            }
        }

        /// <summary>
        /// Tells whether a member is one of the element's position members by comparing member ids.
        /// IsCenterMember below does the same for the center members.
        /// </summary>
        private bool IsPositionMember(IVisualElemMember vem)
        {
            IVisualElemMember[] positionMembers = _veVisualElem.GetPositionMembers();
            for (int i = 0; i < positionMembers.Length; i++)
                if (vem.Id == positionMembers[i].Id)
                    return true;
            return false;
        }

        private bool IsCenterMember(IVisualElemMember vem)
        {
            IVisualElemMember[] centerMembers = _veVisualElem.GetCenterMembers();
            for (int i = 0; i < centerMembers.Length; i++)
                if (vem.Id == centerMembers[i].Id)
                    return true;
            return false;
        }


        private void HandleBaseTypeChange(GenericVisualElem elemTopLevel, IPropertyViewNode pn, Int64 id, ITypeNode typeNode, ref object currentValue, ArrayList oldValues)
        {
            // Order matters. The placeholder swap and the change listener may replace currentValue
            // before it is stored, and each step that returns true marks the element for a
            // property tree rebuild at the end.
            bool bNecessitatesCodeUpdate = InsertToggleTapPlaceholder(pn, ref currentValue);
            
            // Only type nodes with the ConfigurationType attribute forward the value to an
            // attached AssignDest node.
            if (typeNode.Attributes.HasAttribute("ConfigurationType"))
            {
                bNecessitatesCodeUpdate |= ModifyAttachedNode(typeNode, currentValue);
            }

            IComplexPropertyChangeListener complexChangeListener = GetComplexPropertyChangeListener(typeNode);
            if (complexChangeListener != null)
            {
                bNecessitatesCodeUpdate |= complexChangeListener.PropertyChanged(this, _guidOwningObject, pn, typeNode, id, this.DescriptionTree, ref currentValue);
            }

            // apply changes to minimal visu                 
            string stPath = GetCompletePath(pn);
            // The member is found by id and by the node's complete path. The Debug.Assert flags a
            // missing member in debug builds only, and release builds skip the update below.
            IVisualElemMember ivem = GetVisualElemMember(id, stPath, true, null);
            Debug.Assert(ivem != null);

            // With a top-level element, its matching member is updated too, and its value becomes
            // the recorded old value.
            IVisualElemMember ivemTopLevel = null;
            if (elemTopLevel != null)
                ivemTopLevel = elemTopLevel.GetVisualElemMember(id, stPath, false, null);

            if (ivem != null && currentValue != null)
            {
                // For ColorAndFont items the new value is a transparency value that is merged into
                // the existing color, and not a replacement for the color.
                if (pn.Item.Type == PropertyViewType.ColorAndFont)                 
                {
                    oldValues.Add(pn.Item.DataObject);

                    // If the member's value is an ArrayList and the parent wrapper is one of the
                    // two color wrappers, the list is first converted to the wrapper's standard
                    // object and wrapped in a new one-item list. The transparency helper then
                    // reads that list's first entry.
                    object valueToSet = ivem.Value;

                    if (pn.ParentNode.Item.ObjectWrapper is ColorFontPropertyWrapper)
                    {
                        ArrayList aList = new ArrayList();

                        if (ivem.Value is ArrayList)
                        {
                            aList.Add(pn.ParentNode.Item.ObjectWrapper.ConvertToStandardObject((ArrayList)ivem.Value));
                            valueToSet = aList; 
                        }
                    }

                    if (pn.ParentNode.Item.ObjectWrapper is FontDescriptionNamedColorPropertyWrapper)
                    {
                        ArrayList aList = new ArrayList();

                        if (ivem.Value is ArrayList) 
                        {
                            aList.Add(pn.ParentNode.Item.ObjectWrapper.ConvertToStandardObject((ArrayList)ivem.Value));
                            valueToSet = aList;
                        }
                    }

                    // Worked example: a stored color 0xFF102030 with a transparency of 128 becomes
                    // 0x80102030, returned in the same representation as the input.
                    ivem.Value = HandleBaseTypeChangeForTransparencyValue(valueToSet, currentValue);

                    pn.Item.DataObject = currentValue;
                    // set values to .plvis
                    if (pn.ParentNode.Item.ObjectWrapper is ColorFontPropertyWrapper)
                    {
                        // The merged color is written back through the parent's wrapper, and the
                        // member stores the wrapper's list form again.
                        pn.ParentNode.Item.ObjectWrapper.StandardObject = ivem.Value;
                        ivem.Value = pn.ParentNode.Item.ObjectWrapper.ArrayListObject;
                        
                    }
                    else if (pn.ParentNode.Item.ObjectWrapper is FontDescriptionNamedColorPropertyWrapper)
                    {
                        // A raw uint color is turned into a Color before the wrapper gets it. A
                        // sibling named-font wrapper, if one is found, is told that the font color
                        // changed.
                        if(ivem.Value is UInt32)
                        {
                            uint UI = Convert.ToUInt32(ivem.Value);
                            ivem.Value = Color.FromArgb((int)UI);
                        }
                        pn.ParentNode.Item.ObjectWrapper.StandardObject = ivem.Value;
                        ivem.Value = pn.ParentNode.Item.ObjectWrapper.ArrayListObject;

                        NamedFontPropertyWrapper parent = FindFirstSiblingObjectWrapper<NamedFontPropertyWrapper>(pn.ParentNode);
                        if(parent != null)
                        {
                            parent.NotifyFontColorChanged(pn.ParentNode.Item.ObjectWrapper as FontDescriptionNamedColorPropertyWrapper);
                        }
                    }
                    else
                    {
                        pn.ParentNode.Item.DataObject = ivem.Value;
                    }

                    // This early return skips the I18nText handling and the CreatePropertyTree
                    // call below, even if an earlier step returned true.
                    return;
                }

                bool bUpdatePoints = false;
                bool bRedrawCenter = false;

                // The center is recalculated from the element's current points before the new
                // value is stored. If it equals the stored Center, the center has not been moved
                // on its own, and it is recalculated after the change.
                if (IsPositionMember(ivem))
                {
                    Point ptOldCenter = Point.Empty;
                    bRedrawCenter = true;
                    _veVisualElem.CalculateCenter(ref ptOldCenter);
                    if (_veVisualElem.Center.Equals(ptOldCenter))
                        bUpdatePoints = true;
                }

                // The old value is recorded only when a member was found and the new value is not
                // null. Otherwise nothing is added for this node.
                if (ivemTopLevel != null)
                    oldValues.Add(ivemTopLevel.Value);
                else
                    oldValues.Add(ivem.Value);

                // Switching between a plain string and a variable with conversion changes the form
                // of the value, so the property tree is rebuilt at the end.
                if ((ivem.Value is string && currentValue is IVariableWithConversion) ||
                    (ivem.Value is IVariableWithConversion && currentValue is string))
                    bNecessitatesCodeUpdate = true;

                pn.Item.DataObject = currentValue;
                // The member, the item and the top-level member all receive the same new value.
                ivem.Value = currentValue;
                if (ivemTopLevel != null) ivemTopLevel.Value = currentValue;

                // A position change recalculates the center only if the center matched before.
                // Only a change to a center member itself notifies the element that its center was
                // moved from outside.
                if (bUpdatePoints && bRedrawCenter)
                    _veVisualElem.UpdateRectCenter();
                else if (IsCenterMember(ivem))
                    _veVisualElem.CenterModifiedFromOutside();
            }

            // text change has to be made directly, because current value may be a certain
            // index in object based implementations (such as button weblets) (see also IDEDEV-2860)
            // If you want to smarter, this could also be made in the BuildRectangle command,
            // but the advantage would be negligible.
            if (typeNode.Attributes.HasAttribute("I18nText"))
            {
                HandleTextChange(typeNode, currentValue);
            }

            // Every step above that reported a needed update leads to one rebuild of the property
            // tree here.
            if (bNecessitatesCodeUpdate)
            {
                CreatePropertyTree();
            }
        }

        /// <summary>
        /// if currentValue is first element of a toggle/tap structure the currentValue is set to
        /// &lt;toggle/tap variable> or &lt;NOT toggle/tap variable>
        /// </summary>
        /// <returns>true if the current value is toggle/tap variable</returns>
        private bool InsertToggleTapPlaceholder(IPropertyViewNode pn, ref object currentValue)
        {
            // Only this fixed marker string triggers the placeholder logic. Any other value
            // returns false and stays unchanged. currentValue must not be null, because Equals is
            // called on it.
            if (currentValue.Equals("{D139B76C-DEC6-4DCA-8E27-475A24B5E5C5}"))
            {
                // The bTapFalse flag is found from pn's grandparent, by going down through the
                // child ids Inputconfiguration, then Tap, then bTapFalse.
                IPropertyViewNode3 node = GetParentN(pn, 2) as IPropertyViewNode3;
                IPropertyViewNode3 inputConfigurationNode = null;
                IPropertyViewNode3 tapNode = null;
                IPropertyViewNode3 bTapFalseNode = null;
                if (node != null)
                {
                    for (int i = 0; i < node.ChildCount; i++)
                    {
                        inputConfigurationNode = ((IPropertyViewNode2)node).GetChild(i) as IPropertyViewNode3;
                        if (inputConfigurationNode != null && inputConfigurationNode.GetId().Equals("Inputconfiguration"))
                            break;
                    }
                }
                if (inputConfigurationNode != null)
                {
                    for (int i = 0; i < inputConfigurationNode.ChildCount; i++)
                    {
                        tapNode = ((IPropertyViewNode2)inputConfigurationNode).GetChild(i) as IPropertyViewNode3;
                        if (tapNode != null && tapNode.GetId().Equals("Tap"))
                            break;
                    }
                }
                if (tapNode != null)
                {
                    for (int i = 0; i < tapNode.ChildCount; i++)
                    {
                        bTapFalseNode = ((IPropertyViewNode2)tapNode).GetChild(i) as IPropertyViewNode3;
                        if (bTapFalseNode != null && bTapFalseNode.GetId().Equals("bTapFalse"))
                            break;
                    }
                }

                // This code has to be updated if other toggle/tap variables had been added to the toggle configurations
                if (bTapFalseNode != null)
                {
                    // The flag's DataObject is cast to bool. true selects the NOT placeholder, and
                    // false selects the plain one.
                    if ((bool)bTapFalseNode.Item.DataObject)
                        currentValue = "<NOT toggle/tap variable>";
                    else
                        currentValue = "<toggle/tap variable>";
                    // A returned true makes HandleBaseTypeChange rebuild the property tree.
                    return true;
                }
            }
            return false;
        }

        private object HandleBaseTypeChangeForTransparencyValue(object ElemColor, object transparencyValue)
        {          
            uint uColor = 0;
            uint uTransparency = 0;
            ColorValueTypes bRet = ColorValueTypes.IntAsColor;
            NamedStyleColor namedStyle = null;
            NamedStyleFont namedFont = null;
            ColorFontView cfv = null;
            object[] array = null;


            object old = ElemColor;
            object oldColorTemp;
            // ElemColor must not be null, and an ArrayList must have at least one entry, because
            // both are dereferenced here. Only the first entry of a list is used.
            if (ElemColor.GetType() == typeof(ArrayList))
            {
                oldColorTemp = ((ArrayList)ElemColor)[0];
            }
            else
            {
                oldColorTemp = ElemColor;
            }
            // Each branch takes the ARGB value out of one supported color form and remembers that
            // form in bRet, so the result can be rebuilt in the same form.
            if (oldColorTemp.GetType() == typeof(uint))
            {
                uColor = Convert.ToUInt32(oldColorTemp);
                bRet = ColorValueTypes.IntAsColor;
            }
            else if (oldColorTemp.GetType() == typeof(Color))
            {
                uColor = (uint)((Color)oldColorTemp).ToArgb();
                bRet = ColorValueTypes.ColorAsColor;
            }
            else if (oldColorTemp.GetType() == typeof(NamedStyleColor))
            {
                // here only to remember previous type
                namedStyle = ((NamedStyleColor)oldColorTemp);
                uColor = (uint)namedStyle.OriginalColor.ToArgb();
                bRet = ColorValueTypes.NamedStyleColorAsColor;
            }
            else if (oldColorTemp.GetType() == typeof(NamedStyleFont))
            {
                // this should not happen, there is first a default color which will be converted...
                namedFont = ((NamedStyleFont)oldColorTemp); ;
                // For a named font, the nested Color member decides the form. It can be a uint, a
                // Color or a NamedStyleColor.
                object o = namedFont.Color;
                if (o.GetType() == typeof(uint))
                {
                    uColor = Convert.ToUInt32(o);
                    bRet = ColorValueTypes.NamedStyleFontColorAsInt;
                }
                else if (o.GetType() == typeof(Color))
                {
                    uColor = (uint)((Color)o).ToArgb();
                    bRet = ColorValueTypes.NamedStyleFontColorAsColor;
                }
                else if (o.GetType() == typeof(NamedStyleColor))
                {
                    // here only to remember previous type
                    namedStyle = ((NamedStyleColor)o);
                    uColor = (uint)namedStyle.OriginalColor.ToArgb();
                    bRet = ColorValueTypes.NamedStyleFontColorAsNamedStyleColor;
                }
            }
            else if (oldColorTemp.GetType() == typeof(ColorFontView))
            {
                // this should not happen, there is first a default color which will be converted...
                cfv = ((ColorFontView)oldColorTemp);
                uColor = (uint)cfv.Color.ToArgb();
                bRet = ColorValueTypes.NamedStyleFontColorAsColorFontView;
            }
            else if (oldColorTemp.GetType() == typeof(object[]))
            {
                // remember to return it in the same type
                array = ((object[])oldColorTemp);
                bRet = ColorValueTypes.ColorAsNamedColor;
                // For an object[] only the first entry holds the color. On return that entry is
                // replaced with a Color, even if it held a uint before.
                if (array[0].GetType() == typeof(uint))
                {
                    uColor = Convert.ToUInt32(array[0]);
                }
                else if (array[0].GetType() == typeof(Color))
                {
                    uColor = (uint)((Color)array[0]).ToArgb();
                }
            }

            // The RGB bits are kept and the old alpha byte is dropped, so the transparency value
            // fully replaces the existing alpha.
            uColor = uColor & 0x00FFFFFF;
            // The transparency is placed into the top byte. Values above 255 lose their upper bits
            // in the shift, so 256 gives an alpha of 0.
            uTransparency = Convert.ToUInt32(transparencyValue);
            uTransparency <<= 24;
            uColor = uColor | uTransparency;
            
            // An ElemColor form that matches none of the branches keeps the default IntAsColor and
            // a color of 0, so the result is a uint that holds only the transparency in its top
            // byte.
            if (bRet == ColorValueTypes.IntAsColor)
            {
                old = uColor;
            }
            else if (bRet == ColorValueTypes.ColorAsColor)
            {
                old = Color.FromArgb((int)(uColor));
            }
            else if (bRet == ColorValueTypes.NamedStyleColorAsColor)
            {
                if (namedStyle != null)
                {
                    // A new NamedStyleColor is created with the same canonical name. The original
                    // named color is left unchanged.
                    NamedStyleColor NamedStyle = new NamedStyleColor(Color.FromArgb((int)(uColor)), (string)namedStyle.CanonicalName);
                    old = NamedStyle;
                }
 
            }
            else if (bRet == ColorValueTypes.NamedStyleFontColorAsInt)
            {
                if (namedFont != null)
                {
                    // The named font, the ColorFontView and the object[] are changed in place and
                    // returned, so the object passed in already holds the new color.
                    namedFont.Color = Color.FromArgb((int)(uColor));
                    old = namedFont;
                }

            }
            else if (bRet == ColorValueTypes.NamedStyleFontColorAsColor)
            {
                if (namedFont != null)
                {
                    namedFont.Color = Color.FromArgb((int)(uColor));
                    old = namedFont;
                }

            }
            else if (bRet == ColorValueTypes.NamedStyleFontColorAsNamedStyleColor)
            {
                if (namedFont != null)
                {
                    if (namedStyle != null)
                    {
                        NamedStyleColor s = (NamedStyleColor)new NamedStyleColor(Color.FromArgb((int)(uColor)), (string)namedStyle.CanonicalName);
                        namedFont.Color = s;
                        old = namedFont.Color;
                    }
                }

            }
            else if (bRet == ColorValueTypes.NamedStyleFontColorAsColorFontView)
            {
                if (cfv != null)
                {
                    cfv.Color = Color.FromArgb((int)(uColor));
                    old = cfv;
                }

            }
            else if (bRet == ColorValueTypes.ColorAsNamedColor)
            {
                if (array != null)
                {
                    array[0] = Color.FromArgb((int)uColor);
                    old = array;
                }
            }

            // For an ArrayList input, the rebuilt first entry is returned, not the list. The
            // caller converts it back through its wrapper where needed.
            return old;
        }

        /// <summary>
        /// Maps the fixed internal identifiers of basic shapes to readable names. Any other
        /// identifier, including null, is returned unchanged.
        /// </summary>
        private static string GetCanonicalSubelementName(string stName)
        {
            if (stName == "VISU_ST_RECTANGLE")
                return "Rectangle";
            else if (stName == "VISU_ST_ROUNDRECT")
                return "Rounded Rectangle";
            else if (stName == "VISU_ST_CIRCLE")
                return "Ellipse";
            else if (stName == "VISU_PT_POLYGON")
                return "Polygon";
            else if (stName == "VISU_PT_POLYLINE")
                return "Polyline";
            else if (stName == "VISU_PT_POLYBEZIERS")
                return "Curve";
            else
                return stName;
        }

        /// <summary>
        /// Keeps only the first member in _memberList whose Id equals id. If there are no
        /// duplicates, the list stays unchanged.
        /// </summary>
        private void RemoveDuplicateIds(long id)
        {
            int iFound = 0;
            List<IVisualElemMember> veMembers2Remove = new List<IVisualElemMember>();
            // The duplicates are collected first and removed afterwards, so the list is not
            // changed while the index loop runs over it.
            for (int i = 0; i < _memberList.Count; i++)
            {
                IVisualElemMember ivem = _memberList[i];
                if (ivem.Id == id)
                {
                    if (iFound > 0) // Erstes gefundenes Element behalten, alle weiteren entfernen
                        veMembers2Remove.Add(ivem);
                    iFound++;
                }
            }
            // Each collected member is removed with Remove, one call for each duplicate found.
            foreach (IVisualElemMember ivem2Remove in veMembers2Remove)
                _memberList.Remove(ivem2Remove);
        }

        #endregion
    }
}
