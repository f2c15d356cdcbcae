/*
 * Delegate for the table visual element. It sets default members on creation and keeps per-column
 * template subelements and the main element in step. A type initializer maps the CRC32 of two
 * text-related template paths, for each column index 0 to 99, to the expanded path.
 * BeforeGetSubElements uses that table to copy matching values from each template subelement into
 * the main element, and pushes the main element's text variable down into the subelement.
 * NotifySubElementMemberChanged copies the text variable back up when it changes in a subelement.
 * A template subelement counts as active only when the main element's matching ".Selected" member
 * is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;


using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Objects.XmlPersistence;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem.Table;

namespace PELTELOR.ElreVia.VisualElem.Table
{
    [TypeGuid("{BC2A4FA5-14BB-4918-8204-CD9A59198925}")]
    public sealed class VisualTableElemDelegate : IVisualElemDelegate, IVisualElemDelegateNotifySubElements
    {
        /// <summary>
        /// Maps CRC32 Id to expanded path: 100 columns times 2 paths gives 200 entries.
        /// Hashtable.Add would throw, failing the type initializer, if two expanded paths shared a
        /// CRC32.
        /// </summary>
        private static readonly Hashtable IDS_TO_COPY;
        /// <summary>
        /// Template members of columns at index 100 or higher have no entry and so are never
        /// copied.
        /// </summary>
        private static readonly int MAX_COUNT_COLUMNS = 100;

        /// <summary>
        /// Pfade auf Column[]-Knoten, die kopiert werden sollen.
        /// </summary>
        private static readonly string[] PATHS_TO_COPY = new string[]
            {
                "Columns.Column.[{0}].Template.m_pTextChanges..pVarText",
                "Columns.Column.[{0}].Template.m_StaticTexts.pstText"
            };

        /// <summary>
        /// Id of the text-variable member; NotifySubElementMemberChanged compares incoming member
        /// Ids against it.
        /// </summary>
        private static readonly long TEXT_VARIABLE_CRC = Utilities.CalculateCrc32(TreeBuilder.TEXT_VARIABLE_PATTERN);

        static VisualTableElemDelegate()
        {
            string stCurrentPath = null;
            long lCurrenId = 0;

            IDS_TO_COPY = new Hashtable();
            for (int iColIdx = 0; iColIdx < MAX_COUNT_COLUMNS; ++iColIdx)
            {
                for (int iPathIdx = 0; iPathIdx < PATHS_TO_COPY.Length; ++iPathIdx)
                {
                    // Example: column 7 and the second pattern give
                    // "Columns.Column.[7].Template.m_StaticTexts.pstText".
                    stCurrentPath = string.Format(PATHS_TO_COPY[iPathIdx], iColIdx); 
                    lCurrenId = Utilities.CalculateCrc32(stCurrentPath);
                    IDS_TO_COPY.Add(lCurrenId, stCurrentPath);
                }
            }
        }

        #region IVisualElemDelegate Members

        public VisualTableElemDelegate()
            : base()
        {
        }

        public void AfterCreate(IVisualElemMemberProvider visualElemMemberProvider)
        {
            // Makes sure the "Columns" member exists, created with a null initial value if
            // missing.
            visualElemMemberProvider.GetVisualElemMember("Columns", true, null);

            // Seit VisuElems V3.5.5 wurde die Default-Größe nicht verwendet
            // 805159 DataAreaTable: Standardgröße wird nicht übernommen
            IVisualElem17 visualElem17 = visualElemMemberProvider as IVisualElem17;

            // Size defaults are skipped only for an element named "ComboBoxTable" when the current
            // version is at or above the one checked; every other element gets 130 by 230.
            bool bInitSize = true;
            if (visualElem17 != null)
            {
                if ((Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 5, 0))
                    && ("ComboBoxTable".Equals(visualElem17.ElementName)))
                {
                    // 806746 V3.5.10: Default-Werte für DropDown-Liste und Medienliste, ComboBox, (Tableelement)
                    bInitSize = false;
                }
            }

            if (bInitSize)
            {
                SetDefaultValue(visualElemMemberProvider, "m_StaticPosition.iHeight", 130);
                SetDefaultValue(visualElemMemberProvider, "m_StaticPosition.iWidth", 230);
            }

            SetDefaultValue(visualElemMemberProvider, "ShowRowHeader", true);
            SetDefaultValue(visualElemMemberProvider, "ShowColumnHeader", true);
            SetDefaultValue(visualElemMemberProvider, "RowHeight", 20);
            SetDefaultValue(visualElemMemberProvider, "ScrollbarSize", 20);
            SetDefaultValue(visualElemMemberProvider, "RowHeaderWidth", 40);
            SetDefaultValue(visualElemMemberProvider, "FirstRowIndex", 0);
            SetDefaultValue(visualElemMemberProvider, "m_StaticColors.NormalColors.dwFillColor", 0xFFD4D0C8);
        }

        public void AfterDeserialize(ITypeNodeTree typeNodeTree,
            IVisualElemMemberProvider visualElemMemberProvider)
        {
            ITypeNode typeNodeColumns = null;

            if (typeNodeTree != null)
            {
                ITypeNode[] typeNodes = typeNodeTree.TypeNodes;
                bool bFound = false;
                int index = 0;
                if ((typeNodes != null) && (typeNodes.Length > 0))
                {
                    while ((!bFound) && (index < typeNodes.Length))
                    {
                        if (typeNodes[index].Attributes.HasAttribute("TableColumns"))
                        {
                            typeNodeColumns = typeNodes[index];
                            bFound = true;
                        }
                        else
                        {
                            ++index;
                        }
                    }
                }
            }
        }

        private void SetDefaultValue(IVisualElemMemberProvider visualElemMemberProvider,
            string stPath, object initValue)
        {
            // The value is assigned whenever a member comes back, so an existing member is
            // overwritten with the default as well, not only a newly created one.
            IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(stPath, true, initValue);
            if (member != null)
            {
                member.Value = initValue;
            }
        }

        public Hashtable AfterCreatePropertyTree(Hashtable subelements, Guid guidOwningObject,
            Hashtable htObject2PropertyViewNode, IVisualElem caller)
        {
            // A caller that is not a GenericVisualElem is passed on as null.
            GenericVisualElem visualElem = null;
            if (caller is GenericVisualElem)
            {
                visualElem = caller as GenericVisualElem;
            }
            return TreeBuilder.Instance.InsertInputNodes(htObject2PropertyViewNode,
                guidOwningObject, subelements, visualElem);
        }

        public void BeforeGetSubElements(Hashtable subelements, IVisualElem callingElem)
        {
            object subelement = null;
            string stSubElemKey = null;
            GenericVisualElem genericVisualElemSub = null;
            // Direct cast: a calling element that is not a GenericVisualElem throws
            // InvalidCastException.
            GenericVisualElem genericVisualElem = (GenericVisualElem)callingElem;
            IVisualElemMember elementMemberSub = null;
            VisualElemMemberList visualElemMemberListSub = null;
            Hashtable htVisualElemMembersSub = null;

            foreach (Object obj in subelements.Keys)
            {
                subelement = subelements[obj];

                object textVariableValue = null;
                IVisualElemMember textVariableMember = null;
                if (obj is string && subelement is GenericVisualElem)
                {
                    stSubElemKey = (string)obj;
                    genericVisualElemSub = (GenericVisualElem)subelement;

                    visualElemMemberListSub = genericVisualElemSub.VisualElemMemberList;
                    // Indexes the subelement's members by Id for the lookup below; two members
                    // with the same Id would make Add throw.
                    htVisualElemMembersSub = new Hashtable();
                    foreach (IVisualElemMember vemSub in visualElemMemberListSub)
                    {
                        htVisualElemMembersSub.Add(vemSub.Id, vemSub);
                    }

                    visualElemMemberListSub = genericVisualElem.VisualElemMemberList;
                    foreach (IVisualElemMember vem in visualElemMemberListSub)
                    {
                        // A main-element member is updated only if the subelement has a member
                        // with the same Id and that Id is one of the copied template paths.
                        if (htVisualElemMembersSub.ContainsKey(vem.Id)
                            && IDS_TO_COPY.ContainsKey(vem.Id))
                        {
                            elementMemberSub = (IVisualElemMember)htVisualElemMembersSub[vem.Id];
                            if (elementMemberSub.Value != null)
                            {
                                if (elementMemberSub.Value is string)
                                {
                                    // Empty strings are not copied, so an empty template text does
                                    // not blank the main value. Non-null values of other types are
                                    // always copied.
                                    if (!string.IsNullOrEmpty((string)elementMemberSub.Value))
                                    {
                                        vem.Value = elementMemberSub.Value;
                                    }
                                }
                                else
                                {
                                    vem.Value = elementMemberSub.Value;
                                }
                            }
                        }
                    }

                    // Example: key "Columns.Column.[2].Template" reads
                    // "Columns.Column.[2].Template.<pattern>" from the main element. That value is
                    // then given to the subelement's own text-variable member, which is created if
                    // missing. A null main value leaves an existing subelement value untouched.
                    textVariableMember = callingElem.GetVisualElemMember(FullTextVariablePath(stSubElemKey));
                    if (textVariableMember != null)
                    {
                        textVariableValue = textVariableMember.Value;
                    }

                    textVariableMember = genericVisualElemSub.GetVisualElemMember(TreeBuilder.TEXT_VARIABLE_PATTERN,
                        true, textVariableValue);
                    if (textVariableValue != null && textVariableMember != null)
                    {
                        textVariableMember.Value = textVariableValue;
                    }
                }
            }
        }

        public bool NeedsAfterSerialize()
        {
            return true;
        }

        public void AfterSerialize(ITypeNodeTree typeNodeTree,
            IVisualElemMemberProvider visualElemMemberProvider)
        {
            AfterDeserialize(typeNodeTree, visualElemMemberProvider);
        }

        public object GetAdditionalData(Object whichData,
            IVisualElemMemberProvider visualElemMemberProvider)
        {
            object val = null;
            if (whichData != null && whichData is string)
            {
                // Only these two keys are answered. Both read the array information member without
                // creating it, and return null when it is missing or holds another type.
                if ("ArrayVarType".Equals(whichData) ||
                    "OriginalArrayBounds".Equals(whichData))
                {
                    IVisualElemMember eventMember = visualElemMemberProvider.GetVisualElemMember(
                        ComplexPropertyChangeListener.DataArrayComplexPropertyChangeListener.ARRAY_TYPE_MEMBER, false, null);
                    Merge.DataVariableInformation eventValue = null;
                    if (eventMember != null && eventMember.Value != null &&
                        eventMember.Value is Merge.DataVariableInformation)
                    {
                        eventValue = (Merge.DataVariableInformation)eventMember.Value;
                        if ("ArrayVarType".Equals(whichData))
                        {
                            val = eventValue.DataArrayType;
                        }
                        else if ("OriginalArrayBounds".Equals(whichData))
                        {
                            val = eventValue.ArrayBounds;
                        }
                    }
                }
            }
            return val;
        }

        public IInputEvent[] GetInternalInputEvents(Hashtable subelements, IVisualElem callingElem)
        {
            IInputEvent[] results = null;
            IInputEvent[] events = null;
            GenericVisualElem gve = null;
            List<IInputEvent> listOfEvents = new List<IInputEvent>();

            // Collects the input events of every GenericVisualElem subelement in Hashtable order.
            // The result is an empty array, never null, when there are none.
            foreach (Object obj in subelements.Values)
            {
                if (obj is GenericVisualElem)
                {
                    gve = (GenericVisualElem)obj;
                    events = gve.InputConfiguration.InputEvents;
                    if (events != null && events.Length > 0)
                    {
                        listOfEvents.AddRange(events);
                    }
                }
            }

            results = new IInputEvent[listOfEvents.Count];
            listOfEvents.CopyTo(results);

            return results;
        }

        public bool IsSubelementActive(IVisualElem element, IVisualElem subElement)
        {
            bool bIsSubelementActive = true;

            // Subelements whose instance name lacks ".Template" are always active. Example:
            // "Columns.Column.[3].Template" checks "Columns.Column.[3].Selected" on the main
            // element; a missing, null or non-bool value makes it inactive.
            int iPosition = subElement.InstanceName.IndexOf(".Template");
            if (!(iPosition < 0))
            {
                string stTemplateName = subElement.InstanceName.Substring(0, iPosition);
                string stMemberSelectedPath = stTemplateName + ".Selected";

                IVisualElemMember selectedMember = element.GetVisualElemMember(stMemberSelectedPath);
                bIsSubelementActive = false;
                if (selectedMember != null && selectedMember.Value != null
                    && selectedMember.Value is bool)
                {
                    bIsSubelementActive = true == (bool)selectedMember.Value;
                }
            }

            return bIsSubelementActive;
        }

        #endregion

        #region IVisualElemDelegateNotifySubElements Members

        public void NotifySubElementMemberChanged(IVisualElem mainElem, IVisualElem subElem,
            long lMemberId)
        {
            // Both elements are checked for null and then cast directly to GenericVisualElem;
            // other implementations throw InvalidCastException.
            if (mainElem == null)
                throw new ArgumentNullException("mainElem");
            if (subElem == null)
                throw new ArgumentNullException("subElem");

            GenericVisualElem genericVisualElemMain = (GenericVisualElem)mainElem;
            GenericVisualElem genericVisualElemSub = (GenericVisualElem)subElem;
           
            // Only the text-variable member is propagated; changes to any other member Id are
            // ignored.
            if (lMemberId == TEXT_VARIABLE_CRC)
            {
                foreach (DictionaryEntry de in genericVisualElemMain.SubElements)
                {
                    if (de.Key is string && (de.Value is IVisualElem))
                    {
                        IVisualElem ve = (IVisualElem)de.Value;

                        // The subelement's key is found by reference identity. Its value is copied
                        // into "<key>.<pattern>" of the main element only if that member already
                        // exists there, and the loop ends at the first match.
                        if (object.ReferenceEquals(ve,subElem))
                        {
                            System.Diagnostics.Debug.Assert((string)de.Key == subElem.InstanceName,
                                "(string)de.Key == subElem.InstanceName");

                            IVisualElemMember memberMain = genericVisualElemMain.GetVisualElemMember(
                                FullTextVariablePath((string)de.Key));
                            VisualElemMemberList vemListSub
                                = (VisualElemMemberList)genericVisualElemSub.MemberList;

                            if (memberMain != null)
                            {
                                IVisualElemMember memberSub = vemListSub.GetVisualElemMemberByTypeNodeId(lMemberId);

                                System.Diagnostics.Debug.Assert(memberSub != null,
                                    "memberSub != null");
                                memberMain.Value = memberSub.Value;
                            }
                        
                            break;
                        }
                    }
                }
            }
        }

        private string FullTextVariablePath(string stSubElemKey)
        {
            // Joins a subelement key and the text-variable pattern with a dot, matching how
            // BeforeGetSubElements and NotifySubElementMemberChanged address the main element's
            // copy.
            return String.Format("{0}.{1}", stSubElemKey, TreeBuilder.TEXT_VARIABLE_PATTERN);
        }

        #endregion


    }
}
