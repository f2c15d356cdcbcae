/*
 * Declares a lookup of project objects by project handle and GUID, and the logical columns of the
 * hotkeys table, numbered from Key at 0 to AccessRight at 8.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
	public interface IObjectProvider
	{
		IObject GetObject(int nProjectHandle, Guid gdObject);
	}

	internal enum HotkeysModelLogicalColumn 
	{
		Key = 0,
		ReactToKeyDown,
		Shift,
		Ctrl,
		Alt,
		ActionType,
		Action,
		Element,
		AccessRight
	}
}
