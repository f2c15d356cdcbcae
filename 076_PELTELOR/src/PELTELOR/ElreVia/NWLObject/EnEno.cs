using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>Whether a box shows its EN input or ENO output: unset, on or off.</summary>
    [TypeGuid("{9A3C5E71-0B24-4D68-8F19-E6C2B4A7D053}")]
    public class EnEno : GenericObject2, IEn, IEno
    {
        [DefaultSerialization("HasValue")]
        bool _bHasValue;

        [DefaultSerialization("Value")]
        bool _bValue;

        public bool HasValue
        {
            get { return _bHasValue; }
        }

        public bool Value
        {
            get { return _bValue; }
            set
            {
                _bValue = value;
                _bHasValue = true;
            }
        }
    }
}
