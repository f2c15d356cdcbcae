/*
 * Wraps induction motor data as a copy that adds a manufacturer name and numeric views of its
 * string fields. The constructor sets Manufacturer first, then copies the source's public
 * properties by name through reflection. Each Numeric property parses its copied string again on
 * every read.
 */
namespace EvreZo.Inverter.BrilaVia.Model.Motors
{
    using System;
    using Seldelio.Common.Motors;

    public class InductionMotorDataWrapper : InductionMotorData
    {
        public InductionMotorDataWrapper(string manufacturerName, InductionMotorData inductionMotorData)
            : base()
        {
            this.Manufacturer = manufacturerName;
            this.PopulateProperties(inductionMotorData);
        }

        public Single? CurrentNumeric
        {
            get { return this.GetSingle(this.Current); }
        }

        public Single? FrequencyNumeric
        {
            get { return this.GetSingle(this.Frequency); }
        }

        public Single? HPNumeric
        {
            get { return this.GetSingle(this.HP); }
        }

        public string Manufacturer { get; set; }

        public Single? PowerFactorNumeric
        {
            get { return this.GetSingle(this.PowerFactor); }
        }

        public Single? PowerNumeric
        {
            get { return this.GetSingle(this.Power); }
        }

        public Single? SpeedNumeric
        {
            get { return this.GetSingle(this.Speed); }
        }

        public Single? VoltageNumeric
        {
            get { return this.GetSingle(this.Voltage); }
        }

        private Single? GetSingle(string value)
        {
            Single val;
            // TryParse uses the current culture. Null, empty or non-numeric text gives null, so
            // "n/a" yields null, and "7.5" yields 7.5 where the decimal separator is a dot.
            if (Single.TryParse(value, out val))
                return val;
            return null;
        }

        private void PopulateProperties(InductionMotorData inductionMotorData)
        {
            foreach (var propertyInfo in inductionMotorData.GetType().GetProperties())
            {
                try
                {
                    // The property is looked up on this object by the source property's name. If
                    // the name is missing here, or the property is read-only, the lookup or
                    // SetValue throws. The empty catch skips that one property, and copying goes
                    // on with the rest.
                    this.GetType().GetProperty(propertyInfo.Name).SetValue(this, propertyInfo.GetValue(inductionMotorData, null), null);
                }
                catch { }
            }
        }
    }
}
