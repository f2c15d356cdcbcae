/*
 * Represents one property of a visual element in the diff tree, built from a property-view node.
 * The constructor takes the displayed value from one of three sources: the item's object wrapper,
 * which may also supply a child subtree; input-action data, for which it also builds an
 * input-action list node from a snippet tree; or the plain data object. For properties whose type
 * carries a critical-node attribute, init passes record values in the content provider under a key
 * made of element type name, Id and property path. A later non-init pass compares the recorded
 * values. GetString and AssignValue both prefer a value accepted in the modifications table over
 * the stored value. AssignValue pushes the chosen value into the element found by Id through
 * PropertiesChanged.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ProjectCompare;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
	internal sealed class PropertyValueNode : VisualDiffNodeBase, IDiffVisualNodeWithSimpleValue, IDiffGenericNodeWithAttribute
	{
		private readonly IDiffGenericModificationsTable _modificationsTable;
		/// <summary>
		/// Its Item supplies the value, the object wrapper and the type tag; the node itself is
		/// passed as the owner when assigning.
		/// </summary>
		private IPropertyViewNode3 _node;
		/// <summary>
		/// Set only when Item.Tag is an ITypeNode; supplies the attributes and CompletePath used
		/// for the critical check and HasAttribute.
		/// </summary>
		private ITypeNode _typeNode;
		/// <summary>
		/// Subtree built from the object wrapper or from the input-action snippet provider; its
		/// icon and string are used for display.
		/// </summary>
		private IDiffGenericNode _diffNode;
		/// <summary>
		/// Set only in the input-action branch and exposed through ListNode; it is not added as a
		/// child here.
		/// </summary>
		private IDiffGenericListNode _listNode;

        /// <summary>
        /// Element Id, used to find the element on assignment and as part of the critical-property
        /// key.
        /// </summary>
        private int _iId;
		private object _value;

        private bool _bHasCriticalNodeAttribute;

		/// <summary>
		/// bInit chooses between recording critical values and comparing them; bEmptyValue clears
		/// _value only after any recording, so the provider still holds the real value.
		/// </summary>
		internal PropertyValueNode(IDiffGenericContentProviderBase provider, IDiffGenericModificationsTable modificationsTable, IVisualObject visualObject, IPropertyViewNode3 node, IVisualElem visualElem, int iId, bool bInit, bool bEmptyValue)
			: base(provider)
		{
			_modificationsTable = modificationsTable;

            VisualDiffContentProvider contentProvider = Provider as VisualDiffContentProvider;

            _node = node;
            _iId = iId;

            if (_node.Item.Tag != null && _node.Item.Tag is ITypeNode)
                _typeNode = _node.Item.Tag as ITypeNode;

			if (node.Item.ObjectWrapper != null)
			{
				if (node.Item.ObjectWrapper is IPropertyViewObjectWrapperGenericDiffTree)
				{
					// The wrapper's subtree children become this node's children, and _value is
					// still taken from the wrapper's StandardObject below.
					_diffNode = ((IPropertyViewObjectWrapperGenericDiffTree)node.Item.ObjectWrapper).GetTree(provider, this);
					foreach (IDiffGenericNode childNode in _diffNode.ChildNodes)
					{
						AddChild(childNode);
					}
				}
				_value = node.Item.ObjectWrapper.StandardObject;
			}
            else if (node.Item.DataObject != null && node.Item.DataObject is IInputActionData)
            {
                IInputActionData inputActionData = node.Item.DataObject as IInputActionData;
                IVisualElem inputActionVisualElem = inputActionData.VisualElem;                
                // Defaults to the given Id but switches to the Id of the action's own element when
                // that element is IVisualElem6.
                int elementId = iId;
                if (inputActionVisualElem != null && inputActionVisualElem is IVisualElem6)
                {
                    elementId = ((IVisualElem6)inputActionVisualElem).Id;
                }

                // Element Id, event number and action number identify which input action the
                // snippet tree covers.
                InputActionFromVisualElemDiffSnippetContext snippetContext = new InputActionFromVisualElemDiffSnippetContext(elementId, inputActionData.EventNr, inputActionData.ActionNr);

                IDiffGenericSnippetProvider snippetProvider = null;

                if (_provider is VisualDiffContentProvider)
                    snippetProvider = ((VisualDiffContentProvider)_provider).InputActionsFromVisuElementDiffSnippetProvider;

                _diffNode = snippetProvider.GetTree(visualObject, snippetContext);

                // The list node carries the same element Id, event and action numbers so that its
                // own list merge can locate the action list later.
                VisualInputActionListDiffNode listNode = new VisualInputActionListDiffNode(provider, "Input Action", null, elementId, inputActionData.EventNr, inputActionData.ActionNr);
                foreach (IDiffGenericNode childNode in _diffNode.ChildNodes)
                {
                    listNode.AddChild(childNode);
                }

                _listNode = listNode;

                _value = node.Item.DataObject;
            }
            else
            {
                _value = node.Item.DataObject;
            }

            if (_typeNode != null && contentProvider.HasCriticalNodeAttribute(_typeNode.Attributes))
            {
                // For example, type name "Button", Id 12 and path "Text" concatenate to
                // "Button12Text".
                String nodeKey = visualElem.TypeName + iId + _typeNode.CompletePath;

                // The first init pass for a key stores under the key itself and any later one
                // under the key plus "_Right"; which side is stored first depends on the order of
                // construction.
                if (bInit)
                {
                    if (!contentProvider.HasElementProperty(nodeKey))
                    {
                        contentProvider.AddElementProperty(nodeKey, _value);
                    }
                    else // the right side value is stored already -> store left side
                    {
                        contentProvider.AddElementProperty(nodeKey + "_Right", _value); 
                    }
                }
                else
                {
                    // Non-init pass: the flag is set only when a "_Right" entry exists and differs
                    // from the plain entry.
                    Object storedValue = contentProvider.GetElementProperty(nodeKey);

                    if (contentProvider.HasElementProperty(nodeKey + "_Right"))
                    {
                        Object rightSideValue = contentProvider.GetElementProperty(nodeKey + "_Right");

                        if (storedValue is string && rightSideValue is string)
                        {
                            // Two strings are compared with the culture-sensitive, case-sensitive
                            // String.Compare; other values use Object.Equals, so two nulls count
                            // as equal.
                            if (String.Compare((String)storedValue, (String)rightSideValue) != 0)
                            {
                                _bHasCriticalNodeAttribute = true;
                            }
                        }
                        else if (!Object.Equals(storedValue, rightSideValue))
                        {
                            _bHasCriticalNodeAttribute = true;
                        }
                    }
                }
            }

            // An emptied node then shows "" and assigns null unless the modifications table holds
            // an accepted value.
            if (bEmptyValue)
            {
                _value = null;
            }
		}

        /// <summary>
        /// True only after a non-init pass found differing recorded values for this property.
        /// </summary>
        internal Boolean HasCriticalNodeAttribute
        {
            get { return _bHasCriticalNodeAttribute; }
        }

        internal IDiffGenericListNode ListNode
        {
            get { return _listNode; }
        }

		/// <summary>
		/// Compares child lists pairwise and assumes the second list is at least as long as the
		/// first. Every child that has children of its own is descended into, and any mismatch
		/// found there makes the lists unequal.
		/// </summary>
		private Boolean HasEqualsFlatChilds(IList<IDiffGenericNode> childNodes1, IList<IDiffGenericNode> childNodes2)
		{
			for (int i = 0; i < childNodes1.Count; i++)
			{
				if (!childNodes1[i].EqualsFlat(childNodes2[i]))
				{
					return false;
				}

				// Child counts must match before descending, since the recursion indexes the
				// second list by the first list's positions.
				if (childNodes1[i].ChildNodes.Count != childNodes2[i].ChildNodes.Count)
				{
					return false;
				}

				if (childNodes1[i].ChildNodes.Count > 0)
				{
					if (!HasEqualsFlatChilds(childNodes1[i].ChildNodes, childNodes2[i].ChildNodes))
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Nodes of other types never match. With children, only the subtrees are compared and the
		/// own string is ignored; without children, the display strings, including any accepted
		/// values, decide.
		/// </summary>
		public override Boolean EqualsFlat(IDiffGenericNode other_)
		{
			PropertyValueNode other = other_ as PropertyValueNode;
			if (other == null)
			{
				return false;
			}

			if (ChildNodes.Count != other.ChildNodes.Count)
			{
				return false;
			}

			if (ChildNodes.Count > 0)
			{
				return HasEqualsFlatChilds(ChildNodes, other.ChildNodes);				
			}

			return GetString() == other.GetString();
		}

		/// <summary>
		/// Taken from the subtree node when one was built, otherwise null.
		/// </summary>
		public override Icon Icon
		{
			get
			{
				if (_diffNode != null)
				{
					return _diffNode.Icon;
				}

				return null;
			}
		}
			
		/// <summary>
		/// A value accepted in the modifications table overrides the stored value for display.
		/// </summary>
		public override String GetString()
		{
			Object effectiveValue;
			if (_modificationsTable.TryGetAcceptValue(this, out effectiveValue))
			{
				return GetString(effectiveValue);
			}

			return GetString(_value);
		}

		/// <summary>
		/// Checks in order: null gives "", a variable with conversion gives "Variable, Conversion",
		/// a wrapper with a subtree gives the subtree's string, and anything else gives ToString.
		/// </summary>
		private String GetString(Object effectiveValue)
		{
			if (effectiveValue == null)
			{
				return "";
			}

			if (effectiveValue is IVariableWithConversion)
			{
				return ((IVariableWithConversion)(effectiveValue)).Variable + ", " + ((IVariableWithConversion)(effectiveValue)).Conversion;
			}
			else if (_node.Item.ObjectWrapper != null)
			{
				if (_diffNode != null)
				{
					return _diffNode.GetString();
				}
                
                _node.Item.ObjectWrapper.StandardObject.ToString();
			}

			return effectiveValue.ToString();
		}

        #region IDiffGenericNodeWithSimpleValue Members

        /// <summary>
        /// Forwards with bUseGivenValue false, so an accepted value from the modifications table
        /// takes precedence over _value.
        /// </summary>
        public void AssignValue(IObject modifiableObject, Object value)
        {
            AssignValue(modifiableObject, value, false);
        }

        /// <summary>
        /// The single value in the list is either the accepted value (when bUseGivenValue is false
        /// and one exists) or _value.
        /// </summary>
        public void AssignValue(IObject modifiableObject, Object value, bool bUseGivenValue)
        {
            IVisualObject visualObject = modifiableObject as IVisualObject;
            System.Diagnostics.Debug.Assert(visualObject != null, "vo != null");

            // The owner-node array and the values list pair up by position for PropertiesChanged.
            IPropertyViewNode[] ownerNode = new IPropertyViewNode[] { _node };
            ArrayList values = new ArrayList();

            Object valueToBeAssigned;

            if(!bUseGivenValue && _modificationsTable.TryGetAcceptValue(this, out valueToBeAssigned))
                values.Add(valueToBeAssigned);
            else
                values.Add(_value);            

            IVisualElem visualElem = Utilities.FindElementById(_iId, visualObject.VisualElemList);    
            
            // The property root node is requested before PropertiesChanged, through the
            // diff-specific call when the element implements IVisualElem18.
            IVisualElem18 ve18 = (visualElem as IVisualElem18);

            if (ve18 != null)
                ve18.GetPropertyRootNodeForDiff();
            else
                 visualElem.GetPropertyRootNode();

            visualElem.PropertiesChanged(ownerNode, values);
        }

        public Object Value
        {
            get
            {
                return _value;
            }
        }
        
        #endregion #region IDiffGenericNodeWithSimpleValue Members


        #region IDiffNodeWithTypeAttributes Members

        /// <summary>
        /// False when there is no type node or it has no attributes.
        /// </summary>
        public bool HasAttribute(string stAttribute)
        {
            return ((_typeNode != null) && (_typeNode.Attributes != null) && (_typeNode.Attributes.HasAttribute(stAttribute)));
        }

        #endregion #region IDiffNodeWithTypeAttributes Members
    }
}
