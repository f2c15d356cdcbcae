// Stand-in for the platform's font picker: a drop-down list of the named fonts (their localized
// names); an explicit font chosen by code is listed after them by its name, size and style.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Components
{
    public class FontPicker : ComboBox
    {
        public FontPicker(IEnumerable<INamedFontDescription> namedFonts)
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            Items.AddRange((namedFonts ?? Enumerable.Empty<INamedFontDescription>()).Cast<object>().ToArray());
            Format += (sender, e) =>
            {
                var named = e.ListItem as INamedFontDescription;
                var font = e.ListItem as IFontDescription;
                e.Value = named != null ? named.LocalizedName : font != null ? font.Name + ", " + font.Size + ", " + font.Style : e.Value;
            };
        }

        /// <summary>The font chosen, named or not.</summary>
        public IFontDescription ExplicitFontSelection
        {
            get { return SelectedItem as IFontDescription; }
            set
            {
                if (value != null && !Items.Contains(value))
                    Items.Add(value);
                SelectedItem = value;
            }
        }

        /// <summary>The named font chosen; null when the font chosen has no name.</summary>
        public INamedFontDescription NamedFontSelection
        {
            get { return SelectedItem as INamedFontDescription; }
            set { ExplicitFontSelection = value; }
        }
    }
}
