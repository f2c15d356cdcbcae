// Stand-in for the platform's colour picker: a drop-down list of colours, each drawn as a swatch
// with its name. It offers the named colours (NamedColors: colour, name, display name), else the
// colours given (Colors), else the known colours; a colour chosen by code that the list lacks is
// added to it. SelectedColorChanged tells of the user's choice.
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ColorPicker : ComboBox
    {
        public ColorPicker()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            DrawMode = DrawMode.OwnerDrawFixed;
            Colors = typeof(Color).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(Color)).Select(p => (Color)p.GetValue(null, null)).Where(c => c.A == 255).ToArray();
        }

        public Color[] Colors
        {
            get { return NamedColors.Select(e => (Color)e[0]).ToArray(); }
            set { NamedColors = value.Select(c => new object[] { c, c.Name, c.Name }).ToArray(); }
        }

        public object[][] NamedColors
        {
            get { return Items.Cast<object[]>().ToArray(); }
            set
            {
                object[] selected = SelectedNamedColor;
                Items.Clear();
                Items.AddRange(value);
                if (selected != null)
                    Color = (Color)selected[0];
            }
        }

        /// <summary>The colour chosen (empty when none is).</summary>
        public Color Color
        {
            get { return SelectedNamedColor == null ? Color.Empty : (Color)SelectedNamedColor[0]; }
            set { Choose(Items.Cast<object[]>().FirstOrDefault(e => ((Color)e[0]).ToArgb() == value.ToArgb()) ?? new object[] { value, value.Name, value.Name }); }
        }

        /// <summary>The entry chosen: colour, name and display name; null chooses nothing new.</summary>
        public object[] SelectedNamedColor
        {
            get { return SelectedItem as object[]; }
            set
            {
                if (value != null)
                    Choose(Items.Cast<object[]>().FirstOrDefault(e => Equals(e[1], value[1])) ?? value);
            }
        }

        public event EventHandler SelectedColorChanged;

        void Choose(object[] entry)
        {
            if (!Items.Contains(entry))
                Items.Add(entry);
            SelectedItem = entry;
            Invalidate();
        }

        protected override void OnSelectionChangeCommitted(EventArgs e)
        {
            base.OnSelectionChangeCommitted(e);
            if (SelectedColorChanged != null)
                SelectedColorChanged(this, e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                var entry = (object[])Items[e.Index];
                var swatch = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, 20, e.Bounds.Height - 4);
                using (var brush = new SolidBrush((Color)entry[0]))
                    e.Graphics.FillRectangle(brush, swatch);
                e.Graphics.DrawRectangle(SystemPens.WindowText, swatch);
                TextRenderer.DrawText(e.Graphics, Convert.ToString(entry[2]), e.Font, new Point(swatch.Right + 4, e.Bounds.Y + 1), Enabled ? e.ForeColor : SystemColors.GrayText);
            }
            e.DrawFocusRectangle();
        }
    }
}
