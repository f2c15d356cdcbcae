/*
 * Declares a generic event handler delegate and the model behind a module dialog. The view reports
 * name edits, item selection, the accept click and the selectable-only toggle. The model answers
 * through one event per displayed property. The tree items it shows expose icon, name, type, a
 * selectable flag and their children.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel; 
using PELTELOR.ElreVia.DeviceObject;   
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.Composer
{
	public delegate void EventHandlerTT<T>(object sender, EventArgsT<T> e);
	
	/// <summary>
	/// Operation the module dialog performs; the model announces it through ActionChanged.
	/// </summary>
	public enum EModuleAction {AddSubmodule, AddToplevel, Reference, Update}
	
	interface IModuleDialogModel
	{
		void ViewChangedName(string stNewName);
		void ViewChangedSelectedItem(ITreeItem item);
		void ViewAccept();
		void ViewChangeSelectableOnly(bool bSelectableOnly);
		
		event EventHandlerTT<string> TitleChanged;
		event EventHandlerTT<string> NameChanged;
		event EventHandlerTT<bool> NameEnabledChanged;
		event EventHandlerTT<string> NameErrorChanged;
		event EventHandlerTT<EModuleAction> ActionChanged;
		event EventHandlerTT<DisplayItems> ItemsChanged;
		event EventHandlerTT<ITreeItem> SelectedItemChanged;
		event EventHandlerTT<string> AcceptTextChanged;
		event EventHandlerTT<bool> AcceptEnabledChanged;
		event EventHandlerTT<ModuleMetaDataModel> MetaDataChanged;
		event EventHandlerTT<string> InfoMsgChanged;
		event EventHandlerTT<bool> SelectableOnlyChanged;
		event EventHandlerTT<bool> SelectableOnlyEnabledChanged;
	}
	
	interface ITreeItem {
		System.Drawing.Icon Icon { get; }
		string Name { get; }
		string Type { get; }
		bool Selectable { get; }
		IList<ITreeItem> GetChildren();
	}
	
	interface ITreeOfItems {
		IEnumerable<ITreeItem> GetItems();
	}
}
