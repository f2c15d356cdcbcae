// The configuration store: its macros and the one selected.
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    public interface IStoreManager
    {
        void Configure(XElement macros);
        ObservableCollection<IStoreMacro> StoreMacros { get; }
        IStoreMacro SelectedMacro { get; set; }
    }
}
