// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualStyles
{
    public interface IFontPicker
    {
        INamedFontDescription NamedFontSelection { get; set; }

        event EventHandler SelectedFontChanged;

        void Initialize(List<INamedFontDescription> namedStyleFonts);
    }
}
