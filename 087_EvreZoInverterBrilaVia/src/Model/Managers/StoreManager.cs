using System.Collections.ObjectModel;
using System.Xml.Linq;

using EvreZo.Inverter.BrilaVia.Interfaces;

namespace EvreZo.Inverter.BrilaVia.Model.Managers
{
	/// <summary>
	/// This class holds the macros of the configuration store and the macro currently selected.
	/// </summary>
	public class StoreManager : IStoreManager
	{
		ObservableCollection<IStoreMacro> storeMacros = new ObservableCollection<IStoreMacro>();						
		IStoreMacro selectedMacro;

		/// <summary>
		/// Configure this store with the set of macros
		/// </summary>
		/// <param name="macros">Element whose Macro children describe the macros</param>
		public void Configure(XElement macros)
		{
			// The collection is cleared in place, not replaced, so bindings holding StoreMacros
			// keep seeing the same instance and get reset notifications.
			storeMacros.Clear();
			// The old selection refers to a macro no longer in the list, so it is dropped before
			// reloading.
			selectedMacro = null;

            // Only direct Macro children are read; other elements are ignored, and none leaves the
            // store empty.
            foreach (var macro in macros.Elements("Macro"))
            {
                storeMacros.Add(new StoreMacro(macro));
            }
		}

		/// <summary>
		/// Get the macros of the store
		/// </summary>
		public ObservableCollection<IStoreMacro> StoreMacros { get { return storeMacros; } }

		/// <summary>
		/// Get or set the selected macro
		/// </summary>
		public IStoreMacro SelectedMacro 
		{
			get { return selectedMacro; }
			set { selectedMacro = value; }
		}
	}
}
