/*
 * Diff tree node standing for a hotkey's input action. On construction it asks the provider's
 * input-action provider for a tree of the given object and takes over that tree's child nodes, but
 * only when the hotkey's action is a standard action. When a merge replaces its child,
 * AssignChildReplacements finds the same hotkey by id in the config of the object being modified.
 * It then either clears that hotkey's action or builds a new standard action from the replacement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	internal sealed class HotkeyActionNode : HotkeyRelatedDiffNode, IDiffGenericNodeWithReplacableChildren
	{
		internal HotkeyActionNode(HotkeysDiffContentProvider provider, IHotkeyInput hotkey, IObject obj)
			: base(provider, hotkey)
		{
			System.Diagnostics.Debug.Assert(null != obj, "obj != null");

			// Other action kinds, or no action, give no children, so the node shows only its name.
			if(null != _hotkey.InputAction && _hotkey.InputAction is IExecuteStandardAction)
			{
				foreach(var c in _provider.InputActionProvider.GetTree(obj, new IdProvider(_hotkey.Id)).ChildNodes)
				{
					AddChild(c);
				}
			}
		}

		public override bool EqualsFlat(ProjectCompare.IDiffGenericNode other)
		{
			// Any two action nodes match flatly; what they hold lies only in their children.
			return (other is HotkeyActionNode);
		}

		public override string GetString()
		{
			return HotkeysStrings.Action_Name;
		}

		#region IDiffGenericNodeWithReplacableChildren Members

		public void AssignChildReplacements(IObject modifiableObject, IEnumerable<IDiffGenericChildReplacement> replacements)
		{
			System.Diagnostics.Debug.Assert(null != modifiableObject, "modifiableObject != null");
			System.Diagnostics.Debug.Assert(null != replacements, "replacements != null");

			var config = _provider.HotkeysConfig(modifiableObject);

			var hotkey = config.GetHotkey(_hotkey.Id);
			System.Diagnostics.Debug.Assert(null != hotkey, "hotkey != null");
			System.Diagnostics.Debug.Assert(1 == Fun.Count(replacements), "Fun.Count(replacements) == 1");

			var replacement = Fun.First(replacements);
			System.Diagnostics.Debug.Assert(null != replacement && 0 == replacement.ChildIndex, "replacement != null && replacement.ChildIndex == 0");
			if(null == replacement.Replacement)
			{
				hotkey.InputAction = null; // no action replacement
			}
			else
			{
				// A replacement that is not an input-action diff node leaves the hotkey's action
				// unchanged.
				var diff = replacement.Replacement as IInputActionDiffGenericNode;
				if(null != diff)
				{
					hotkey.InputAction = config.ActionFactory.CreateStandardAction(diff.InputAction);
				}
			}
		}

		#endregion

		private class IdProvider : IInputActionFromHotkeysDiffSnippetContext, IDiffGenericSnippetContext
		{
			private long _id;
			internal IdProvider(long id)
			{
				_id = id;
			}

			public long HotkeyId
			{
				get
				{
					return _id;
				}
			}
		}
	}
}
