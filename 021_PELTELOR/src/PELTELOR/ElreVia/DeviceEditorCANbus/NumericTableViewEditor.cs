/*
 * Edits a ushort cell through a NumericUpDown limited by the minimum, maximum and step given to
 * the constructor; three shared instances cover heartbeat node IDs, device node IDs and guard
 * times. BeginEdit reads the cell, builds the spinner, replaces an out-of-range start value with
 * the minimum and hooks both value and text changes. AcceptEdit unhooks them and returns the
 * spinner value as a ushort. The active node and spinner live in fields, so an instance serves one
 * edit at a time and BeginEdit must come before AcceptEdit. While editing, an SDO channel row
 * flagged with DoubleNodeID shows its text in red.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// This class can be used to edit <see cref="ushort"/> values in a tree view
    /// using a numeric up down control.
    /// </summary>
    internal class NumericTableViewEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// Used to edit Heartbeat NodeId 
        /// </summary>
        public static readonly NumericTableViewEditor HeartbeatNodeID = new NumericTableViewEditor(0, 127, 1);
        /// <summary>
        /// Used to edit Device NodeId 
        /// </summary>
        public static readonly NumericTableViewEditor DeviceNodeID = new NumericTableViewEditor(1, 127, 1);
        /// <summary>
        /// Used to edit Guard Times 
        /// </summary>
        public static readonly NumericTableViewEditor GuardTime = new NumericTableViewEditor(0, 65535, 10);

        // invisible member fields
        private TreeTableViewNode _node;
        /// <summary>
        /// The spinner of the edit in progress; AcceptEdit clears it.
        /// </summary>
        private NumericUpDown _num;
        private uint _minValue;
        private uint _maxValue;
        /// <summary>
        /// Step used by the spinner arrows, for example 10 for GuardTime.
        /// </summary>
        private uint _Increment;


        /// <summary>
        /// A delegate for the <see cref="ValueChanged"/> event.
        /// </summary>
        public delegate void ValueChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Raised for every value or text change of the active spinner.
        /// </summary>
        public event ValueChangedEventHandler ValueChanged;
        public NumericTableViewEditor(uint minValue, uint maxValue, uint Increment)
        {
            _minValue = minValue;
            _maxValue = maxValue;
            _Increment = Increment;
        }

        /// <summary>
        /// Returns the spinner value as a boxed ushort, which is what the row SetValue methods
        /// unbox. If the control is not a NumericUpDown, or anything else in the try throws, the
        /// exception is caught and 0 is returned.
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            try
            {
                // get the Control instance
                NumericUpDown num = (NumericUpDown)control;

                // remove event handler
                _num.ValueChanged -= new EventHandler(num_ValueChanged);
                // Text changes were hooked as well, so both handlers must be removed, or the old
                // spinner keeps calling into this shared editor.
                _num.TextChanged -= new EventHandler(num_ValueChanged);
                _num = null;

                // return the new value
                return (ushort)num.Value;
            }
            catch
            {
            }
            return (ushort)0;
        }
        /// <summary>
        /// Returns the spinner to place over the cell, or null if reading the value or setting up
        /// the spinner fails. A null node or a node without a view throws before that point.
        /// </summary>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            TreeTableView view = node.View;
            _node = node;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // The cell value must be a boxed ushort; any other type throws inside the try, and the
            // method returns null.
            try
            {
                // get the node value
                ushort uValue = (ushort)node.CellValues[nColumnIndex];

                // create the Control instance
                _num = new NumericUpDown();
                _num.BackColor = SystemColors.Window;
                _num.BorderStyle = BorderStyle.Fixed3D;


                if (_node != null)
                {
                    // Asks the view for the model row behind this display node. Only SDO channel
                    // rows can turn red; any other row uses the normal text colour.
                    SDOChannelNode sdoNode = _node.View.GetModelNode(_node) as SDOChannelNode;
                    if (sdoNode != null)
                    {
                        if (sdoNode.DoubleNodeID == true)
                        {
                            _num.ForeColor = Color.Red;
                        }
                        else
                        {
                            _num.ForeColor = SystemColors.WindowText;
                        }
                    }
                    else
                    {
                        _num.ForeColor = SystemColors.WindowText;
                    }
                }
                // Placed over the cell's edit text box area.
                _num.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.EditTextbox);
                // Minimum and Maximum are set before Value, so assigning the start value below
                // stays within the limits.
                _num.Minimum = _minValue;
                _num.Maximum = _maxValue;
                _num.Increment = _Increment;
                _num.DecimalPlaces = 0;
                _num.Hexadecimal = false;

                _num.ValueChanged += new EventHandler(num_ValueChanged);
                _num.TextChanged += new EventHandler(num_ValueChanged);
                //if the Value is within the min and max take the value otherwise take in the minimum-value
                if (uValue >= _minValue && uValue <= _maxValue)
                {
                    _num.Value = uValue;
                }
                else
                {
                    // For example, a device node ID of 0 opens the DeviceNodeID editor at 1.
                    _num.Value = _minValue;
                }
                return _num;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Forwards the change to ValueChanged subscribers, then re-reads the row's DoubleNodeID
        /// flag and recolours the spinner.
        /// </summary>
        private void num_ValueChanged(object sender, EventArgs e)
        {
            if (sender != null && sender is NumericUpDown)
            {
                NumericUpDown num = (NumericUpDown)sender;
                
                // raise event
                if (ValueChanged != null)
                {
                    ValueChanged(sender, e);
                }
            }

            if (_node != null)
            {
                SDOChannelNode sdoNode = _node.View.GetModelNode(_node) as SDOChannelNode;
                if (sdoNode != null)
                {
                    if (sdoNode.DoubleNodeID == true)
                    {
                        _num.ForeColor = Color.Red;
                    }
                    else
                    {
                        _num.ForeColor = SystemColors.WindowText;
                    }
                }
            }
        }

        /// <summary>
        /// An edit never starts from a single click.
        /// </summary>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
    }
}
