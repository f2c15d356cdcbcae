// The enumeration value of this plug-in (missing from the part; written from its callers), saved with the object that holds it.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    /// <summary>The number of one entry of its template, as text.</summary>
    [Serializable]
    public class EnumValue : StringValue, IEnumValue
    {
        [DefaultSerialization("Template")]
        Guid _templateGuid;

        public EnumValue()
        {
        }

        public EnumValue(Guid templateGuid)
        {
            _templateGuid = templateGuid;
        }

        public string DisplayTextId
        {
            get { return ValueName; }
        }

        /// <summary>The identifier of the entry whose number is the value; null when none is.</summary>
        public string ValueName
        {
            get
            {
                var template = new GenericValueFactory().GetEnumValueTemplate(_templateGuid) as EnumValueTemplate;
                long lValue;
                if (template == null || !long.TryParse(Value, out lValue))
                    return null;
                return template.GetIdentifier(lValue);
            }
        }
    }
}
