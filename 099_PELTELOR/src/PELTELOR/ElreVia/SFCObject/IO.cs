/*
 * Models the pieces of a sequential function chart: steps, transitions, segments, branches, jumps,
 * macros, and an element list that raises events when it changes. Steps, segments and branches are
 * containers. Their typed Get/Insert/Append/Remove wrappers pass through to the base container and
 * cast with `as`. Steps and branches read and write typed values through mandatory attributes
 * keyed by GUIDs from SFCAttributeFactory. Each of the six element classes sends itself to its own
 * visitor method in Accept. After deserializing or cloning, segments repair their children's
 * parent ids and the element list raises ElementAdded again for its contents.
 */
using System.Runtime.InteropServices;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.SFCObject;

namespace PELTELOR.ElreVia.SFCObject
{
	//----------------------------------------------------
	//  Step
	//----------------------------------------------------
	// <IO Group="SFC">
	/// <summary>
	/// Represents a step in a sequential function chart.
	/// </summary>
	// </IO>
	[TypeGuid("{86EE92A2-D863-4136-BE27-82B36D84211C}")]
	[StorageVersion("3.3.0.0")]
	public class SFCStep : SFCContainer , ISFCStep2
	{
		// <IO Usage="Property"/>
		public ISFCAttribute MinTime { get { return GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_MINTIME); } }
		// <IO Usage="Property"/>
		public ISFCAttribute MaxTime { get { return GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_MAXTIME); } }
		// <IO Usage="Property"/>
		public ISFCAttribute MainAction { get { return GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_MAINACTION); } }
		// <IO Usage="Property"/>
		public ISFCAttribute EntryAction { get { return GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_ENTRYACTION); } }
		// <IO Usage="Property"/>
		public ISFCAttribute ExitAction { get { return GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_EXITACTION); } }
		// <IO Usage="Property"/>
		public bool InitStep
		{
			get 
			{
				// The attribute's value must be an IBoolValue. A value of any other type becomes
				// null through `as`, and the getter then throws instead of returning false.
				IBoolValue value = GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_INITSTEP).Value as IBoolValue;
                if (value == null)
                    throw new InvalidOperationException("Attribute InitStep is not of type BOOL");
				return value.TypedValue;
			}
			set 
			{
				// The setter writes into the existing value object in place, so the attribute
				// keeps the same value instance and only its TypedValue changes.
				IBoolValue bool_val = GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_INITSTEP).Value as IBoolValue;
				if (bool_val == null)
					throw new InvalidOperationException("Attribute InitStep is not of type BOOL");
				bool_val.TypedValue = value;
			}
		}
		// <IO Usage="Serializable">
        [DefaultSerialization("EmbeddedMainAction")]
        [StorageVersion("3.5.9.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected IObject _objEmbeddedMainAction = null;
        /// <summary>
        /// Like the main action field above, the entry and exit action objects start as null. Clone
        /// duplication gives a duplicated step its own copies instead of sharing the original's
        /// objects.
        /// </summary>
        [DefaultSerialization("EmbeddedEntryAction")]
        [StorageVersion("3.5.9.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected IObject _objEmbeddedEntryAction = null;
        [DefaultSerialization("EmbeddedExitAction")]
        [StorageVersion("3.5.9.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected IObject _objEmbeddedExitAction = null;
        /// <summary>
        /// The property lists start empty rather than null, which matches the empty-collection
        /// storage default. The matching getters therefore hand out a usable list even when nothing
        /// was stored.
        /// </summary>
        [DefaultSerialization("EmbeddedMainActionProperties")]
        [StorageVersion("3.5.9.0")]
        [StorageDefaultValueEmptyCollection]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected LList<IObjectProperty> _embeddedMainActionProperties = new LList<IObjectProperty>();
        [DefaultSerialization("EmbeddedEntryActionProperties")]
        [StorageVersion("3.5.9.0")]
        [StorageDefaultValueEmptyCollection]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected LList<IObjectProperty> _embeddedEntryActionProperties = new LList<IObjectProperty>();
        [DefaultSerialization("EmbeddedExitActionProperties")]
        [StorageVersion("3.5.9.0")]
        [StorageDefaultValueEmptyCollection]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected LList<IObjectProperty> _embeddedExitActionProperties = new LList<IObjectProperty>();
        // </IO>
		#region ISFCStep Member
		// <IO Usage="Property"/>
		public override string VariableName
		{
			get 
			{
				// The name is derived from the step's Name on every read, with no stored copy.
				// Renaming the step therefore changes the variable name right away.
				return Common.GetIdentifier(Name);
			}
		}

		// <IO Usage="Method"/>
		public override string GetVariableType(string stNamespace)
		{
			// This recurses once to get the bare type name. For example, "NS" gives "NS." +
			// "SFCStepType" = "NS.SFCStepType", while null or "" gives "SFCStepType".
			if(stNamespace != null && stNamespace.Length > 0)
				return stNamespace + "." + GetVariableType(null);
			return "SFCStepType";
		}

		// <IO Usage="Method"/>
		public ISFCActionAssociation GetActionAssociation(int idx)
		{
			// A child at this index that is not an ISFCActionAssociation comes back as null
			// instead of causing a cast exception.
			return Get(idx) as ISFCActionAssociation;
		}

		// <IO Usage="Method"/>
		public void InsertActionAssociation(int idx, ISFCActionAssociation aa)
		{
			// Action associations are stored as the step's own container children, using the same
			// storage as every other child.
			Insert(idx, aa);
		}

		// <IO Usage="Method"/>
		public void AppendActionAssociation(ISFCActionAssociation aa)
		{
			Append(aa);
		}

		// <IO Usage="Method"/>
		public void RemoveActionAssociation(int idx)
		{
			Remove(idx);
		}

		// <IO Usage="Property"/>
		public int ActionCount 
		{
			get 
			{
				// This is the container's total child count, so it counts every child of the step,
				// whatever its type.
				return Count;
			}
		}
		#endregion
		// <IO Usage="Method"/>
		public override void Accept(ISFCElementVisitor sfcvisitor)
		{
			sfcvisitor.VisitStep(this);
		}

		// <IO Usage="Method"/>
		public override IInputAssistantCategory[] GetInputAssistantCategories(Guid guidAttribute)
		{
			// The main, entry and exit action attributes offer action names, and the min and max
			// time attributes offer time values. Any other attribute GUID falls through to the
			// base class choice.
			if (guidAttribute == SFCAttributeFactory.GUID_ATTRIBUTE_MAINACTION
				|| guidAttribute == SFCAttributeFactory.GUID_ATTRIBUTE_ENTRYACTION
				|| guidAttribute == SFCAttributeFactory.GUID_ATTRIBUTE_EXITACTION)
				return SFCItem.INPUT_ASSISTANT_CATEGORIES_ACTIONS;
			if (guidAttribute == SFCAttributeFactory.GUID_ATTRIBUTE_MINTIME
				|| guidAttribute == SFCAttributeFactory.GUID_ATTRIBUTE_MAXTIME)
				return SFCItem.INPUT_ASSISTANT_CATEGORIES_TIMES;

			return base.GetInputAssistantCategories(guidAttribute);
		}
        /// <summary>
        /// These are plain accessors. Assigning stores the given object reference as it is, and
        /// that field is what gets serialized and cloned.
        /// </summary>
        public IObject EmbeddedMainAction
        {
            get { return _objEmbeddedMainAction; }
            set { _objEmbeddedMainAction = value; }
        }
        public IObject EmbeddedEntryAction
        {
            get { return _objEmbeddedEntryAction; }
            set { _objEmbeddedEntryAction = value; }
        }
        public IObject EmbeddedExitAction
        {
            get { return _objEmbeddedExitAction; }
            set { _objEmbeddedExitAction = value; }
        }
        /// <summary>
        /// This returns the live backing list rather than a copy. Edits made through it change what
        /// is stored and duplicated with the step.
        /// </summary>
        public IList<IObjectProperty> EmbeddedMainActionProperties
        {
            get { return _embeddedMainActionProperties; }
        }
        public IList<IObjectProperty> EmbeddedEntryActionProperties
        {
            get { return _embeddedEntryActionProperties; }
        }
        public IList<IObjectProperty> EmbeddedExitActionProperties
        {
            get { return _embeddedExitActionProperties; }
        }
	}

	//----------------------------------------------------
	//  Transition
	//----------------------------------------------------
	// <IO Group="SFC">
	/// <summary>
	/// Represents a Transition in a sequential function chart.
	/// </summary>
	// </IO>
	[TypeGuid("{4ECB29E8-A90A-4646-84AC-2FF54215AB29}")]
	[StorageVersion("3.3.0.0")]
	public class SFCTransition : SFCElement , ISFCTransition2
	{
		// <IO Usage="Serializable">
        [DefaultSerialization("VariableName")]
        [StorageVersion("3.4.0.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Reference)]
        protected string _stVariableName = null;
        /// <summary>
        /// The spare link has no serialization attribute, so it is not stored. On duplication it is
        /// copied by reference, so a duplicate points at the same linked transition.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference)]
        private ISFCTransition _sfcTransSpare = null;
        // </IO>
		#region ISFCTransition Member
        [DefaultSerialization("EmbeddedTransition")]
        [StorageVersion("3.5.9.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected IObject _objEmbeddedTransition = null;
        [DefaultSerialization("EmbeddedTransitionProperties")]
        [StorageVersion("3.5.9.0")]
        [StorageDefaultValueEmptyCollection]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected LList<IObjectProperty> _embeddedTransitionProperties = new LList<IObjectProperty>();
		/// <summary>
		/// Once a non-null link is set, VariableName follows the linked transition and ignores this
		/// transition's own _stVariableName.
		/// </summary>
		internal void SetSpareTransition(ISFCTransition sfcTransSpare)
		{
			_sfcTransSpare = sfcTransSpare;
		}
		// <IO Usage="Property"/>
		public override string VariableName
		{
			// The linked transition takes priority. If it exists its name is returned, even when
			// _stVariableName is set; otherwise the stored name is returned, which may be null.
			get 
			{
				// in case of a spare SFCtransition ask the original SFCTranistion for the VariablenName.
				if (_sfcTransSpare != null)
					return _sfcTransSpare.VariableName;
				return _stVariableName;
			}
		}

		/// <summary>
		/// This has no visible effect on VariableName while a spare transition is linked, because
		/// the getter checks the link first.
		/// </summary>
		internal void SetVariableName(string st)
		{
			_stVariableName = st;
		}
		#endregion
		#region ISFCElement Member
		// <IO Usage="Method"/>
		public override void Accept(ISFCElementVisitor sfcvisitor)
		{
			sfcvisitor.VisitTransition(this);
		}

		// <IO Usage="Method"/>
		public override string GetVariableType(string stNamespace)
		{
			// A transition's variable is always BOOL, and the namespace argument is ignored,
			// unlike SFCStep which qualifies its type name.
			return "BOOL";
		}

		// <IO Usage="Property"/>
		public override IInputAssistantCategory[] InputAssistantCategories 
		{
			get {return INPUT_ASSISTANT_CATEGORIES_TRANS;}
		}
        public IObject EmbeddedTransition
        {
            get { return _objEmbeddedTransition; }
            set { _objEmbeddedTransition = value; }
        }
        public IList<IObjectProperty> EmbeddedTransitionProperties
        {
            get { return _embeddedTransitionProperties; }
        }
		#endregion
	}

	//----------------------------------------------------
	//  SFCSegment
	//----------------------------------------------------
	// <IO Group="SFC">
	/// <summary>
	/// Represents a segment in a sequential function chart.
	/// </summary>
	// </IO>
	[TypeGuid("{F1DB7F6F-4774-46a6-AD9B-A94414F875FC}")]
	[StorageVersion("3.3.0.0")]
	public class SFCSegment : SFCContainer , ISFCSegment
	{
		// <IO Usage="Method"/>
		public ISFCSegmentElement GetElement(int idx)
		{
			// A child that is not an ISFCSegmentElement yields null instead of throwing.
			return Get(idx) as ISFCSegmentElement;
		}

		// <IO Usage="Method"/>
		public void InsertElement(int idx, ISFCSegmentElement elem)
		{
			Insert(idx, elem);
		}

		// <IO Usage="Method"/>
		public void AppendElement(ISFCSegmentElement elem)
		{
			Append(elem);
		}

		// <IO Usage="Method"/>
		public void RemoveElement(int idx)
		{
			Remove(idx);
		}

		// <IO Usage="Property"/>
		public int ElementCount 
		{
			get 
			{
				// This is the base container's Count, so it includes every child of the segment.
				return Count;
			}
		}
		// <IO Usage="Method"/>
		public override void Accept(ISFCElementVisitor sfcvisitor)
		{
			sfcvisitor.VisitSegment(this);
		}

		/// <summary>
		/// Walks all children and checks that each child's IdParent equals this segment's Id. When
		/// a debugger is attached, a mismatch first breaks into it and reports an error. A
		/// mismatched child is then corrected only if it is an SFCItem; other implementations keep
		/// their wrong IdParent.
		/// </summary>
		private void CheckConsistency()
		{
			for (int i = 0; i < ElementCount; i++)
			{
				ISFCSegmentElement elem = GetElement(i);
				if (elem.IdParent != Id)
				{
					// Without a debugger, the mismatch is corrected silently with no message.
					if (System.Diagnostics.Debugger.IsAttached)
					{
						System.Diagnostics.Debugger.Break();
						string errMsg = string.Format(
							"Inconsistency detected!\r\n\r\nThe SFC segment element with Id {0} has wrong IdParent value of {1}.\r\nExpect value is {2}",
							elem.Id, elem.IdParent, Id
							);
						APEnvironment.MessageService.Error(errMsg, "InconsistencyWrongIdParent");
					}
					SFCItem item = elem as SFCItem;
					if (item != null)
						item.IdParent = this.Id;
				}
			}
		}
		public override void AfterDeserialize()
		{
			// The base class runs first so the children are restored before their parent ids are
			// checked.
			base.AfterDeserialize();
			CheckConsistency();
		}
		public override void AfterClone()
		{
			// Clones are checked too, because a cloned segment may get a new Id while its copied
			// children still hold the old one.
			base.AfterClone();
			CheckConsistency();
		}
	}

	//----------------------------------------------------
	//  Branch
	//----------------------------------------------------
	// <IO Group="SFC">
	/// <summary>
	/// Represents a Branch in a sequential function chart.
	/// </summary>
	// </IO>
	[TypeGuid("{E221B778-BB8F-44ba-8A6A-F796287D4E62}")]
	[StorageVersion("3.3.0.0")]
	public class SFCBranch : SFCContainer , ISFCBranch
	{
		#region ISFCBranch Member

		// <IO Usage="Property"/>
		public bool Parallel 
		{
			get 
			{
				// This follows the same rule as SFCStep.InitStep: a Parallel attribute whose value
				// is not an IBoolValue throws rather than reading as false.
				IBoolValue value = GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_PARALLEL).Value as IBoolValue;
				if (value == null)
					throw new InvalidOperationException("Attribute Parallel is not of type BOOL");
				return value.TypedValue;
			}
			set 
			{
				IBoolValue bool_val = GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_PARALLEL).Value as IBoolValue;
				if (bool_val == null)
					throw new InvalidOperationException("Attribute Parallel is not of type BOOL");
				bool_val.TypedValue = value;
			}
		}

		// <IO Usage="Method"/>
		public ISFCSegment GetSegment(int idx)
		{
			// A child that is not an ISFCSegment yields null.
			return Get(idx) as ISFCSegment;
		}

		// <IO Usage="Method"/>
		public void InsertSegment(int idx, ISFCSegment segment)
		{
			Insert(idx, segment);
		}

		// <IO Usage="Method"/>
		public void AppendSegment(ISFCSegment segment)
		{
			Append(segment);
		}

		// <IO Usage="Method"/>
		public void RemoveSegment(int idx)
		{
			Remove(idx);
		}

		// <IO Usage="Property"/>
		public int SegmentCount 
		{
			get 
			{
				// This counts all container children, so it equals the segment count only while
				// every child is a segment.
				return Count;
			}
		}
		#endregion
		// <IO Usage="Method"/>
		public override void Accept(ISFCElementVisitor sfcvisitor)
		{
			sfcvisitor.VisitBranch(this);
		}
	}

	//----------------------------------------------------
	//  Jump
	//----------------------------------------------------
	// <IO Group="SFC">
	/// <summary>
	/// Represents a jump in a sequential function chart.
	/// </summary>
	// </IO>
	[TypeGuid("{7E39AC27-154F-419a-A255-6A6CF37D5ED0}")]
	[StorageVersion("3.3.0.0")]
	public class SFCJump : SFCElement , ISFCJump
	{
		#region ISFCItemItem
		// <IO Usage="Method"/>
		public override void Accept(ISFCElementVisitor sfcvisitor)
		{
			sfcvisitor.VisitJump(this);
		}

		// <IO Usage="Property"/>
		public override IInputAssistantCategory[] InputAssistantCategories 
		{
			get {return INPUT_ASSISTANT_CATEGORIES_JUMPS;}
		}
		#endregion
	}

	//----------------------------------------------------
	//  Macro
	//----------------------------------------------------
	// <IO Group="SFC">
	/// <summary>
	/// Represents a macro in a sequential function chart.
	/// </summary>
	// </IO>
	[TypeGuid("{AB40CF8E-1FE8-43b9-AAC3-2242E32C7F9E}")]
	[StorageVersion("3.3.0.0")]
	public class SFCMacro : SFCElement , ISFCMacro
	{
		#region ISFCMacro Members

		// <IO Usage="Method"/>
		public ISFCSegment GetSegment()
		{
			// Returns the macro's own segment object, not a copy, so changes made to it change the
			// macro.
			return _segment;
		}

		#endregion
		#region ISFCItem Members

		public override long Id
		{
			get
			{
				return base.Id;
			}
			// Setting the Id also sets the inner segment's IdParent, which keeps the macro-segment
			// link consistent. For example, setting Id to 42 gives _segment.IdParent = 42, read
			// back through the Id getter after the base has stored the value.
			set
			{
				base.Id = value;
				_segment.IdParent = Id;
			}
		}
		// <IO Usage="Method"/>
		public override void Accept(ISFCElementVisitor sfcvisitor)
		{
			sfcvisitor.VisitMacro(this);
		}
		#endregion
		// <IO Usage="Serializable">
        [DefaultSerialization("Segment")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected SFCSegment _segment = new SFCSegment();
		// </IO>
	}

	//----------------------------------------------------
	//  SFCElementList
	//----------------------------------------------------
	/// <summary>
	/// A list of SFC elements.
	/// </summary>
	// <IO Group="SFC">
	[TypeGuid("{587D6556-CFE6-4e76-9CC9-FC0DAF0C8C29}")]
	[StorageVersion("3.3.0.0")]
	public class SFCElementList : GenericObject2 ,  IEnumerable
	{
		/// <summary>
		/// The handler fields stay null until the first subscription, which is why the On… methods
		/// check for null before invoking.
		/// </summary>
		private WeakMulticastDelegate _ehElementAdded = null;
		private WeakMulticastDelegate	_ehElementRemoved = null;

		// <IO Usage="Method"/>
		public override void AfterClone()
		{
			// Cloned contents arrive without going through Insert, so ElementAdded is raised once
			// per element, in list order, to let listeners register them. ElementRemoved is not
			// raised.
			base.AfterClone ();
			// Fire ElementAdded for each element
			foreach (ISFCElement element in _innerList)
			{
				OnElementAdded(new SFCElementEventArgs(element));
			}
		}

		public override void AfterDeserialize()
		{
			// Deserialized contents are announced with ElementAdded the same way as cloned ones.
			base.AfterDeserialize();
			// Fire ElementAdded for each element
			foreach (ISFCElement element in _innerList)
			{
				OnElementAdded(new SFCElementEventArgs(element));
			}
		}
		// </IO>
		// <IO Usage="Serializable">
        [DefaultSerialization("InnerList")]
        [StorageVersion("3.3.0.0")]
		[StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        protected LList<ISFCElement> _innerList = new LList<ISFCElement>();
		// </IO>
		// <IO Usage="Property"/>
		public ISFCElement this[int nIndex]
		{
			// Assignment is a RemoveAt followed by an Insert at the same index. Listeners
			// therefore get ElementRemoved for the old element and then ElementAdded for the new
			// one.
			set
			{
				RemoveAt(nIndex);
				Insert(nIndex, value);
			}
			get
			{
				return (ISFCElement)_innerList[nIndex];
			}
		}
		// <IO Usage="Property"/>
		public int Count
		{
			get
			{
				return _innerList.Count;
			}
		}
		// <IO Usage="Method"/>
		public void CopyTo(ISFCElement[] array, int nIndex)
		{
			_innerList.CopyTo(array, nIndex);
		}
		// <IO Usage="Method"/>
		public void RemoveAt(int nIndex)
		{
			// The element is read before removal so the ElementRemoved event can carry it, and the
			// event fires only after the list has already changed.
			ISFCElement element = this[nIndex];
			Debug.Assert(element != null);

			_innerList.RemoveAt(nIndex);
			OnElementRemoved(new SFCElementEventArgs(element));
		}
		// <IO Usage="Method"/>
		public void Insert(int nIndex, ISFCElement element)
		{
			// Null is rejected before the list is touched, so no event fires and the contents stay
			// the same.
			if (element == null)
				throw new ArgumentNullException("element");

			_innerList.Insert(nIndex, element);

			OnElementAdded(new SFCElementEventArgs(element));
		}
		// <IO Usage="Method"/>
		public void Remove( long nId )
		{
			// When the Id is absent this does nothing. Only the first element with a matching Id
			// is removed.
			int index = this.IndexOf(nId);
			if (index >= 0)
				this.RemoveAt(index);
		}
		// <IO Usage="Method"/>
		public void Remove(ISFCElement element)
		{
			// Matching is by Id, not by reference. A different object that carries the same Id as
			// a listed element removes that listed element.
			int index = IndexOf(element);
			if (index >= 0)
				this.RemoveAt(index);
		}
		// <IO Usage="Method"/>
		public bool Contains( long nId )
		{
			return (this.IndexOf(nId) >= 0);
		}
		// <IO Usage="Method"/>
		public bool Contains(ISFCElement element)
		{
			return (IndexOf(element) >= 0);
		}
		// <IO Usage="Method"/>
		public void Clear()
		{
			// Elements are removed one at a time so each one raises ElementRemoved. Going
			// backwards keeps the remaining indices valid: with three elements the removals run at
			// indices 2, 1 and 0.
			for (int iElement = _innerList.Count  - 1; iElement >= 0; iElement--)
			{
				RemoveAt(iElement);
			}
		}
		// <IO Usage="Method"/>
		public int IndexOf(long nId)
		{
			// This is a linear scan that returns the first index whose element Id matches. It
			// returns -1 for an empty list or when no element matches.
			for (int idx = 0; idx < _innerList.Count; idx++)
			{
				if (this[idx].Id == nId)
					return idx;
			}
			return -1;
		}
		// <IO Usage="Method"/>
		public int IndexOf(ISFCElement element)
		{
			// A null element throws here, so Remove(ISFCElement) and Contains(ISFCElement) also
			// throw on null instead of reporting "not found".
			if (element == null)
				throw new ArgumentNullException("element");

			return IndexOf(element.Id);
		}
		// <IO Usage="Method"/>
		public int Add(ISFCElement element)
		{
			// The element is appended at the current end through Insert, so ElementAdded fires.
			// For example, with three elements present the new index returned is 3.
			int idx = Count;
			Insert(idx, element);
			return idx;
		}
		// <IO Usage="Method"/>
		public IEnumerator GetEnumerator()
		{
			// Enumeration reads the backing list directly and raises no events.
			return _innerList.GetEnumerator();
		}
		// <IO Usage="Event"/>
		public event SFCElementEventHandler ElementAdded
		{
			add { _ehElementAdded = WeakMulticastDelegate.CombineUnique(_ehElementAdded, value); }
			remove { _ehElementAdded = WeakMulticastDelegate.Remove(_ehElementAdded, value); }
		}
		// <IO Usage="Event"/>
		public event SFCElementEventHandler ElementRemoved
		{
			add { _ehElementRemoved = WeakMulticastDelegate.CombineUnique(_ehElementRemoved, value); }
			remove { _ehElementRemoved = WeakMulticastDelegate.Remove(_ehElementRemoved, value); }
		}
		// <IO Usage="Method"/>
		protected virtual void OnElementAdded(SFCElementEventArgs e)
		{
			// Handlers receive the list as sender and the event args, packed into an object array
			// for the weak delegate's Invoke.
			if (_ehElementAdded != null)
				_ehElementAdded.Invoke(new object[] { this, e });
		}

		// <IO Usage="Method"/>
		protected virtual void OnElementRemoved(SFCElementEventArgs e)
		{
			if (_ehElementRemoved != null)
				_ehElementRemoved.Invoke(new object[] { this, e });
		}
	}
	// </IO>
}
