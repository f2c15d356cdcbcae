// Stand-in for the CommonUtility plug-in's generic values: a string value, saved with the object that holds it.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    [Serializable]
    public class StringValue : GenericObject2, IGenericValue
    {
        [DefaultSerialization("Value")]
        string _stValue = "";
        [DefaultSerialization("Default")]
        string _stDefault;

        public virtual string Value
        {
            get { return _stValue; }
            set { _stValue = value; }
        }

        public string Default
        {
            get { return _stDefault; }
            set { _stDefault = value; }
        }
    }
}
