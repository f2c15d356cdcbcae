using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// A parameter group as a device transmits (Tx) or receives (Rx) it: the group of the
    /// database with its configured signals, whether it is enabled, its transmission settings and
    /// the source address of a received peer-to-peer group, and the property list the signal page
    /// shows for it.
    /// </summary>
    public class ConfigParameterGroup : ParameterGroup
    {
        public const uint PGN_ID = 0;
        public const uint NAME_ID = 1;
        public const uint DESCRIPTION_ID = 2;
        public const uint LENGTH_ID = 3;
        public const uint PRIORITY_ID = 4;
        public const uint TRANSMODE_ID = 5;
        public const uint CYCLETIME_ID = 6;
        public const uint DESTINATION_ID = 7;

        private readonly bool _bTxPG;
        private List<ConfigSignal> _lSignals = new List<ConfigSignal>();
        private PropertyContainer _PropertyList;
        private bool _bHideTxProperties;

        public bool bEnabled = true;
        public TransmissionSettings TxSettings = new TransmissionSettings { eMode = TransmissionMode.CYCLIC, uiCycleTimeFactor = 1, byDestination = 0xFF };
        public byte SourceAddress;

        public ConfigParameterGroup(bool bTxPG)
        {
            _bTxPG = bTxPG;
            _byPriority = 6;
        }

        /// <summary>
        /// A group of the database, with a configured copy of each of its signals.
        /// </summary>
        public ConfigParameterGroup(bool bTxPG, ParameterGroup pg)
            : this(bTxPG)
        {
            uiPGN = pg.uiPGN;
            _sName = pg.sName;
            _sDescription = pg.sDescription;
            _usLength = pg.usLength;
            _byPriority = pg.byPriority;
            if (pg.SignalList != null)
                foreach (Signal signal in pg.SignalList)
                    _lSignals.Add(new ConfigSignal(signal));
        }

        public new List<ConfigSignal> SignalList
        {
            get { return _lSignals; }
            set { _lSignals = value; }
        }

        /// <summary>
        /// The transmission properties are shown for the groups a local device transmits only.
        /// </summary>
        public bool HideTxProperties
        {
            get { return _bHideTxProperties; }
            set
            {
                _bHideTxProperties = value;
                if (_PropertyList != null)
                    foreach (uint uiKey in new[] { PRIORITY_ID, TRANSMODE_ID, CYCLETIME_ID, DESTINATION_ID })
                        if (_PropertyList.ContainsKey(uiKey))
                            _PropertyList[uiKey].IsVisible = !value;
            }
        }

        /// <summary>
        /// The IO channels of the group's signals: inputs of the controller for what it receives
        /// (a local device's Rx groups, a remote device's Tx groups), outputs for what it sends.
        /// </summary>
        public ChannelType IoChannelType(bool bLocalDevice, bool bTxPGs)
        {
            return bLocalDevice == bTxPGs ? ChannelType.Output : ChannelType.Input;
        }

        public PropertyContainer PropertyList
        {
            get
            {
                if (_PropertyList == null)
                    InitializeProperties();
                return _PropertyList;
            }
        }

        private void InitializeProperties()
        {
            _PropertyList = new PropertyContainer();
            _PropertyList.Add(new GenericCustomProperty(PGN_ID, Strings.PGN, Strings.PGN, Strings.GeneralCategory, uiPGN, typeof(uint)) { IsReadOnly = true });
            _PropertyList.Add(new StringCustomProperty(NAME_ID, Strings.Name, Strings.Name, Strings.GeneralCategory, sName) { IsReadOnly = true });
            _PropertyList.Add(new StringCustomProperty(DESCRIPTION_ID, Strings.Description, Strings.DescriptionDescription, Strings.GeneralCategory, sDescription) { IsReadOnly = true, MultLineEditor = true });
            _PropertyList.Add(new GenericCustomProperty(LENGTH_ID, Strings.Length, Strings.Length, Strings.GeneralCategory, usLength, typeof(ushort)) { IsReadOnly = true });
            if (_bTxPG)
            {
                var priority = new GenericCustomProperty(PRIORITY_ID, Strings.Priority, Strings.Priority, Strings.TransmissionCategory, byPriority, typeof(byte));
                priority.SetRange(0, 7);
                _PropertyList.Add(priority);
                var mode = new StringCustomProperty(TRANSMODE_ID, Strings.TransmissionMode, Strings.TransmissionMode, Strings.TransmissionCategory, TxSettings.TransmissionModeString);
                mode.SetDropDownStyle(new[] { Strings.TransmissionModeCyclic, Strings.TransmissionModeCoS, Strings.TransmissionModeOnRequest, Strings.TransmissionModeTriggered }, false);
                _PropertyList.Add(mode);
                _PropertyList.Add(new GenericCustomProperty(CYCLETIME_ID, Strings.CycleTimeFactor, Strings.CycleTimeFactor, Strings.TransmissionCategory, TxSettings.uiCycleTimeFactor, typeof(uint)));
                var destination = new GenericCustomProperty(DESTINATION_ID, Strings.DestinationAddress, Strings.DestinationAddress, Strings.TransmissionCategory, TxSettings.byDestination, typeof(byte));
                destination.SetRange(0, 255);
                _PropertyList.Add(destination);
            }
            HideTxProperties = _bHideTxProperties;
            _PropertyList.PropertyValueChanged += PropertyList_PropertyValueChanged;
        }

        /// <summary>
        /// A value edited in the grid goes to the group.
        /// </summary>
        private void PropertyList_PropertyValueChanged(object sender, PropertyValueChangedArgs e)
        {
            CustomProperty prop = e.ChangedProperty;
            switch (prop.Key)
            {
                case PRIORITY_ID:
                    _byPriority = (byte)prop.Value;
                    break;
                case TRANSMODE_ID:
                    TxSettings.TransmissionModeString = (string)prop.Value;
                    break;
                case CYCLETIME_ID:
                    TxSettings.uiCycleTimeFactor = (uint)prop.Value;
                    break;
                case DESTINATION_ID:
                    TxSettings.byDestination = (byte)prop.Value;
                    break;
            }
        }
    }
}
