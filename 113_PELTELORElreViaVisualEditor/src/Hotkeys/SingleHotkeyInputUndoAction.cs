/*
 * Base for undo actions that touch one hotkey input. At construction it snapshots that input's id,
 * key name, modifiers, react-to-down flag, action, element id and access rights, taken either from
 * an editor node or from an IHotkeyInput. Subclasses read the snapshot through protected
 * properties and may change only the id. The action is stored as the result of its Clone(), and
 * the access-right list as the same reference.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	/// <summary>
	/// undo action for actions that just affect a single hotkey input
	/// </summary>
	public abstract class SingleHotkeyInputUndoAction
		:AbstractUndoAction
	{
		/// <summary>
		/// Both branches pass the node's current list, null included.
		/// </summary>
		protected SingleHotkeyInputUndoAction(HotkeysEditor editor, HotkeysNode node)
			:base(editor)
		{
			if(node==null)
				throw new ArgumentNullException("node");
			if(node.AccessRights != null)
				Initialize(node.Id, node.Key.CanonicalKeyName, node.Key.Modifiers, node.Key.ReactToDown, node.InputAction, node.ElementId, node.AccessRights);
			else
				Initialize(node.Id, node.Key.CanonicalKeyName, node.Key.Modifiers, node.Key.ReactToDown, node.InputAction, node.ElementId, null);
		}

		/// <summary>
		/// Only IHotkeyInput2 inputs carry access rights; plain inputs store null.
		/// </summary>
		protected SingleHotkeyInputUndoAction(HotkeysEditor editor, IHotkeyInput hotkeyOrg)
			:base(editor)
		{
			if(hotkeyOrg==null)
				throw new ArgumentNullException("hotkeyOrg");
			if(hotkeyOrg is IHotkeyInput2)
			{
				IHotkeyInput2 pHotkeyOrg2 = hotkeyOrg as IHotkeyInput2;
				Initialize(hotkeyOrg.Id, hotkeyOrg.Hotkey.CanonicalKeyName, hotkeyOrg.Hotkey.Modifiers, hotkeyOrg.Hotkey.ReactToKeyDown, hotkeyOrg.InputAction, hotkeyOrg.ElementId, pHotkeyOrg2.AccessRights);
			}
			else
				Initialize(hotkeyOrg.Id, hotkeyOrg.Hotkey.CanonicalKeyName, hotkeyOrg.Hotkey.Modifiers, hotkeyOrg.Hotkey.ReactToKeyDown, hotkeyOrg.InputAction, hotkeyOrg.ElementId, null);
		}

		/// <summary>
		/// A null action stays null; any other action is held as its clone.
		/// </summary>
		private void Initialize(long lId, string stCanonicalName, HotkeyModifiers modifiers, bool bReactToDown, IHotkeyAction action, int iElementId, List<IVisuAccessRightHotkeyInfo> AccessRights)
		{
			_lId = lId;
			_stNewCanonicalKeyName = stCanonicalName;
			_newModifiers = modifiers;
			_bNewReactToDown = bReactToDown;
			_newInputAction = (action == null)? null: (IHotkeyAction) action.Clone();
			_iElementId = iElementId;
			_accessRightsList = AccessRights;
		}

		protected long HotkeyInputId
		{
			get
			{
				return _lId;
			}
			// The only snapshot value a subclass can replace after construction.
			set
			{
				_lId = value;
			}
		}

		protected string NewCanonicalKeyName
		{
			get
			{
				return _stNewCanonicalKeyName;
			}
		}

		protected HotkeyModifiers NewKewModifiers
		{
			get
			{
				return _newModifiers;
			}
		}

		protected bool NewReactToKeyDown
		{
			get
			{
				return _bNewReactToDown;
			}
		}

		protected IHotkeyAction NewInputAction
		{
			get
			{
				return _newInputAction;
			}
		}

		protected int NewVisualizationElementId
		{
			get
			{
				return _iElementId;
			}
		}

		protected List<IVisuAccessRightHotkeyInfo> NewAccessRights
		{
			get{
				return _accessRightsList;
				}
		}
		#region members

		private long _lId;
		private string _stNewCanonicalKeyName;
		private HotkeyModifiers _newModifiers;
		private bool _bNewReactToDown;
		private IHotkeyAction _newInputAction;
		private int _iElementId;
		private List<IVisuAccessRightHotkeyInfo> _accessRightsList;
		#endregion
	}
}
