// Stand-in for the platform's device object: the IO mapping of a data element of a device
// parameter, the variables mapped to it and its IEC address. Archived with its data element.
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    [TypeGuid("{0f0bd07b-2487-40d9-974f-09ac23dfe2e7}")]
    [StorageVersion("3.3.0.0")]
    public class DeviceIoMapping : GenericObject2, IIoMapping
    {
        [DefaultSerialization("VariableMappings")]
        public List<DeviceVariableMapping> _liVariableMappings = new List<DeviceVariableMapping>();
        [DefaultSerialization("IecAddress")]
        public string _stIecAddress = string.Empty;
        [DefaultSerialization("AutomaticIecAddress")]
        public bool _bAutomaticIecAddress = true;

        /// <summary>
        /// No IO connection of a composer: the mapping belongs to a device parameter.
        /// </summary>
        public IIoConnection Connection
        {
            get { return null; }
        }

        public string DeclId
        {
            get { return string.Empty; }
        }

        public IVariableMappingCollection VariableMappings
        {
            get { return new DeviceVariableMappingCollection(_liVariableMappings); }
        }

        public string IecAddress
        {
            get { return _stIecAddress; }
            set { _stIecAddress = value ?? string.Empty; }
        }

        public bool AutomaticIecAddress
        {
            get { return _bAutomaticIecAddress; }
            set { _bAutomaticIecAddress = value; }
        }
    }
}
