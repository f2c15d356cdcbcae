using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.ItemSelectionEditor
{
	/// <summary>
	/// An editor for the creation of a selection from an provided list of items. 
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IItemSelectionEditorControl
	{
		/// <summary>
		/// Gets or sets the title of the provider part. 
		/// </summary>
		string ProviderPartTitle{get; set;}
		
		/// <summary>
		/// Gets or sets the title of the selection part. 
		/// </summary>
		string SelectionPartTitle{get; set;}
    
		/// <summary>
		/// The control to be displayed in the editor window.
		/// </summary>
		Control Control{get;}

 		/// <summary>
		/// Structured view in provider.
		/// </summary>
		bool StructuredView{get; set;}

		/// <summary>
		/// Show "Refresh Provider"?
		/// </summary>
		bool ShowRefreshProvider{get; set;}

		/// <summary>
		/// The selected provider item.
		/// </summary>
		IItem SelectedProviderItem{get; set;}

		/// <summary>
		/// The selected selection item.
		/// </summary>
		IItem SelectedSelectionItem{get; set;}

		/// <summary>
		/// Whether editing is enabled.
		/// </summary>
		/// <remarks>
		/// For the next use enabling / disabling the control.Enabled property seems to be 
		/// better.
		/// </remarks>
		bool EnableEditing{get; set;}

		/// <summary>
		/// Expands the given items.
		/// </summary>
		void ExpandItems(ItemLocation location, IItem[] items);

		/// <summary>
		/// Resynchronise lists and update display.
		/// </summary>
		/// <param name="location">The given location</param>
		void DoRefresh(ItemLocation location);

		/// <summary>
		/// Undo the last change.
		/// </summary>
		void Undo();

		/// <summary>
		/// Redo the last change.
		/// </summary>
		void Redo();

		/// <summary>
		/// Selection changed.
		/// </summary>
		event SelectionChangedEventHandler SelectionChanged;
	}

	/// <summary>
	/// Extension to IItemSelectionEditorControl.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IItemSelectionEditorControl2: IItemSelectionEditorControl
	{
		/// <summary>
		/// Enable or disable the &quot;Add&quot; button. 
		/// </summary>
		bool EnableButtonAdd { get; set; }

		/// <summary>
		/// Enable or disable the &quot;Add All&quot; button. 
		/// </summary>
		bool EnableButtonAddAll { get; set; }

		/// <summary>
		/// Enable or disable the &quot;Remove&quot; button. 
		/// </summary>
		bool EnableButtonRemove { get; set; }

		/// <summary>
		/// Enable or disable the &quot;Remove All&quot; button. 
		/// </summary>
		bool EnableButtonRemoveAll { get; set; }
	}

	/// <summary>
	/// Extension to IItemSelectionEditorControl.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
    public interface IItemSelectionEditorControl3 : IItemSelectionEditorControl2
	{
		/// <summary>
		/// Enable or disable multi select. 
		/// </summary>
		bool EnableMultiSelect { get; set; }

		/// <summary>
		/// The selected provider items.
		/// </summary>
		IItem[] SelectedProviderItems { get; set; }

		/// <summary>
		/// The selected selection items.
		/// </summary>
		IItem[] SelectedSelectionItems { get; set; }
	}
}
