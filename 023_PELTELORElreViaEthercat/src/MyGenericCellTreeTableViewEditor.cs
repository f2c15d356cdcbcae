/*
 * Creates and reads back in-place editors for generic tree table cells: a drop-down list for
 * fixed-choice data and a text box for Range32 and Real data. BeginEdit builds the control and
 * stores the original cell data in its Tag. AcceptEdit later reads that Tag to learn the cell's
 * type, limits and converter, and returns a new cell data object built from the control's content.
 * The silent instance passes out-of-range numbers to the cell data's Trim, while the prompt
 * instance throws instead; both are shared statics reached through Silent and Prompt.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat
{
    public class MyGenericCellTreeTableViewEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// The SDO model uses the silent instance for its value column.
        /// </summary>
        static ITreeTableViewEditor s_silent = new MyGenericCellTreeTableViewEditor(true);
        static ITreeTableViewEditor s_prompt = new MyGenericCellTreeTableViewEditor(false);
        /// <summary>
        /// Decides what AcceptEdit does with text that fails validation: true replaces it with the
        /// cell data's trimmed text, false throws.
        /// </summary>
        private bool _bSilent;

        public MyGenericCellTreeTableViewEditor(bool bSilent)
        {
            _bSilent = bSilent;
        }

        /// <summary>
        /// Returns null when this editor has nothing for the cell's type, including fixed-choice
        /// data that is not a FixedChoiceCellTreeTableViewCellData. A non-zero cImmediate becomes
        /// the text box's starting text.
        /// </summary>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            
            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // Any other value type throws, so only columns holding generic cell data should be
            // given this editor.
            GenericCellTreeTableViewCellData value = node.CellValues[nColumnIndex] as GenericCellTreeTableViewCellData;
            if (value == null)
            {
                throw new ArgumentException("The node does not contain GenericCellTreeTableViewCellData.");
            }

            if (GenericCellDataType.FixedChoice == value.Type)
            {
                FixedChoiceCellTreeTableViewCellData fc = value as FixedChoiceCellTreeTableViewCellData;
                if (fc != null)
                {
                    HorizontalAlignment alignment = view.Columns[nColumnIndex].TextAlign;
                    ComboBox control = new ComboBox();
                    control.BackColor = view.BackColor;
                    control.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Label);
                    // DropDownList confines the result to one of the listed items or to no
                    // selection (-1), which AcceptEdit stores as it is.
                    control.DropDownStyle = ComboBoxStyle.DropDownList;
                    control.Font = view.Font;
                    control.ForeColor = view.ForeColor;
                    control.IntegralHeight = true;
                    control.Sorted = false;
                    foreach (Object o in fc.Items)
                    {
                        control.Items.Add(o.ToString());
                    }
                    // A selection outside the list, as when the stored value matched no
                    // enumeration entry, opens the box with nothing selected.
                    if (fc.Selection >= 0 && fc.Selection < control.Items.Count)
                    {
                        control.SelectedIndex = fc.Selection;
                    }
                    // AcceptEdit depends on this Tag for the type and limits; a control without it
                    // cannot be accepted.
                    control.Tag = fc;
                    return control;
                }
            }
            else if(GenericCellDataType.Range32 == value.Type ||
                GenericCellDataType.Real == value.Type)
            {
                GenericCellTreeTableViewCellData range32 = value as GenericCellTreeTableViewCellData;
                if (range32 != null)
                {
                    HorizontalAlignment alignment = view.Columns[nColumnIndex].TextAlign;
                    TextBox control = new TextBox();
                    control.BackColor = view.BackColor;
                    control.BorderStyle = BorderStyle.FixedSingle;
                    control.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Label);
                    control.Font = view.Font;
                    control.ForeColor = view.ForeColor;
                    // With no starting key the box shows the current value; with one the value is
                    // replaced, so typing '5' opens the box holding "5".
                    control.Text = cImmediate == '\0' ? ConvertToString(range32) : cImmediate.ToString();
                    control.TextAlign = alignment;
                    control.Tag = range32;
                    if (cImmediate == '\0')
                    {
                        control.SelectAll();
                    }
                    else
                    {
                        // Puts the caret after the single starting character so further typing
                        // appends to it.
                        control.Select(1, 0);
                    }
                    return control;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a fresh cell data object rather than changing the one in the Tag, and returns
        /// null for types it does not handle.
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            GenericCellTreeTableViewCellData value = (GenericCellTreeTableViewCellData)control.Tag;
            if (GenericCellDataType.FixedChoice == value.Type)
            {
                FixedChoiceCellTreeTableViewCellData fc = value as FixedChoiceCellTreeTableViewCellData;
                if (fc != null)
                {
                    // The item list is carried over unchanged; only the chosen index is new.
                    return new FixedChoiceCellTreeTableViewCellData(((ComboBox)control).SelectedIndex, fc.Items);
                }
            }
            else if (value.Type == GenericCellDataType.Range32)
            {
                Range32CellTreeTableViewCellData range32 = value as Range32CellTreeTableViewCellData;
                if (range32 != null)
                {
                    string s = ((TextBox)control).Text;

                    // Failing text goes through the cell's own Trim in silent mode; in prompt mode
                    // the edit is rejected with an exception.
                    if (!range32.Validate(s))
                    {
                        if (_bSilent)
                        {
                            s = range32.Trim(s);
                        }
                        else
                            throw new Exception(Strings.Error_Value_not_allowed);
                    }
                    
                    // The new data keeps the old limits, signedness and converter, so later edits
                    // validate against the same rules.
                    return new Range32CellTreeTableViewCellData(s, range32.Min, range32.Max, range32.Signed, range32.Converter);
                }
            }
            else if (value.Type == GenericCellDataType.Real)
            {
                RealCellTreeTableViewCellData d = value as RealCellTreeTableViewCellData;
                if (d != null)
                {
                    string s = ((TextBox)control).Text;
                    // Example with limits 0..10 and text "12": silent mode stores "10" from Trim,
                    // while prompt mode throws. With the default converter, unreadable text throws
                    // from Validate in either mode.
                    if (!d.Validate(s))
                    {
                        if (_bSilent)
                        {
                            s = d.Trim(s);
                        }
                        else
                            throw new Exception(Strings.Error_Value_not_allowed);
                    }
                    return new RealCellTreeTableViewCellData(s, d.Min, d.Max, d.Converter);
                }
            }
            return null;
        }

        /// <summary>
        /// Editing never starts from a single click with this editor.
        /// </summary>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Values that are not generic cell data give an empty string.
        /// </summary>
        protected string ConvertToString(object value)
        {
            GenericCellTreeTableViewCellData cell = value as GenericCellTreeTableViewCellData;
            if (cell == null)
            {
                return string.Empty;
            }
            return cell.ToString();
        }

        public static ITreeTableViewEditor Silent
        {
            get { return s_silent; }
        }

        public static ITreeTableViewEditor Prompt
        {
            get { return s_prompt; }
        }
    }
}
