// Stand-in for the CommonUtility plug-in's generic values: a BOOL value, saved with the object that holds it.
using System;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    /// <summary>TRUE or FALSE; any other text is refused.</summary>
    [Serializable]
    public class BoolValue : StringValue, IBoolValue
    {
        public BoolValue()
        {
            base.Value = "FALSE";
        }

        public override string Value
        {
            get { return base.Value; }
            set
            {
                if (!string.Equals(value, "TRUE", StringComparison.OrdinalIgnoreCase) && !string.Equals(value, "FALSE", StringComparison.OrdinalIgnoreCase))
                    throw new FormatException("Not a BOOL value: " + value);
                base.Value = value.ToUpperInvariant();
            }
        }

        public bool TypedValue
        {
            get { return Value == "TRUE"; }
            set { Value = value ? "TRUE" : "FALSE"; }
        }
    }
}
