// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// Edits a cell in a text box over it: the value is shown as text and the edited text is
    /// converted back to the type of the value it replaces.
    /// </summary>
    public class TextBoxTreeTableViewEditor : ITreeTableViewEditor2
    {
        public static readonly ITreeTableViewEditor TextBox = new TextBoxTreeTableViewEditor();

        private readonly bool _bMultiline;

        public TextBoxTreeTableViewEditor()
            : this(false)
        {
        }

        internal TextBoxTreeTableViewEditor(bool bMultiline)
        {
            _bMultiline = bMultiline;
        }

        public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            TreeTableView view = node.View;
            object value = node.CellValues[nColumnIndex];
            TextBox textBox = new TextBox();
            textBox.BorderStyle = BorderStyle.FixedSingle;
            textBox.Multiline = _bMultiline;
            if (_bMultiline)
                textBox.ScrollBars = ScrollBars.Vertical;
            textBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
            if (_bMultiline)
                textBox.Height = Math.Max(textBox.Height, 4 * textBox.Height);
            if (view != null)
            {
                textBox.Font = view.Font;
                textBox.BackColor = view.BackColor;
                textBox.ForeColor = view.ForeColor;
                if (nColumnIndex < view.Columns.Count)
                    textBox.TextAlign = view.Columns[nColumnIndex].TextAlign;
            }
            textBox.Tag = value;
            if (cImmediate != '\0')
            {
                textBox.Text = cImmediate.ToString();
                textBox.SelectionStart = textBox.Text.Length;
            }
            else
            {
                textBox.Text = ConvertToString(value);
                textBox.SelectAll();
            }
            return textBox;
        }

        public virtual object AcceptEdit(TreeTableViewNode node, Control control)
        {
            object oldValue = control.Tag;
            Type type = oldValue != null ? oldValue.GetType() : typeof(string);
            return ConvertFromString(control.Text, type);
        }

        public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        protected virtual string ConvertToString(object value)
        {
            if (value == null)
                return string.Empty;
            if (value is string)
                return (string)value;
            TypeConverter converter = TypeDescriptor.GetConverter(value);
            return converter != null && converter.CanConvertTo(typeof(string)) ? converter.ConvertToString(null, CultureInfo.CurrentCulture, value) : value.ToString();
        }

        protected virtual object ConvertFromString(string stText, Type type)
        {
            if (type == null || type == typeof(string) || type == typeof(object))
                return stText;
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            if (converter != null && converter.CanConvertFrom(typeof(string)))
                return converter.ConvertFromString(null, CultureInfo.CurrentCulture, stText);
            return Convert.ChangeType(stText, type, CultureInfo.CurrentCulture);
        }

        public long GetPositionOffset(Control control)
        {
            TextBoxBase textBox = control as TextBoxBase;
            return textBox != null ? textBox.SelectionStart : -1;
        }

        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            TextBoxBase textBox = control as TextBoxBase;
            if (textBox != null)
            {
                textBox.SelectionStart = (int)Math.Max(0, Math.Min(lPositionOffset, textBox.TextLength));
                textBox.SelectionLength = 0;
            }
        }
    }
}
