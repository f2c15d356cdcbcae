// Stand-in for the platform's device object: the parameters of a device or of a connector (its
// host parameter set), kept in the order added; new parameters of a structure or array type get
// their sub-elements from the device's types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    [TypeGuid("{a9d4c3b2-6e15-4f08-b7a3-0c2e8f91d5a6}")]
    [StorageVersion("3.3.0.0")]
    public class DeviceParameterSet : GenericObject2, IParameterSet2
    {
        [DefaultSerialization("Parameters")]
        public List<DeviceParameter> _liParameters = new List<DeviceParameter>();

        private readonly DeviceStringTable _stringTable = new DeviceStringTable();

        /// <summary>
        /// The device's types; set by the device that holds the set.
        /// </summary>
        public DeviceTypeTable Types { get; set; }

        public int Count
        {
            get { return _liParameters.Count; }
        }

        public IParameter this[int index]
        {
            get { return _liParameters[index]; }
        }

        public IStringTable StringTable
        {
            get { return _stringTable; }
        }

        /// <summary>
        /// Adds a parameter with the id, or gives the one that has it already.
        /// </summary>
        public IParameter AddParameter(long lParameterId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType)
        {
            DeviceParameter parameter = Find(lParameterId);
            if (parameter != null)
                return parameter;
            parameter = new DeviceParameter(lParameterId, stName, onlineAccess, offlineAccess, channelType, stType, Types);
            _liParameters.Add(parameter);
            return parameter;
        }

        public IParameter AddParameter(long lParameterId, IStringRef strName, IStringRef strDesc, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType, object section)
        {
            var parameter = (DeviceParameter)AddParameter(lParameterId, DeviceStringRef.TextOf(strName), onlineAccess, offlineAccess, channelType, stType);
            parameter.SetDescription(strDesc);
            return parameter;
        }

        public void RemoveParameter(long lParameterId)
        {
            _liParameters.RemoveAll(p => p._lId == lParameterId);
        }

        public IParameter GetParameter(long lParameterId)
        {
            return Find(lParameterId);
        }

        public bool Contains(long lParameterId)
        {
            return Find(lParameterId) != null;
        }

        private DeviceParameter Find(long lParameterId)
        {
            return _liParameters.FirstOrDefault(p => p._lId == lParameterId);
        }

        public IParameterSection2 AddParameterSection(object name, object description, int nIndex)
        {
            return null;
        }

        public IParameterSection2[] GetTopLevelSections()
        {
            return new IParameterSection2[0];
        }

        public void RemoveParameterSection(IParameterSection2 section)
        {
        }

        public IEnumerator<IParameter> GetEnumerator()
        {
            return _liParameters.Cast<IParameter>().ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
