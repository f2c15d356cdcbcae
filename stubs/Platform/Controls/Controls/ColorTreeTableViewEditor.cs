// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// Edits a Color cell: with a list of colours (Colors, or the groups given to the
    /// constructor) in a drop-down list, without one in the colour dialog.
    /// </summary>
    public class ColorTreeTableViewEditor : ITreeTableViewEditor
    {
        private readonly object[][] _groups;

        public ColorTreeTableViewEditor(bool bAllowEmpty, bool bNamedColorsOnly, bool bFullOpen)
        {
            AllowEmpty = bAllowEmpty;
            NamedColorsOnly = bNamedColorsOnly;
            FullOpen = bFullOpen;
        }

        public ColorTreeTableViewEditor(object[][] itemsArray, bool bFullOpen)
        {
            _groups = itemsArray;
            FullOpen = bFullOpen;
        }

        public bool AllowEmpty { get; }

        public bool NamedColorsOnly { get; }

        public bool FullOpen { get; }

        public Color[] Colors { get; set; }

        public int[] CustomColors { get; set; }

        private List<object> ListedColors()
        {
            List<object> colors = new List<object>();
            if (Colors != null)
            {
                foreach (Color color in Colors)
                    colors.Add(color);
            }
            if (_groups != null)
            {
                foreach (object[] group in _groups)
                {
                    if (group == null)
                        continue;
                    foreach (object item in group)
                    {
                        if (item is Color)
                            colors.Add(item);
                    }
                }
            }
            return colors;
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            object value = node.CellValues[nColumnIndex];
            List<object> colors = ListedColors();
            if (colors.Count > 0)
            {
                ComboBox comboBox = CellEditorControls.CreateComboBox(node, nColumnIndex, colors, false);
                comboBox.SelectedIndex = colors.IndexOf(value);
                comboBox.Tag = value;
                return comboBox;
            }
            Label result = new Label();
            result.Tag = value;
            using (ColorDialog dialog = new ColorDialog())
            {
                dialog.FullOpen = FullOpen;
                dialog.AnyColor = !NamedColorsOnly;
                if (CustomColors != null)
                    dialog.CustomColors = CustomColors;
                if (value is Color)
                    dialog.Color = (Color)value;
                if (dialog.ShowDialog(node.View) == DialogResult.OK)
                {
                    result.Tag = dialog.Color;
                    CustomColors = dialog.CustomColors;
                }
            }
            bEditComplete = true;
            return result;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            ComboBox comboBox = control as ComboBox;
            if (comboBox != null && comboBox.SelectedIndex >= 0)
                return comboBox.SelectedItem;
            return control != null ? control.Tag : null;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
    }
}
