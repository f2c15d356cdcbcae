/*
 * Defines undoable changes of a single setting. The generic base stores the new and the old value.
 * On Redo or Undo it fetches the object to modify, lets the subclass write the value, saves, and
 * refreshes the editor's option values. Each subclass only chooses the versioned interface
 * property or the content flag it writes.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// Changes one setting of the symbol configuration object from an old to a new value: Redo
	/// sets the new one, Undo the old one, each on the object to modify, and the editor's menu
	/// shows the setting again.
	/// </summary>
	internal abstract class SymbolConfigSettingOperation<T> : IUndoableAction
	{
		private readonly SymbolConfigEditor _editor;
		private readonly T _newValue;
		private readonly T _oldValue;

		protected SymbolConfigSettingOperation(SymbolConfigEditor editor, T newValue, T oldValue)
		{
			_editor = editor;
			_newValue = newValue;
			_oldValue = oldValue;
		}

		/// <summary>
		/// Subclasses cast to the interface version that owns the setting, so an object without
		/// that interface makes the cast throw.
		/// </summary>
		protected abstract void Apply(ISymbolConfigObject symbolConfigObject, T value);

		public string Description
		{
			get { return GetType().Name; }
		}

		public object Redo()
		{
			Set(_newValue);
			return null;
		}

		public object Undo()
		{
			Set(_oldValue);
			return null;
		}

		public bool Merge(IUndoableAction action)
		{
			// Never merged, so every toggle is one undo step.
			return false;
		}

		private void Set(T value)
		{
			// When no object is returned, nothing is applied, saved or refreshed.
			var symbolConfigObject = _editor.GetSymbolConfigObject(true);
			if (symbolConfigObject == null)
				return;
			Apply(symbolConfigObject, value);
			// The option values are refreshed only after the value has been applied and saved.
			_editor.Save(true);
			_editor.UpdateOptionValues();
		}

		/// <summary>Sets or clears a flag of the stored content feature flags.</summary>
		protected static void SetContentFlag(ISymbolConfigObject symbolConfigObject, Utilities.SymbolConfigContentFeatureFlags flag, bool bSet)
		{
			// The cast requires ISymbolConfigObject10. Setting ORs the flag's bits in and clearing
			// ANDs them out, leaving the other bits alone: with flags 5 and flag 4, setting keeps
			// 5 and clearing gives 1.
			var obj = (ISymbolConfigObject10)symbolConfigObject;
			if (bSet)
				obj.ContentFeatureFlags |= (int)flag;
			else
				obj.ContentFeatureFlags &= ~(int)flag;
		}
	}

	internal class PerformSetExportXmlCommentsOperation : SymbolConfigSettingOperation<bool>
	{
		internal PerformSetExportXmlCommentsOperation(SymbolConfigEditor editor, bool bNewValue, bool bOldValue)
			: base(editor, bNewValue, bOldValue)
		{
		}

		protected override void Apply(ISymbolConfigObject symbolConfigObject, bool value)
		{
			((ISymbolConfigObject5)symbolConfigObject).ExportCommentsInXML = value;
		}
	}

	internal class PerformSetSupportOPCUAOperation : SymbolConfigSettingOperation<bool>
	{
		internal PerformSetSupportOPCUAOperation(SymbolConfigEditor editor, bool newValue, bool oldValue)
			: base(editor, newValue, oldValue)
		{
		}

		protected override void Apply(ISymbolConfigObject symbolConfigObject, bool value)
		{
			((ISymbolConfigObject6)symbolConfigObject).SupportOPCUA = value;
		}
	}

	internal class PerformSetLayoutCalculatorAction : SymbolConfigSettingOperation<System.Guid>
	{
		internal PerformSetLayoutCalculatorAction(SymbolConfigEditor editor, System.Guid newGuid, System.Guid oldGuid)
			: base(editor, newGuid, oldGuid)
		{
		}

		protected override void Apply(ISymbolConfigObject symbolConfigObject, System.Guid value)
		{
			((ISymbolConfigObject8)symbolConfigObject).ClientSideLayoutCalculator = value;
		}
	}

	internal class PerformSetDirectIoAccessOperation : SymbolConfigSettingOperation<bool>
	{
		internal PerformSetDirectIoAccessOperation(SymbolConfigEditor editor, bool newIsChecked, bool oldIsChecked)
			: base(editor, newIsChecked, oldIsChecked)
		{
		}

		protected override void Apply(ISymbolConfigObject symbolConfigObject, bool value)
		{
			((ISymbolConfigObject9)symbolConfigObject).EnableDirectIoAccessSetting = value;
		}
	}

	internal class PerformSetNodeFlagsInXmlOperation : SymbolConfigSettingOperation<bool>
	{
		internal PerformSetNodeFlagsInXmlOperation(SymbolConfigEditor editor, bool newIsChecked, bool oldIsChecked)
			: base(editor, newIsChecked, oldIsChecked)
		{
		}

		protected override void Apply(ISymbolConfigObject symbolConfigObject, bool value)
		{
			SetContentFlag(symbolConfigObject, Utilities.SymbolConfigContentFeatureFlags.UseConfigurableNodeFlags, value);
		}
	}

	/// <summary>The call information in the XML: all content flags together.</summary>
	internal class PerformSetIncludeCallablesInXmlAction : SymbolConfigSettingOperation<bool>
	{
		internal PerformSetIncludeCallablesInXmlAction(SymbolConfigEditor editor, bool newIsChecked, bool oldIsChecked)
			: base(editor, newIsChecked, oldIsChecked)
		{
		}

		protected override void Apply(ISymbolConfigObject symbolConfigObject, bool value)
		{
			// Sets or clears every bit of FullCoverBitMask at once, so unchecking also clears
			// whichever other flags that mask includes.
			SetContentFlag(symbolConfigObject, Utilities.SymbolConfigContentFeatureFlags.FullCoverBitMask, value);
		}
	}

	internal class PerformSetIncludeCallablesAction : SymbolConfigSettingOperation<bool>
	{
		internal PerformSetIncludeCallablesAction(SymbolConfigEditor editor, bool newIsChecked, bool oldIsChecked)
			: base(editor, newIsChecked, oldIsChecked)
		{
		}

		protected override void Apply(ISymbolConfigObject symbolConfigObject, bool value)
		{
			SetContentFlag(symbolConfigObject, Utilities.SymbolConfigContentFeatureFlags.SupportCalls, value);
		}
	}
}
