/*
 * Supplies a generic diff viewer for task objects: the factory accepts ITaskObject2 types that
 * have no embedded types and hands the shared viewer a TaskDiffContentProvider. The provider
 * builds matching trees for the left and right task from label nodes, value leaves and list nodes
 * for POUs and for each parameter kind, and each leaf can carry an assign delegate that writes its
 * value into a modifiable task. The viewer asks CanAcceptSingle and AcceptSingle per node pair;
 * these record value changes, list insertions and deletions in a modifications table, and Finish
 * with commit applies them to the left object and stores it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TaskEditor
{
	[TypeGuid("{676FF53A-3635-4B9A-A31E-3D64EAE60A83}")]
	class TaskDiffViewerFactory : IEmbeddedDiffViewerFactory
	{
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Embedded object types count as absent when they are null or empty; a null objectType
			// is rejected.
			return objectType != null && typeof(ITaskObject2).IsAssignableFrom(objectType) && (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
		}

		public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
			IDiffGenericViewer viewer = APEnvironment.CreateGenericDiffView();
			TaskDiffContentProvider provider = new TaskDiffContentProvider(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);
			// The provider's ParentViewer is not assigned here, yet GetParent asserts it is
			// non-null, so it has to be set before any selection is judged.
			viewer.Initialize(provider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
			return viewer;
		}
	}

	internal class TaskDiffContentProvider : IDiffGenericContentProvider
	{
		//---fields------------------------------------------------------------
		private IDiffGenericViewer _parent;
		/// <summary>
		/// Collects accepted modifications until Finish applies them to the left object.
		/// </summary>
		private readonly IDiffGenericModificationsTable _changes;
		private readonly int _leftProjectHandle;
		private readonly Guid _leftObjectGuid;
		private readonly int _rightProjectHandle;
		private readonly Guid _rightObjectGuid;

		//---constructor-------------------------------------------------------
		public TaskDiffContentProvider(int leftProjectHandle, Guid leftObjectGuid, int rightProjectHandle, Guid rightObjectGuid)
		{
			_leftProjectHandle = leftProjectHandle;
			_leftObjectGuid = leftObjectGuid;
			_rightProjectHandle = rightProjectHandle;
			_rightObjectGuid = rightObjectGuid;
			_changes = APEnvironment.CreateDiffModificationsTable();
		}

		//---methods-----------------------------------------------------------
		public IDiffGenericViewer ParentViewer
		{
			get
			{
				return _parent;
			}
			set
			{
				_parent = value;
			}
		}

		public void Finish(bool commit)
		{
			if (commit && IsDirty())
			{
				IObject obj = null;
				// Nothing is written unless the caller commits and at least one modification was
				// accepted; once the object has been fetched for modifying, the finally block
				// stores it even if assigning the modifications throws.
				try
				{
					obj = GetLeftToModify();
					_changes.AssignModifications(obj);
				}
				finally
				{
					if (obj != null)
					{
						APEnvironment.ObjectMgr.SetObject(obj.MetaObject, commit, this);
					}
				}
			}
		}

		private IObject GetLeftToModify()
		{
			return APEnvironment.ObjectMgr.GetObjectToModify(_leftProjectHandle, _leftObjectGuid).Object;
		}

		public IDiffGenericNode GetLeftTree()
		{
			return GetTree(_leftProjectHandle, _leftObjectGuid);
		}

		/// <summary>
		/// Walks a dotted path by reflection: for "Watchdog.Time" on a task it reads Watchdog, then
		/// recurses with "Time" on that object and sets it, converting the value with
		/// Convert.ChangeType to the property's type. Each segment must name a public property of
		/// the object reached so far.
		/// </summary>
		private static void SetPropertyValue(object o, string property, object value)
		{
			string[] segments = property.Split(new char[] { '.' });
			var prop = o.GetType().GetProperty(segments[0]);
			Debug.Assert(prop != null);
			if (segments.Length == 1)
			{
				prop.SetValue(o, Convert.ChangeType(value, prop.PropertyType), null);
			}
			else
			{
				SetPropertyValue(prop.GetValue(o, null), String.Join(".", segments.Skip(1).ToArray()), value);
			}
		}

		private static DiffNodeLabel CreateSetting(string label, object value, bool modifyable, Action<object, object> assign, Func<object, string> toString)
		{
			DiffNodeLabel result = new DiffNodeLabel(label);
			result.AddChild(new DiffNodeValue(value, modifyable, assign, toString));
			return result;
		}

		private static IDiffGenericNode CreatePropertySetting(string label, string property, object value, bool modifyable)
		{
			// The displayed text is the value's own ToString, and assigning routes through the
			// dotted property path.
			return CreateSetting(label, value, modifyable, (o, v) => SetPropertyValue(o, property, v), o => o.ToString());
		}

		private static IDiffGenericNode CreateSettingWithModifyableProperty(string label, string property, object value)
		{
			return CreatePropertySetting(label, property, value, true);
		}

		private static void SetPOUPropetyValue(string property, object _taskObject, object _pouObject, object value)
		{
			ITaskObject taskObject = (ITaskObject)_taskObject;
			IPouObject pouObject = (IPouObject)_pouObject;
			// The POU is matched by Id rather than by position, so the write lands on the matching
			// POU of the modifiable task even if the order differs; with no match nothing is set.
			for (int i = 0; i < taskObject.POUs.Count; i++)
			{
				if (taskObject.POUs[i].Id == pouObject.Id)
				{
					SetPropertyValue(taskObject.POUs[i], property, value);
					break;
				}
			}
		}

		private static IDiffGenericNode CreatePOUListNode(ITaskObject obj)
		{
			// The adapter factory gives list-level insert and delete access to the POUs of
			// whichever task object is being modified.
			DiffNodeList result = new DiffNodeList(Strings.DiffPOUs, o => new GenericListAdapter<IPouObjectList, IPouObject>(((ITaskObject)o).POUs));

			foreach (IPouObject pouObject in obj.POUs)
			{
				DiffListPOUNode pouNode = new DiffListPOUNode(pouObject.Name, pouObject);

				// Each lambda captures its own pouNode, declared inside the loop, and finds the
				// target POU by that node object's Id only when a value is assigned.
				pouNode.AddChild(CreateSetting(Strings.DiffPOUName, pouObject.Name, true, (o, v) => SetPOUPropetyValue("Name", o, pouNode.Object, v), null));
				pouNode.AddChild(CreateSetting(Strings.DiffPOUId, pouObject.Id, true, (o, v) => SetPOUPropetyValue("Id", o, pouNode.Object, v), null));
				pouNode.AddChild(CreateSetting(Strings.DiffPOUComment, pouObject.Comment, true, (o, v) => SetPOUPropetyValue("Comment", o, pouNode.Object, v), null));

				result.AddChild(pouNode);
			}
			return result;
		}

		private static IDiffGenericNode CreateParameterList(ITaskObject obj, ParameterType type)
		{
			// The switch picks the live list, an adapter factory for the modifiable copy and a
			// label for each parameter kind.
			string name = null;
			Func<IObject, IDiffGenericListModificationAdapter> adapterFactory = null;
			IParamInstanceList list = null;
			switch (type)
			{
				case ParameterType.CustomParameters:
					list = obj.CustomParameters;
					adapterFactory = o => new GenericListAdapter<IParamInstanceList, IParamInstance>(((ITaskObject)o).CustomParameters);
					name = Strings.DiffCustomParameters;
					break;
				case ParameterType.EventParameters:
					list = obj.EventParameters;
					adapterFactory = o => new GenericListAdapter<IParamInstanceList, IParamInstance>(((ITaskObject)o).EventParameters);
					name = Strings.DiffEventParameters;
					break;
				case ParameterType.IntervalParameters:
					list = obj.IntervalParameters;
					adapterFactory = o => new GenericListAdapter<IParamInstanceList, IParamInstance>(((ITaskObject)o).IntervalParameters);
					name = Strings.DiffIntervalParameters;
					break;
				case ParameterType.ExternalEventParameters:
					list = obj.ExternalEventParameters;
					adapterFactory = o => new GenericListAdapter<IParamInstanceList, IParamInstance>(((ITaskObject)o).ExternalEventParameters);
					name = Strings.DiffExternalEventParameters;
					break;
				case ParameterType.FreewheelingParameters:
					list = obj.FreewheelingParameters;
					adapterFactory = o => new GenericListAdapter<IParamInstanceList, IParamInstance>(((ITaskObject)o).FreewheelingParameters);
					name = Strings.DiffFreewheelingParameters;
					break;
				default:
					Debug.Fail(string.Format("Unknown parameter '{0}'!", Enum.GetName(typeof(ParameterType), type)));
					break;
			}

			DiffNodeList result = new DiffNodeList(name, adapterFactory);

			foreach (IParamInstance parameter in list)
			{
				DiffListObjectNode node = new DiffListObjectNode(parameter.Name, parameter);
				// The value leaf is created non-modifiable, so CanAcceptSingle rejects a simple
				// value pair on it.
				node.AddChild(CreateSetting(parameter.Name, parameter.Value, false, (o, v) => ((IParamInstance)o).Value = (string)v, o => ((IParamInstance)o).Name));
				result.AddChild(node);
			}
			return result;
		}

		/// <summary>
		/// Both sides are built by this method, so the left and right trees share one child order:
		/// task GUID, type, priority, interval unit, interval, watchdog group, event and external
		/// event, POU list, then one list per ParameterType value.
		/// </summary>
		private static IDiffGenericNode GetTree(int nProjLeft, Guid gdObjLeft)
		{
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjLeft, gdObjLeft);
			Debug.Assert(mo != null);
			ITaskObject5 renTaskObj = mo.Object as ITaskObject5;
			Debug.Assert(renTaskObj != null);

			DiffNodeLabel result = new DiffNodeLabel(renTaskObj.Name);
			// The task GUID is shown but has no assign delegate and is marked non-modifiable.
			result.AddChild(CreateSetting(Strings.DiffTaskGuid, renTaskObj.TaskGuid, false, null, null));
			result.AddChild(CreateSetting(Strings.DiffType, renTaskObj.KindOf, true, (o, v) => ((ITaskObject)o).KindOf = (KindOfTask)v, o => Common.KindofTaskToString((KindOfTask)o)));
			result.AddChild(CreateSettingWithModifyableProperty(Strings.DiffPriority, "Priority", renTaskObj.Priority));
			result.AddChild(CreateSettingWithModifyableProperty(Strings.DiffUnit, "IntervalUnit", renTaskObj.IntervalUnit));
			result.AddChild(CreateSettingWithModifyableProperty(Strings.DiffInterval, "Interval", renTaskObj.Interval));

			DiffNodeLabel watchdog = new DiffNodeLabel(Strings.DiffWatchdog);
			// Without a watchdog the group label is still added, but it has no children.
			if (renTaskObj.Watchdog != null)
			{
				watchdog.AddChild(CreateSetting(Strings.DiffEnabled, renTaskObj.Watchdog.Enabled, true, (o, v) =>
				{
					// Switching the watchdog off also sets time, unit and sensitivity to empty
					// strings in the modified task.
					var taskObj = o as ITaskObject;
					taskObj.Watchdog.Enabled = (bool)v;
					if (!taskObj.Watchdog.Enabled)
					{
						taskObj.Watchdog.Time = "";
						taskObj.Watchdog.TimeUnit = "";
						taskObj.Watchdog.Sensitivity = "";
					}
				}, o => o.ToString()));
				watchdog.AddChild(CreatePropertySetting(Strings.DiffWatchdogTime, "Watchdog.Time", renTaskObj.Watchdog.Time, true));
				watchdog.AddChild(CreatePropertySetting(Strings.DiffWatchdogTimeUnit, "Watchdog.TimeUnit", renTaskObj.Watchdog.TimeUnit, true));
				watchdog.AddChild(CreatePropertySetting(Strings.DiffWatchdogSensitivity, "Watchdog.Sensitivity", renTaskObj.Watchdog.Sensitivity, true));
			}
			result.AddChild(watchdog);

			result.AddChild(CreateSettingWithModifyableProperty(Strings.DiffTaskTypeEvent, "Event", renTaskObj.Event));
			result.AddChild(CreateSettingWithModifyableProperty(Strings.DiffTaskTypeExternal, "ExternalEvent", renTaskObj.ExternalEvent));

			result.AddChild(CreatePOUListNode(renTaskObj));
			// Enum.GetValues returns the members in ascending value order, which gives both trees
			// the same list order.
			foreach (ParameterType type in Enum.GetValues(typeof(ParameterType)))
			{
				result.AddChild(CreateParameterList(renTaskObj, type));
			}
			return result;
		}

		public IDiffGenericNode GetRightTree()
		{
			return GetTree(_rightProjectHandle, _rightObjectGuid);
		}

		#region accept

		private bool IsSimpleValueModification(IDiffGenericNodePair selection)
		{
			Debug.Assert(selection != null);
			return selection.Left is IDiffGenericNodeWithSimpleValue && selection.Right is IDiffGenericNodeWithSimpleValue;
		}

		public bool CanAcceptSingle(IDiffGenericNodePair selection)
		{
			// A value pair is acceptable unless the left leaf is a DiffNodeValue marked
			// non-modifiable, while labels and other pairs present on both sides are refused. A
			// node missing on the left is acceptable when the parent pair has a left node to
			// insert into, and a node present only on the left is acceptable when the parent pair
			// has a right node; for example, a POU that exists only on the right needs the left
			// POU list to exist.
			if (IsSimpleValueModification(selection))
			{
				var value = selection.Left as DiffNodeValue;
				return value == null || value.Modifyable;
			}
			if (selection.Left is DiffNodeLabel)
			{
				return false;
			}
			if (selection.Left != null && selection.Right != null)
			{
				return false;
			}
			if (selection.Left == null)
			{
				return GetParent(selection).Left != null;
			}
			return GetParent(selection).Right != null;
		}

		private IDiffGenericNodePair GetParent(IDiffGenericNodePair selection)
		{
			Debug.Assert(selection != null);
			IDiffGenericViewer parent = ParentViewer;
			Debug.Assert(parent != null);
			return parent.GetParentNode(selection);
		}

		private IDiffGenericListNode GetParentListNode(IDiffGenericNodePair selection)
		{
			Debug.Assert(selection != null);
			IDiffGenericNodePair parentSelection = GetParent(selection);
			Debug.Assert(parentSelection != null);
			IDiffGenericListNode parentNode = parentSelection.Left as IDiffGenericListNode;
			Debug.Assert(parentNode != null);
			return parentNode;
		}

		public bool AcceptSingle(IDiffGenericNodePair selection)
		{
			Debug.Assert(CanAcceptSingle(selection));
			// Member nodes on both sides are taken as a value change and return true, plain value
			// pairs return false, a left-only member becomes a deletion from the parent list, and
			// a right-only member becomes an insertion into it, both returning true.
			IDiffGenericListMemberNode leftMember = selection.Left as IDiffGenericListMemberNode;
			IDiffGenericListMemberNode rightMember = selection.Right as IDiffGenericListMemberNode;
			if (leftMember != null && rightMember != null)  // could be only parameter value changes
			{
				_changes.AcceptValueModification(selection);
				return true;
			}
			if (IsSimpleValueModification(selection))
			{
				_changes.AcceptValueModification(selection);
				return false;
			}
			if (leftMember != null)
			{
				IDiffGenericListNode parentSelection = GetParentListNode(selection);
				_changes.AcceptDeletionFromList(parentSelection, leftMember);
				return true;
			}
			if (rightMember != null)
			{
				// For this case CanAcceptSingle required the parent's left node, and
				// GetParentListNode uses that left node as the list to insert into.
				IDiffGenericListNode parentSelection = GetParentListNode(selection);
				_changes.AcceptInsertionToList(parentSelection, rightMember);
				return true;
			}
			// Reached when no branch matched; Debugger.Break signals a debugger before false is
			// returned.
			Debugger.Break();
			return false;
		}

		public bool IsDirty()
		{
			return _changes.IsDirty();
		}

		#endregion
	}

	internal class DiffNodeValue : IDiffGenericNode, IDiffGenericNodeWithSimpleValue
	{
		private readonly Func<object, string> _toString;
		private readonly object _value;
		private readonly bool _modifyable;
		private readonly Action<object, object> _assign;

		public DiffNodeValue(object value, bool modifyable, Action<object, object> assign, Func<object, string> toString)
		{
			_value = value;
			_toString = toString;
			_modifyable = modifyable;
			_assign = assign;
		}

		#region IDiffGenericNodeWithSimpleValue members

		public IList<IDiffGenericNode> ChildNodes
		{
			get
			{
				return new IDiffGenericNode[0];
			}
		}

		/// <summary>
		/// Two value leaves match when both values are null or when the right value Equals the left
		/// one; boxed 5 and boxed 5 match, but a boxed int 5 and a boxed long 5 do not, and a
		/// non-value node never matches.
		/// </summary>
		public bool EqualsFlat(IDiffGenericNode other)
		{
			DiffNodeValue right = other as DiffNodeValue;
			if (right != null && right.Value == null)
			{
				return _value == null;
			}
			return right != null && right.Value.Equals(_value);
		}

		public Icon Icon
		{
			get
			{
				return null;
			}
		}

		public string GetString()
		{
			// A supplied toString delegate takes precedence and receives the raw value; otherwise
			// null or whitespace text is replaced by Strings.DiffValueEmpty, so an empty watchdog
			// time shows that placeholder.
			if (_toString != null)
			{
				return _toString(_value);
			}
			string result = _value != null ? _value.ToString() : null;
			if (string.IsNullOrWhiteSpace(result))
			{
				result = Strings.DiffValueEmpty;
			}
			return result;
		}

		#endregion

		public void AssignValue(IObject modifiableObject, object value)
		{
			// Leaves built without an assign delegate, such as the task GUID, ignore assignment.
			if (_assign != null)
			{
				_assign(modifiableObject, value);
			}
		}

		public object Value
		{
			get
			{
				return _value;
			}
		}

		public bool Modifyable
		{
			get
			{
				return _modifyable;
			}
		}
	}

	internal class DiffNodeLabel : IDiffGenericNode
	{
		private LList<IDiffGenericNode> _children;
		private readonly string _label;

		public DiffNodeLabel(string label)
		{
			_children = new LList<IDiffGenericNode>();
			_label = label;
		}

		#region IDiffGenericNode members

		public IList<IDiffGenericNode> ChildNodes
		{
			get
			{
				return _children;
			}
		}

		public bool EqualsFlat(IDiffGenericNode other)
		{
			DiffNodeLabel right = other as DiffNodeLabel;
			// Labels match by text alone, so EqualsFlat returns false for two task roots whose
			// names differ.
			return right != null && right.GetString() == _label;
		}

		public string GetString()
		{
			return _label;
		}

		public Icon Icon
		{
			get
			{
				return null;
			}
		}

		internal void AddChild(IDiffGenericNode node)
		{
			Debug.Assert(node != null);
			_children.Add(node);
		}

		#endregion
	}
}
