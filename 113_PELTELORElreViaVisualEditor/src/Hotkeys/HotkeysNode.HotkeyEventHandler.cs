using System;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.PropertyView;


namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	/// <summary>
	/// Delegate for handling events fired when settings are changed within a hotkeys node
	/// </summary>
	public delegate void HotkeyEventHandler ( HotkeysNode node );
}
