/*
 * Edits one record data item in a tree table cell by implementing ITreeTableViewEditor. BeginEdit
 * looks up the UsrPrmNode, wraps its record bytes in a ValueEncoder, builds a DataRef for its
 * reference and returns a control chosen by type: a combo box for enumerated numbers, a
 * NumericTextBox for other numbers, text boxes for strings and time spans, and a DateTimePicker
 * for dates. AcceptEdit builds the DataRef and encoder again, parses the control's content with
 * the same type checks, writes it through the encoder and returns the accepted value, or null when
 * the node, control or input is rejected. Both methods test numeric, string, date and time span in
 * the same order, so the control one builds is the one the other expects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditor.Util;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    class DataRefCellEditor : ITreeTableViewEditor
    {
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // Nodes whose model node isn't a UsrPrmNode get no editor, as null is returned.
            UsrPrmNode usrprmNode = node.View.GetModelNode(node) as UsrPrmNode;
            if (usrprmNode != null)
            {
                ValueEncoder encoder = new ValueEncoder(usrprmNode.RecordData.data);

                TreeTableView view = node.View;
                DataRef dataRef = DataRef.Create(usrprmNode.RecordDataRef);
                // Supplies the text shown in the numeric, octet string and time span text boxes.
                ValueFormatter valueFormatter = new ValueFormatter(usrprmNode.Gsd);

                if (dataRef.IsNumeric)
                {
                    // Non-empty only when the GSD value item has assignments that convert to the
                    // type and pass the allowed values.
                    List<KeyValuePair<IConvertible, string>> values = dataRef.CreateEnumValues(usrprmNode.Gsd);
                    
                    if (values.Count > 0)
                    {
                        // The current value is read from the record bytes so the matching entry
                        // can be preselected.
                        IConvertible value = encoder.ReadNumber(dataRef);
                        ComboBox comboBox = new ComboBox();
                        comboBox.BackColor = view.BackColor;
                        comboBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellContents);
                        comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        comboBox.Font = view.Font;
                        comboBox.ForeColor = view.ForeColor;
                        comboBox.IntegralHeight = true;
                        comboBox.Sorted = false;
                        comboBox.DataSource = values;
                        // Symbolic mode shows the texts, otherwise the raw numbers; ValueMember is
                        // Key either way, so SelectedValue always yields the number.
                        if (usrprmNode.Model.Symbolic)
                        {
                            comboBox.DisplayMember = "Value";
                        }
                        else
                        {
                            comboBox.DisplayMember = "Key";
                        }
                        comboBox.ValueMember = "Key";
                        // Gives the combo box its own binding context so DataSource and
                        // SelectedValue take effect before it is placed on a form.
                        comboBox.BindingContext = new BindingContext();
                        // Selection depends on IConvertible equality, so a value read with a
                        // different numeric type than the enumeration keys is selected by the
                        // workaround below.
                        comboBox.SelectedValue = value;

                        // workaround: sometihing wikll not be equal if we work with ReadNumber() anbd CreateEnumValues()
                        KeyValuePair<IConvertible, string> found = values.Find(match => match.Key.ToUInt32(null) == value.ToUInt32(null));
                        // Find returns a default pair with a null Key when nothing matches, so the
                        // earlier selection is left alone; a Byte key 3 and a UInt16 value 3 both
                        // give 3 and match.
                        if (found.Key != null)
                        {
                            comboBox.SelectedValue = found.Key;
                        }

                        return comboBox;
                    }
                    else
                    {
                        // Without enumeration entries the value is typed freely; IsSigned and
                        // IsFloat decide which keys NumericTextBox accepts.
                        return new NumericTextBox()
                        {
                            BackColor = view.BackColor,
                            Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellContents),
                            Font = view.Font,
                            ForeColor = view.ForeColor,
                            IsSigned = dataRef.IsSigned,
                            IsFloat = dataRef.IsFloat,
                            Text = valueFormatter.FormatIEC(dataRef, encoder)
                        };
                    }
                }
                else if (dataRef.IsString)
                {
                    if (dataRef.IsVisibleString)
                    {
                        TextBox textBox = CreateTextBox(node, nColumnIndex, view);
                        // Limits input to the field's byte length, one ASCII character per byte.
                        textBox.MaxLength = dataRef.Length;
                        textBox.KeyPress += delegate(object sender, KeyPressEventArgs e)
                        {
                            // A character that doesn't survive an ASCII round trip is rejected:
                            // 'ä' encodes to '?', which differs from the original.
                            string stChar = e.KeyChar.ToString();
                            byte[] octArray = System.Text.Encoding.ASCII.GetBytes(stChar);
                            if (!string.Equals(stChar, System.Text.Encoding.ASCII.GetString(octArray)))
                            {
                                // don't accept non-ASCII characters
                                e.Handled = true;
                            }
                        };
                        textBox.Text = encoder.ReadVisibleString(dataRef);
                        return textBox;
                    }
                    else
                    {
                        // Other string types, i.e. octet strings, are shown as formatted text and
                        // parsed back into bytes by AcceptEdit.
                        TextBox textBox = CreateTextBox(node, nColumnIndex, view);
                        textBox.Text = valueFormatter.FormatIEC(dataRef, encoder);
                        return textBox;
                    }
                }
                else if (dataRef.IsDate)
                {
                    // Any exception while building the date editor falls through to null, so no
                    // editor opens.
                    try
                    {
                        return GetDateEditor(node, nColumnIndex, encoder, dataRef);
                    }
                    catch (Exception)
                    {
                    }
                }
                else if (dataRef.IsTimeSpan)
                {
                    // Formatting failures also end in null, so no editor opens for a value that
                    // can't be shown.
                    try
                    {
                        TextBox textBox = CreateTextBox(node, nColumnIndex, view);
                        textBox.Text = valueFormatter.FormatIEC(dataRef, encoder);
                        return textBox;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return null;
        }

        private static Control GetDateEditor(TreeTableViewNode node, int nColumnIndex, ValueEncoder encoder, DataRef dataRef)
        {
            DateTimePicker timePicker = new DateTimePicker();
            timePicker.Format = DateTimePickerFormat.Custom;

            // Each date type sets its own format and range, and the range must be set before
            // Value, which is assigned afterwards.
            switch (dataRef.DataType)
            {
                case RefTypeEnumT.Date:
                    timePicker.CustomFormat = @"yyyy-MM-dd-HH:mm:ss";
                    timePicker.MinDate = new DateTime(1951,1, 1);
                    timePicker.MaxDate = new DateTime(2050, 1, 1,23,59,59);
                    break;
                case RefTypeEnumT.TimeOfDaywithdateindication:
                    timePicker.CustomFormat = @"yyyy-MM-dd-HH:mm:ss";
                    timePicker.MinDate = new DateTime(1984, 1, 1);
                    // The upper limit is MinDate plus 65535 days and then the last millisecond of
                    // that day.
                    timePicker.MaxDate = timePicker.MinDate.AddDays(65535).AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(999);
                    break;
                case RefTypeEnumT.TimeOfDaywithoutdateindication:
                    timePicker.CustomFormat = @"HH:mm:ss";
                    // Without a date only the time is shown, with up-down buttons instead of a
                    // calendar drop-down.
                    timePicker.ShowUpDown = true;
                    break;
                case RefTypeEnumT.NetworkTime:
                    timePicker.CustomFormat = @"yyyy-MM-dd-HH:mm:ss";
                    timePicker.MinDate = new DateTime(1900, 1, 1);
                    break;
            }
            // A value outside MinDate..MaxDate makes this assignment throw, which BeginEdit
            // catches.
            timePicker.Value = encoder.ReadDate(dataRef);
            timePicker.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellContents);

            return timePicker;
        }

        /// <summary>
        /// Shared styling so every text editor matches the view's colours and font and fills the
        /// cell.
        /// </summary>
        private static TextBox CreateTextBox(TreeTableViewNode node, int nColumnIndex, TreeTableView view)
        {
            return new TextBox()
            {
                BackColor = view.BackColor,
                Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellContents),
                Font = view.Font,
                ForeColor = view.ForeColor
            };
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            UsrPrmNode usrprmNode = node.View.GetModelNode(node) as UsrPrmNode;
            if (usrprmNode != null)
            {
                // A fresh DataRef is built, so no enumeration or allowed-value cache is shared
                // with BeginEdit.
                DataRef dataRef = DataRef.Create(usrprmNode.RecordDataRef);
                ValueEncoder encoder = new ValueEncoder(usrprmNode.RecordData.data);

                if (dataRef.IsNumeric)
                {
                    IConvertible conv = null;
                    if (control is ComboBox)
                    {
                        ComboBox comboBox = control as ComboBox;
                        // Holds the enumeration key, because ValueMember is Key; with no selection
                        // conv stays null.
                        conv = comboBox.SelectedValue as IConvertible;
                    }
                    else if (control is NumericTextBox)
                    {
                        NumericTextBox textBox = control as NumericTextBox;
                        // The text is parsed for the data type; a failed parse leaves conv null
                        // and nothing is written.
                        IECValue ieCValue = new IECValue(dataRef.DataType);
                        if (ieCValue.TryConvertNumber(textBox.Text, out conv))
                        {
                            // Allowed values are checked only when the reference declares them; an
                            // out-of-range number rejects the edit and nothing is written.
                            if (!string.IsNullOrEmpty(dataRef.recordDataRef.AllowedValues))
                            {
                                // verify allowed values
                                if (!dataRef.AllowedValues.Contains(conv))
                                {
                                    return null;
                                }
                            }
                        }
                    }
                    // Reached with a null conv when no combo entry was selected or the text didn't
                    // parse, and then null is returned.
                    if (conv != null)
                    {
                        encoder.WriteNumber(dataRef, conv);
                        return conv;
                    }
                }
                else if (dataRef.IsString)
                {
                    // Anmerkung: es gibt auch noch ein Record Data Item mit ContainerDataType='true',
                    //            welches ueber Record hash bzw Record checksum dem eigentlichen Datensatz 
                    //            angeheangt wird (und damit eine Versionierung und Eindeutigkeit im Fehlerfall gewaehrleistet)
                    //            sowie ein Record Data Item mit OpPublicId="OpEnableWriting" welches in diesem Container steckt.
                    //            Wir verwenden an dieser Stelle direkt die Record Data Items ohne Container, weil
                    //            im Scan beim Auslesen des Datensatzes kein solcher Container existiert
                    //            und damit das Ergebnisdatum immer fehlerhaft waere und die Datensaetze nicht
                    //            verglichen werden koennen.
                    if (dataRef.IsVisibleString)
                    {
                        if (control is TextBox)
                        {
                            TextBox textBox = control as TextBox;

                            // Length is already limited by MaxLength in BeginEdit, so the text is
                            // written as entered.
                            encoder.WriteVisibleString(dataRef, textBox.Text);
                            return textBox.Text;
                        }

                    }
                    else
                    {
                        if (control is TextBox)
                        {
                            TextBox textBox = control as TextBox;
                            bool hasError = false;
                            try
                            {
                                // Parses the text into bytes; any parse error rejects the edit
                                // before anything is written.
                                byte[] octStr = ParamUtil.CreateNumericArray<byte>(textBox.Text, out hasError);
                                if (hasError)
                                {
                                    return null;
                                }
                                // The byte count must equal the field length exactly: a 4-byte
                                // field rejects text that parses to 3 bytes.
                                if (octStr.Length != dataRef.Length)
                                {
                                    // invalid length
                                    return null;
                                }
                                encoder.WriteBytes(dataRef, octStr);
                                // hasError is false here, so the accepted result is true rather
                                // than the bytes.
                                return !hasError;
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                else if (dataRef.IsDate)
                {
                    if (control is DateTimePicker)
                    {
                        DateTimePicker dateTime = control as DateTimePicker;
                        // The picker already limited the value to its range, so it is written
                        // unchecked.
                        encoder.WriteDate(dataRef, dateTime.Value);
                        return dateTime.Value;
                    }
                }
                else if (dataRef.IsTimeSpan)
                {
                    if (control is TextBox)
                    {
                        TextBox textBox = control as TextBox;
                        try
                        {
                            IECValue iev = new IECValue(dataRef.DataType);
                            // Unparsable text throws, is caught below and ends in null with
                            // nothing written.
                            TimeSpan ts = iev.ReadTimeSpan(textBox.Text);
                            encoder.WriteTimeSpan(dataRef, ts);
                            return ts;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            return null;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // Returns false for every cell.
            return false;
        }
    }

}
