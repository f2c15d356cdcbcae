// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualStyles
{
    public interface IFontPicker
    {
        PELTELOR.ElreVia.VisualElem.INamedFontDescription NamedFontSelection { get; set; }

        event System.EventHandler SelectedFontChanged;

        void Initialize(System.Collections.Generic.List<PELTELOR.ElreVia.VisualElem.INamedFontDescription> namedStyleFonts);
    }
}
