using EvreZo.Common.SoftParameters;
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;

namespace EvreZo.Common.Plugin.DriveCustomization.Common
{
    /// <summary>
    /// One direction of a unit's conversion: to the unit through its read expression (input named
    /// ReadVarName, starting at the unit's sample data) or back to the base through its write
    /// expression (input named WriteVarName). The output is the expression's value for the input,
    /// rounded to the format's decimal places.
    /// </summary>
    public class ConverterFunction : INotifyPropertyChanged
    {
        private readonly ISoftParameterUnit unit;
        private readonly bool toUnit;
        private ValueFormat format;
        private double inputVariable;
        private double outputVariable;
        private string errorMessage;

        public event PropertyChangedEventHandler PropertyChanged;

        public ConverterFunction(ValueFormat format, ISoftParameterUnit unit, bool toUnit)
        {
            this.format = format;
            this.unit = unit;
            this.toUnit = toUnit;
            this.inputVariable = toUnit ? unit.SampleData : 0.0;
            Evaluate();
        }

        public ValueFormat Format
        {
            get { return format; }
            set { format = value; OnPropertyChanged("Format"); Evaluate(); }
        }

        public string VariableName
        {
            get { return toUnit ? unit.ReadVarName : unit.WriteVarName; }
        }

        public string Expression
        {
            get { return toUnit ? unit.ReadExpression : unit.WriteExpression; }
        }

        public double InputVariable
        {
            get { return inputVariable; }
            set
            {
                inputVariable = value;
                if (toUnit)
                    unit.SampleData = value;
                OnPropertyChanged("InputVariable");
                Evaluate();
            }
        }

        public double OutputVariable
        {
            get { return outputVariable; }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
        }

        /// <summary>
        /// Works the expression out again; an expression that cannot be worked out leaves the output
        /// as it was and sets ErrorMessage.
        /// </summary>
        public void Evaluate()
        {
            try
            {
                string input = inputVariable.ToString("R", CultureInfo.InvariantCulture);
                string text = string.IsNullOrEmpty(VariableName) ? Expression
                    : Regex.Replace(Expression ?? string.Empty, @"\b" + Regex.Escape(VariableName) + @"\b", "(" + input + ")");
                double value = Convert.ToDouble(new DataTable().Compute(text, string.Empty), CultureInfo.InvariantCulture);
                outputVariable = Math.Round(value, Math.Min(15, Math.Max(0, (int)format)));
                errorMessage = null;
            }
            catch (Exception exc)
            {
                errorMessage = exc.Message;
            }
            OnPropertyChanged("ErrorMessage");
            OnPropertyChanged("OutputVariable");
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
