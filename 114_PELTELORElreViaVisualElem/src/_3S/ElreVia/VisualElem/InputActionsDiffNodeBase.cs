/*
 * Builds the node tree that the diff view shows for a single input action. An InputActionDiffNode
 * finds the factory registered for the action's runtime type in a static table, which is filled on
 * first construction from the environment's factories, and lets that factory add its child nodes.
 * Text and category nodes pair up by class alone. Value-assignment nodes compare their stored
 * values and write a chosen value back into the modifiable object's action, which they locate
 * through the provider and the snippet context they captured. Every node keeps the provider it was
 * built for and exposes it as Provider.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Holds the ordered child list and the owning provider; subclasses decide how nodes are paired
	/// and what text they show.
	/// </summary>
	abstract class InputActionsDiffNodeBase : IDiffGenericNode, IDiffGenericNodeWithProvider
	{
		private readonly List<IDiffGenericNode> _children = new List<IDiffGenericNode>();
		protected readonly InputActionsDiffSnippetProviderBase _provider;

		protected InputActionsDiffNodeBase(InputActionsDiffSnippetProviderBase provider)
		{
			Debug.Assert(provider != null, "provider != null");
			_provider = provider;
		}

		/// <summary>
		/// Returns this so that additions can be chained; children keep their insertion order.
		/// </summary>
		internal InputActionsDiffNodeBase AddChild(IDiffGenericNode node)
		{
			Debug.Assert(node != null, "node != null");
			_children.Add(node);
			return this;
		}


		public IList<IDiffGenericNode> ChildNodes
		{
			get
			{
				return _children;
			}
		}

		/// <summary>
		/// No icon by default; only InputActionDiffNode overrides this, with its factory's small
		/// icon.
		/// </summary>
		public virtual Icon Icon
		{
			get
			{
				return null;
			}
		}

		public abstract bool EqualsFlat(IDiffGenericNode other);

		public abstract string GetString();

		public IDiffGenericContentProviderBase Provider
		{
			get { return _provider; }
		}
	}
	/// <summary>
	/// This is a sentinel node, making the behaviour of the content provider predictable: If GetString() or EqualFlat are
	/// called, the provider considered his task failed and was not able to perform a diff. In such a case an exception is raised.
	/// 
	/// <seealso cref="ElreVia.ProjectCompare.IDiffGenericContentProviderBase"/>
	/// <seealso cref="ElreVia.ProjectCompare.IDiffGenericNode"/>
	/// </summary>
	sealed class InputActionsSentinelNode : InputActionsDiffNodeBase
	{
		internal InputActionsSentinelNode(InputActionsDiffSnippetProviderBase provider)
			: base(provider)
		{
		}
		public override bool EqualsFlat(IDiffGenericNode other)
		{
			// must never be used for related nodes, since its child nodes represent related
			// nodes to the parent provider
			return false;
		}
		public override string GetString()
		{
			// No key/value implemented
			// Key and Value are set to GetString() if it not works (this is not possible here)
			throw new InvalidOperationException("InputActionsSentinelNode must not be used for displaying to the user");
		}
	}
	class InputActionDiffNode : InputActionsDiffNodeBase, IInputActionDiffGenericNode
	{
		/// <summary>
		/// Shared by all instances and keyed by concrete action type; it stays null until the first
		/// InputActionDiffNode is constructed.
		/// </summary>
		private static Dictionary<Type, IInputActionFactoryProvidingDiffGeneric> s_type2factory = null;
		private readonly string _actionName;
		private readonly Icon _icon;
		private int _virtualIndex;
		private readonly IInputAction _action;

		internal InputActionDiffNode(InputActionsDiffSnippetProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
			: base(provider)
		{
			Debug.Assert(action != null, "action != null");
			_action = action;
			if (null == s_type2factory)
				FillType2Factory();
			IInputActionFactoryProvidingDiffGeneric factory;
			// The lookup uses the exact runtime type. A type without a registered factory takes
			// the else branch and gets no icon and no children.
			if (s_type2factory.TryGetValue(action.GetType(), out factory))
			{
				_actionName = factory.Name;
				_icon = factory.SmallIcon;
				foreach (IDiffGenericNode child in factory.ProvideDiffNodes(_provider, ctx, action))
					AddChild(child);
			}
			else
			{
				_actionName = "Unknown type of inputaction";
				// doesn't seem to be a familiar inputaction implementation
			}
		}
		private void FillType2Factory()
		{
			s_type2factory = new Dictionary<Type, IInputActionFactoryProvidingDiffGeneric>();
			// Only factories that can provide diff nodes are registered. The key is the declared
			// action type when the factory offers one; otherwise a throwaway action is created
			// just to read its type. Dictionary.Add throws if two factories resolve to the same
			// type.
			foreach (IInputActionFactoryProvidingDiffGeneric factory in APEnvironment.CreateInputActionFactories().OfType<IInputActionFactoryProvidingDiffGeneric>())
			{
// IInputActionFactory2 -> GetActionType ba 3.5 s.11
				IInputActionFactory2 factory2 = factory as IInputActionFactory2;
				if (factory2 != null)
					s_type2factory.Add(factory2.GetActionType(), factory);
				else
					s_type2factory.Add(factory.CreateInputAction().GetType(), factory);
			}
		}

		/// <summary>
		/// Pairs action nodes by display name only, so all actions of unknown type match each other
		/// through their shared fixed name.
		/// </summary>
		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			InputActionDiffNode other = other_ as InputActionDiffNode;
			return other != null && other._actionName == _actionName;
		}

		public override Icon Icon
		{
			get
			{
				return _icon;
			}
		}

		public override string GetString()
		{
			return _actionName;
		}

		public IInputAction InputAction
		{
			get
			{
				return _action;
			}
		}

		public int VirtualIndex
		{
			get
			{
				return _virtualIndex;
			}
			set
			{
				_virtualIndex = value;
			}
		}
	}
	abstract class InputActionTextNode : InputActionsDiffNodeBase
	{
		private string _text;
		protected InputActionTextNode(InputActionsDiffSnippetProviderBase provider, string text)
			: base(provider)
		{
			Debug.Assert(text != null, "text != null");
			_text = text;
		}
		public override string GetString()
		{
			return _text;
		}

		/// <summary>
		/// Any node of exactly the same class matches, whatever its text, so two category nodes
		/// with different captions still pair up while each side shows its own text.
		/// </summary>
		public override bool EqualsFlat(IDiffGenericNode other)
		{
			return other != null && other.GetType() == GetType();
		}
	}
	class InputActionCategoryNode : InputActionTextNode
	{
		internal InputActionCategoryNode(InputActionsDiffSnippetProviderBase provider, string category)
			: base(provider, category)
		{
		}
	}
	abstract class InputActionModifiableDiffNodeBase : InputActionsDiffNodeBase
	{
		protected InputActionModifiableDiffNodeBase(InputActionsDiffSnippetProviderBase provider, IDiffGenericSnippetContext ctx)
			: base(provider)
		{
			Debug.Assert(ctx != null, "ctx != null");
			_ctx = ctx;
		}

		/// <summary>
		/// Resolves the action through the provider with the context captured at construction, so a
		/// write lands on the same action position within whichever object is passed in.
		/// </summary>
		protected IInputAction GetInputAction(IObject obj)
		{
			return _provider.GetInputAction(obj, _ctx);
		}

		protected readonly IDiffGenericSnippetContext _ctx;
	}
	abstract class InputActionSimpleValueAssignmentNodeBase : 
		InputActionModifiableDiffNodeBase,
		IDiffGenericNodeWithSimpleValue
	{
		internal InputActionSimpleValueAssignmentNodeBase(InputActionsDiffSnippetProviderBase provider, IDiffGenericSnippetContext ctx)
			: base(provider, ctx)
		{
		}

		#region IDiffGenericNodeWithSimpleValue implementation

		public abstract void AssignValue(IObject modifiableObject, object value);
		public abstract object Value { get; }

		#endregion IDiffGenericNodeWithSimpleValue implementation
	}

	class InputActionSimpleValueAssignmentNode : InputActionSimpleValueAssignmentNodeBase, IDiffGenericNodeWithSimpleValue
	{
		private InputActionValueAssignment _assignment;
		private object _value;
		internal InputActionSimpleValueAssignmentNode(InputActionsDiffSnippetProviderBase provider, IDiffGenericSnippetContext ctx, object value, InputActionValueAssignment assignment)
			: base(provider, ctx)
		{
			Debug.Assert(assignment != null, "assignment != null");
			_value = value;
			_assignment = assignment;
		}

		/// <summary>
		/// object.Equals treats two nulls as equal and compares boxed values by value, so 5 and 5
		/// match even though they are separate boxes.
		/// </summary>
		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			InputActionSimpleValueAssignmentNode other = other_ as InputActionSimpleValueAssignmentNode;
			return other != null && object.Equals(other._value, _value);
		}
		public override string GetString()
		{
			return GetString(_value);
		}
		/// <summary>
		/// A null value is shown as an empty string rather than raising an error.
		/// </summary>
		protected virtual string GetString(object value)
		{
			if (value == null)
				return String.Empty;
			return value.ToString();
		}
		/// <summary>
		/// The stored _value is not used here; the caller's value is written through the assignment
		/// delegate into the action found in modifiableObject.
		/// </summary>
		public override void AssignValue(IObject modifiableObject, object value)
		{
			IInputAction action = GetInputAction(modifiableObject);
			Debug.Assert(action != null, "action != null");
			_assignment(action, value);
		}

		public override object Value
		{
			get
			{
				return _value;
			}
		}
	}
	/// <summary>
	/// Only the displayed text changes; pairing still compares the raw values, so two values that
	/// format to the same text but differ in raw value do not match.
	/// </summary>
	class InputActionSimpleValueAssignmentNodeFormattable : InputActionSimpleValueAssignmentNode
	{
		private InputActionValueFormat _format;
		internal InputActionSimpleValueAssignmentNodeFormattable(InputActionsDiffSnippetProviderBase provider, IDiffGenericSnippetContext ctx, object value, InputActionValueAssignment assignment, InputActionValueFormat format)
			: base(provider, ctx, value, assignment)
		{
			Debug.Assert(format != null, "format != null");
			_format = format;
		}
		protected override string GetString(object value)
		{
			return _format(value);
		}
	}
}
