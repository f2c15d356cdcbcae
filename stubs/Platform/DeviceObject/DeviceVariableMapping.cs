// Stand-in for the platform's device object: a variable mapped to an IO channel (a data element of
// a device parameter), which the channel may create as a new global variable. Archived with its
// IO mapping.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    [TypeGuid("{9ff319cb-55c1-49a5-bf78-42a9fa790a4d}")]
    [StorageVersion("3.3.0.0")]
    public class DeviceVariableMapping : GenericObject2, IVariableMapping2, IAddMapping
    {
        [DefaultSerialization("Id")]
        public long _lId;
        [DefaultSerialization("Variable")]
        public string _stVariable = string.Empty;
        [DefaultSerialization("CreateVariable")]
        public bool _bCreateVariable;
        [DefaultSerialization("DefaultVariable")]
        public string _stDefaultVariable = string.Empty;

        public DeviceVariableMapping()
        {
        }

        public DeviceVariableMapping(long lId, string stVariable, bool bCreateVariable)
        {
            _lId = lId;
            _stVariable = stVariable ?? string.Empty;
            _bCreateVariable = bCreateVariable;
        }

        public long Id
        {
            get { return _lId; }
        }

        public string Variable
        {
            get { return _stVariable; }
            set { _stVariable = value ?? string.Empty; }
        }

        public bool CreateVariable
        {
            get { return _bCreateVariable; }
            set { _bCreateVariable = value; }
        }

        public string DefaultVariable
        {
            get { return _stDefaultVariable; }
            set { _stDefaultVariable = value ?? string.Empty; }
        }
    }
}
