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
        private readonly List<IParameterSection2> _liSections = new List<IParameterSection2>();

        /// <summary>
        /// The device's types; set by the device that holds the set.
        /// </summary>
        public DeviceTypeTable Types { get; set; }

        public int Count
        {
            get { return _liParameters.Count; }
        }

        public IDataElement this[int index]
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
            parameter.MoveToSection(section as IParameterSection);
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

        /// <summary>
        /// A top-level section (kept while the set is in memory; sections group for display only).
        /// </summary>
        public IParameterSection2 AddParameterSection(object name, object description, int nIndex)
        {
            var section = new DeviceParameterSection(Text(name), Text(description));
            if (nIndex < 0 || nIndex > _liSections.Count)
                _liSections.Add(section);
            else
                _liSections.Insert(nIndex, section);
            return section;
        }

        private static string Text(object value)
        {
            return value is IStringRef ? DeviceStringRef.TextOf((IStringRef)value) : System.Convert.ToString(value);
        }

        public IParameterSection2[] GetTopLevelSections()
        {
            return _liSections.ToArray();
        }

        public void RemoveParameterSection(IParameterSection2 section)
        {
            _liSections.Remove(section);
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
