/*
 * Builds and reads back the in-place editors for the parameter table's value column, choosing the
 * control from the cell data the node returns. BeginEdit looks at the
 * GenericCellTreeTableViewCellData in the edited column. It returns a drop-down list for
 * fixed-choice cells or a text box for Range32 cells, and stores the original cell in the
 * control's Tag. AcceptEdit reads that Tag back to learn which kind of control it was given,
 * checks the text against the parameter's data type and limits, and returns a new cell object as
 * the result. Nothing is kept between the two calls except what the control carries, so one shared
 * instance can serve every cell.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    internal class MyGenericCellTreeTableViewEditor : ITreeTableViewEditor
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="MyGenericCellTreeTableViewEditor" /> class.
        /// </summary>
        public MyGenericCellTreeTableViewEditor()
        {
        }

        #endregion

        #region Implemented members for interface ITreeTableViewEditor

        /// <summary>
        /// Starts the editing for the node and column specified. This method does
        /// not accept an already constructed control because we determine the
        /// the type of control we display based on the node's model data.
        /// </summary>
        /// <param name="node">The node for which edit started shortly.</param>
        /// <param name="nColumnIndex">The index of the column being edited.</param>
        /// <param name="bEditComplete">Determines whether the editing is completed shortly after.</param>
        /// <returns>The editor control to be displayed.</returns>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (null == node) { throw new ArgumentNullException("node"); }

            TreeTableView view = node.View;
            if (null == view)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // The cell must be of the generic kind, or editing is refused with an exception.
            // Generic cells that are neither fixed-choice nor Range32 fall through to a null
            // result.
            GenericCellTreeTableViewCellData cell = node.CellValues[nColumnIndex] as GenericCellTreeTableViewCellData;
            if (null == cell)
            {
                throw new ArgumentException("The node does not contain GenericCellTreeTableViewCellData.");
            }

            if (GenericCellDataType.FixedChoice == cell.Type)
            {
                FixedChoiceCellTreeTableViewCellData fccell = cell as FixedChoiceCellTreeTableViewCellData;
                if (null != fccell)
                {
                    TreeTableViewColumn column = view.Columns[nColumnIndex];
                    HorizontalAlignment halign = column.TextAlign;

                    // DropDownList lets the user only pick from the listed items. With sorting
                    // off, list positions keep the order of the cell's Items, which the selection
                    // index relies on.
                    ComboBox comboBox = new ComboBox();
                    comboBox.BackColor = view.BackColor;
                    comboBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.WithoutLabel);
                    comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                    comboBox.Font = view.Font;
                    comboBox.ForeColor = view.ForeColor;
                    comboBox.IntegralHeight = true;
                    comboBox.Sorted = false;
                    foreach (object item in fccell.Items)
                    {
                        comboBox.Items.Add(item.ToString());
                    }
                    // Tag hands the original cell to AcceptEdit, which needs its Items to build
                    // the result.
                    comboBox.SelectedIndex = fccell.Selection;
                    comboBox.Tag = fccell;

                    return comboBox ;
                }
            }
            else if (GenericCellDataType.Range32 == cell.Type)
            {
                Range32CellTreeTableViewCellData r32cell = cell as Range32CellTreeTableViewCellData;
                if (null != r32cell)
                {
                    TreeTableViewColumn column = view.Columns[nColumnIndex];
                    HorizontalAlignment halign = column.TextAlign;

                    TextBox textBox = new TextBox();
                    textBox.BackColor = view.BackColor;
                    textBox.BorderStyle = BorderStyle.FixedSingle;
                    textBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.WithoutLabel);
                    textBox.Font = view.Font;
                    textBox.ForeColor = view.ForeColor;
                    // A zero cImmediate means editing began without a keystroke, so the current
                    // value is shown. Otherwise the typed character replaces it: pressing 5 opens
                    // the box holding "5".
                    textBox.Text = cImmediate == 0 ? ConvertToString(r32cell) : cImmediate.ToString();
                    textBox.TextAlign = halign;
                    textBox.Tag = r32cell;
                    // With no keystroke, the whole text is selected so that typing overwrites it.
                    // After an immediate character, the caret sits behind that one character so
                    // the next key appends to it.
                    if (cImmediate == 0)
                    {
                        textBox.SelectAll();
                    }
                    else
                    {
                        textBox.Select(1, 0);
                    }
                    return textBox;
                }
            }

            return null;
        }

        /// <summary>
        /// Accepts the changed values in from the specified control.
        /// </summary>
        /// <param name="node">The node for which changes are accepted.</param>
        /// <param name="control">The control from which changes are accepted.</param>
        /// <returns>The new object to store in the model. This is accepted automatically be the view for you.</returns>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // The Tag set in BeginEdit decides the branch, so this expects a control that
            // BeginEdit created.
            GenericCellTreeTableViewCellData cell = (GenericCellTreeTableViewCellData)control.Tag;
            if (GenericCellDataType.FixedChoice == cell.Type)
            {
                FixedChoiceCellTreeTableViewCellData fcCell =
                    cell as FixedChoiceCellTreeTableViewCellData;
                if (null != fcCell)
                {
                    // The result keeps the same item list and carries the combo box's new
                    // selection index.
                    return new FixedChoiceCellTreeTableViewCellData(((ComboBox)control).SelectedIndex, fcCell.Items);
                }
            }
            else if (GenericCellDataType.Range32 == cell.Type)
            {
                Range32CellTreeTableViewCellData r32Cell = cell as Range32CellTreeTableViewCellData;
                if (null != r32Cell)
                {
                    string s = ((TextBox)control).Text;
                    string msg;
                    bool bSuccess = false;

                    ParamNode paramNode = (ParamNode)node.View.GetModelNode(node);
                    // This type error message is used if Helper.CheckValues rejects the text. A
                    // later range failure replaces it with the limits message.
                    msg = string.Format(Strings.InvalidType, paramNode.ItemData.stDatatype.ToUpperInvariant());

                    if (Helper.CheckValues(paramNode.ItemData.stDatatype, s))
                    {
                        bSuccess = true;
                        // Limits are checked only when both minimum and maximum are non-empty.
                        // Otherwise any text that passes the type check is accepted.
                        if (paramNode.ItemData.stMinimum != "" && paramNode.ItemData.stMaximum != "")
                        {
                            string[] valueList;
                            // Array types take comma-separated text, and each element is checked
                            // on its own against the same limits. For example, "1,5,9" with limits
                            // 0 and 8 fails on 9.
                            if (paramNode.ItemData.stDatatype.Contains("array"))
                            {
                                valueList = s.Split(',');
                            }
                            else
                            {
                                valueList = new[] { s };
                            }

                            for (int i = 0; i < valueList.Length; i++)
                            {
                                string v = valueList[i];

                                // Real limits and values parse with the invariant culture, so the
                                // decimal separator is a dot. Text that does not parse leaves the
                                // variable at 0, and 0 is then compared against the limits.
                                if (paramNode.ItemData.stDatatype.Contains("real"))
                                {
                                    double uiMin;
                                    double.TryParse(paramNode.ItemData.stMinimum, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out uiMin);
                                    double uiMax;
                                    double.TryParse(paramNode.ItemData.stMaximum, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out uiMax);
                                    double iPara;
                                    double.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out iPara);

                                    if (iPara < uiMin || iPara > uiMax)
                                    {
                                        msg = string.Format(Strings.EnterValueBetweenMinandMax, uiMin, uiMax);
                                        bSuccess = false;
                                    }
                                }
                                else
                                {
                                    string strUilMin = paramNode.ItemData.stMinimum;
                                    string strUilMax = paramNode.ItemData.stMaximum;
                                    long uiMin;
                                    // A "16#" prefix marks hexadecimal: it is stripped and the
                                    // rest is parsed as hex, so "16#FF" becomes 255. Without the
                                    // prefix the text is parsed as a decimal integer in the
                                    // current culture.
                                    if (strUilMin.Contains("16#"))
                                    {
                                        strUilMin = strUilMin.Replace("16#", "");
                                        long.TryParse(strUilMin, System.Globalization.NumberStyles.AllowHexSpecifier, null, out uiMin);
                                    }
                                    else
                                    {
                                        long.TryParse(strUilMin, out uiMin);
                                    }

                                    long uiMax;
                                    if (strUilMax.Contains("16#"))
                                    {
                                        strUilMax = strUilMax.Replace("16#", "");
                                        long.TryParse(strUilMax, System.Globalization.NumberStyles.AllowHexSpecifier, null, out uiMax);
                                    }
                                    else
                                    {
                                        long.TryParse(strUilMax, out uiMax);
                                    }

                                    long iPara;
                                    if (v.Contains("16#"))
                                    {
                                        v = v.Replace("16#", "");
                                        long.TryParse(v, System.Globalization.NumberStyles.AllowHexSpecifier, null, out iPara);
                                    }
                                    else
                                    {
                                        long.TryParse(v, out iPara);
                                    }

                                    // Any element out of range clears success. The message shows
                                    // the parsed limits, and the last element that fails writes
                                    // it.
                                    if (iPara < uiMin || iPara > uiMax)
                                    {
                                        msg = string.Format(Strings.EnterValueBetweenMinandMax, uiMin, uiMax);
                                        bSuccess = false;
                                    }
                                }
                            }
                        }
                    }
                    if (false == bSuccess)
                    {
                        // A rejected value is reported by throwing with the prepared message, so
                        // no new cell is produced.
                        throw new Exception(msg);
                    }
                    // The new cell stores the text exactly as typed, including any "16#" prefix.
                    // Min, Max, Signed and Converter are copied over from the old cell.
                    return new Range32CellTreeTableViewCellData(s, r32Cell.Min, r32Cell.Max, r32Cell.Signed, r32Cell.Converter);
                }
            }

            // Cell types other than the two handled above yield null.
            return null;
        }

        /// <summary>
        /// Indicates whether the specified cell type can be edited with
        /// a single click instead of double-clicking.
        /// </summary>
        /// <param name="node">The node for which this editing method is called.</param>
        /// <param name="nColumnIndex">The column index for the cell to edit.</param>
        /// <returns>Returns true if the cell can be edited with a single click, otherwise false.</returns>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // No cell opens its editor on a single click.
            return false;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Returns the cell's own text for generic cell data, and an empty string for anything
        /// else, including null.
        /// </summary>
        protected string ConvertToString(object value)
        {
            GenericCellTreeTableViewCellData cell =
                value as GenericCellTreeTableViewCellData;
            if (null != cell)
            {
                return cell.ToString();
            }

            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Contains the shared instance of this editor.
        /// </summary>
        static private ITreeTableViewEditor s_silent = new MyGenericCellTreeTableViewEditor();

        /// <summary>
        /// Gets the shared instance of this editor.
        /// </summary>
        static public ITreeTableViewEditor Silent
        {
            // This one instance is created when the type is initialized. The model's value column
            // registers it through this property.
            get { return s_silent; }
        }


    }
}
