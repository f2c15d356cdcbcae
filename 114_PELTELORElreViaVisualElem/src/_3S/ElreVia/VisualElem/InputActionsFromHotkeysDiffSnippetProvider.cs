using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Content provider for input actions of a hotkeys input.
	/// It implements the snippet functionality for diffing, i.e. in provides facilities for IDiffGenericSnippetContext objects
	/// which are of type IInputActionFromHotkeysDiffSnippetContext.
	/// The context has to be obtained from the <see cref="HotkeysInputDiffSnippetProviderHotkeys"/> content provider which
	/// is able to generate an appropriate context type for an IInputActionFromHotkeysDiffSnippetContext
	/// </summary>
	[TypeGuid("{3DFD2224-8690-4496-B5F4-764241F03952}")]
	public class InputActionsFromHotkeysDiffSnippetProvider : InputActionsDiffSnippetProviderBase, IInputActionFromHotkeysDiffSnippetProvider
	{
		private IHotkeysConfigurationProvider _hotkeysProvider;

		/// <summary>
		/// Initializes the instance of the IHotkeysConfigurationProvider object. This has to be called before
		/// calling other methods in this interface.
		/// </summary>
		/// <remarks>
		/// Implements IInputActionFromHotkeysDiffSnippetProvider.Initialize
		/// </remarks>
		/// <param name="hotkeysProvider">the provider of an hotkeys input</param>
		public void Initialize(Object hotkeysProvider)
		{
			// Must be called before GetTree. Otherwise GetHotkey dereferences a null
			// _hotkeysProvider.
			if (hotkeysProvider == null)
				throw new ArgumentNullException("hotkeysProvider");
			_hotkeysProvider = hotkeysProvider as IHotkeysConfigurationProvider;
			if (_hotkeysProvider == null)
				throw new ArgumentException(
					"Implementation of IHotkeysConfigurationProvider expected",
					"hotkeysProvider");
		}

		internal override IInputAction GetInputAction(IObject obj, IDiffGenericSnippetContext ctx)
		{
			Debug.Assert(obj != null, "obj != null");
			IInputActionFromHotkeysDiffSnippetContext inputCtx = ctx as IInputActionFromHotkeysDiffSnippetContext;
			Debug.Assert(inputCtx != null, "inputCtx != null");
			IHotkeyInput hotkey = GetHotkey(obj, inputCtx.HotkeyId);
			Debug.Assert(hotkey != null, "hotkey != null");
			// Only hotkeys whose action is an IExecuteStandardAction have an input action to
			// compare. Any other hotkey action gives null and therefore an empty tree.
			IExecuteStandardAction standardExecuter = (hotkey.InputAction as IExecuteStandardAction);
			return standardExecuter != null ? standardExecuter.InputAction : null;
		}
		#region IDiffGenericSnippetProvider implementation
		/// <summary>
		/// Implementation of IDiffGenericSnippetProvider.GetTree(IObject, IDiffGenericSnippetContext)
		/// <seealso cref="ElreVia.ProjectCompare.IDiffGenericSnippetProvider"/>
		/// </summary>
		/// <param name="obj">Object to query the tree for</param>
		/// <param name="ctx">the initial input for the GetTree() callback of the SnippetProvide</param>
		/// <returns>The tree of input actions related to obj->ctx</returns>
		public IDiffGenericNode GetTree(IObject obj, IDiffGenericSnippetContext ctx)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");
			if (ctx == null)
				throw new ArgumentNullException("ctx");
			IInputActionFromHotkeysDiffSnippetContext inputCtx = ctx as IInputActionFromHotkeysDiffSnippetContext;
			if (inputCtx == null)
				throw new ArgumentException("Implementation of IInputActionFromHotkeysDiffSnippetContext expected", "ctx");
			InputActionsSentinelNode sentinel = new InputActionsSentinelNode(this);
			IInputAction action = GetInputAction(obj, ctx);
			if (action != null)
				sentinel.AddChild(new InputActionDiffNode(this, ctx, action));
			return sentinel;
		}
		#endregion
		private IHotkeyInput GetHotkey(IObject obj, long id)
		{
			IHotkeysConfiguration cfg = _hotkeysProvider.GetHotkeysConfiguration(obj);
			Debug.Assert(cfg != null, "cfg != null");
			// The hotkey id comes from the context. A hotkey missing in this configuration is only
			// caught by the assert.
			IHotkeyInput hk = cfg.GetHotkey(id);
			Debug.Assert(hk != null, "hk != null");
			return hk;
		}
	}
}
