/*
 * Wraps permanent magnet motor data as a copy that adds a manufacturer name and numeric views of
 * its string fields. The constructor sets Manufacturer, then copies every public property it can,
 * matched by name through reflection. Each Numeric property parses its string on every read and
 * returns null when parsing fails. Poles is also parsed as a Single.
 */
namespace EvreZo.Inverter.BrilaVia.Model.Motors
{
    using System;
    using Seldelio.Common.Motors;

    public class PmacMotorDataWrapper : PermanentMagnetMotorData
    {
        public PmacMotorDataWrapper(string manufacturerName, PermanentMagnetMotorData inductionMotorData)
            : base()
        {
            this.Manufacturer = manufacturerName;

            // Properties come from the argument's runtime type, so a derived source can offer
            // names this class lacks. Those lookups return null, the call throws, and the empty
            // catch skips the property.
            foreach (var propertyInfo in inductionMotorData.GetType().GetProperties())
            {
                try
                {
                    // A read-only target property also throws in SetValue. The catch skips that
                    // property, so one failure never stops the copy of the others.
                    this.GetType().GetProperty(propertyInfo.Name).SetValue(this, propertyInfo.GetValue(inductionMotorData, null), null);
                }
                catch { }
            }
        }

        public Single? BackEmfNumeric
        {
            get { return this.GetSingle(this.BackEmf); }
        }

        public Single? InertiaNumeric
        {
            get { return this.GetSingle(this.Inertia); }
        }

        public Single? KTNumeric
        {
            get { return this.GetSingle(this.KT); }
        }

        public string Manufacturer { get; set; }

        public Single? MaxCurrentNumeric
        {
            get { return this.GetSingle(this.MaxCurrent); }
        }

        public Single? MaxMechanicalSpeedNumeric
        {
            get { return this.GetSingle(this.MaxMechanicalSpeed); }
        }

        public Single? PolesNumeric
        {
            get { return this.GetSingle(this.Poles); }
        }

        public Single? RatedCurrentNumeric
        {
            get { return this.GetSingle(this.RatedCurrent); }
        }

        public Single? RatedTorqueNumeric
        {
            get { return this.GetSingle(this.RatedTorque); }
        }

        public Single? StatorInductanceNumeric
        {
            get { return this.GetSingle(this.StatorInductance); }
        }

        public Single? StatorResistanceNumeric
        {
            get { return this.GetSingle(this.StatorResistance); }
        }

        public Single? ThermalTCNumeric
        {
            get { return this.GetSingle(this.ThermalTC); }
        }

        private Single? GetSingle(string value)
        {
            Single val;
            // Parsing uses the current culture. Null, empty or non-numeric text gives null, so
            // "n/a" yields null, and "0.35" yields 0.35 where the decimal separator is a dot.
            if (Single.TryParse(value, out val))
                return val;
            return null;
        }
    }
}
