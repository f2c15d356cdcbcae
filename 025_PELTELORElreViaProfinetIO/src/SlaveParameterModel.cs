/*
 * Holds the PROFINET slave settings a user edits: RT class, VLAN, send clock, reduction ratio and
 * watchdog. Each property setter raises a change notification. Init reads a device access point
 * from the GSD data and builds the selectable send clock, reduction ratio and RT class lists,
 * along with default values. LoadData then overwrites the values from the connector, and SaveData
 * writes the model back. Init must run before LoadData so the lists exist when stored values are
 * shown. CheckReload asks for a reload when module or slave parameters change.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Online;

namespace PELTELOR.ElreVia.ProfinetIO
{
    internal class SlaveParameterModel : AbstractViewModel, ISlaveParamters
    {
        /// <summary>
        /// Each member's ordinal is the value stored in RTClass and also the index into rtClassTxt,
        /// so the two must stay in the same order.
        /// </summary>
        internal enum RT_Class : ushort { RT_CLASS_1_Legacy, RT_CLASS_1, RT_CLASS_2, RT_CLASS_3, RT_CLASS_UDP };

        #region fields
        /// <summary>
        /// Uses the same unit as the send clock, where 32 means 1 ms. Init replaces it with the
        /// access point's MinDeviceInterval when an access point is given.
        /// </summary>
        uint _lMinDeviceInterval = 256; //256 =  8 ms => Alternativ: in DeviceAccessPointItemT.MinDeviceInterval
        /// <summary>
        /// Each entry pairs a display text with the raw value. Init replaces the whole list through
        /// the property.
        /// </summary>
        List<KeyValuePair<string, uint>> sendClockValues = new List<KeyValuePair<string, uint>>(); 
        List<KeyValuePair<string, uint>> reductionRatioValues = new List<KeyValuePair<string, uint>>();
        List<KeyValuePair<string, ushort>> _RTClassValues = new List<KeyValuePair<string, ushort>>();
        private ushort _RTClass;
        private ushort _VLANID;
        private ushort _VLANPriority;
        private ushort _sendClock;
        private ushort _reductionRatio;
        private ushort _watchdogInterval;
        private bool _watchdogEnabled;
        /// <summary>
        /// Indexed by RT_Class ordinal, so "RT Class 3" sits at index 3.
        /// </summary>
        private String[] rtClassTxt = { "RT Class 1 (Legacy)", "RT Class 1", "RT Class 2", "RT Class 3", "RT Class UDP" };
        #endregion fields

        #region properties
        public ushort RTClass { get { return _RTClass; } set { _RTClass = value; NotifyPropertyChanged("RTClass"); } }
        public ushort VLANID { get { return _VLANID; } set { _VLANID = value; NotifyPropertyChanged("VLANID"); } }
        public ushort VLANPriority { get { return _VLANPriority; } set { _VLANPriority = value; NotifyPropertyChanged("VLANPriority"); } }
        public ushort SendClock { get { return _sendClock; } set { _sendClock = value; NotifyPropertyChanged("SendClock"); } }
        public ushort ReductionRatio { get { return _reductionRatio; } set { _reductionRatio = value; NotifyPropertyChanged("ReductionRatio"); } }
        public ushort WatchdogInterval { get { return _watchdogInterval; } set { _watchdogInterval = value; NotifyPropertyChanged("WatchdogInterval"); } }
        public bool WatchdogEnabled { get { return _watchdogEnabled; } set { _watchdogEnabled = value; NotifyPropertyChanged("WatchdogEnabled"); } }

        public List<KeyValuePair<string, uint>> SendClockValues { get { return sendClockValues; } private set { sendClockValues = value; } }
        public List<KeyValuePair<string, uint>> ReductionRatioValues { get { return reductionRatioValues; } private set { reductionRatioValues = value; } }
		public List<KeyValuePair<string, ushort>> RTClassValues { get { return _RTClassValues; } set { _RTClassValues = value;}}
		#endregion properties

		#region methods
        /// <summary>
        /// A reload is needed only when the changed parameter is the module or slave parameter set
        /// itself.
        /// </summary>
        public override bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            long id = e.Parameter.Id;
            return id == Parameters.ModuleParameters.Id
                   || id == Parameters.SlaveParameters.Id;
        }

        public override void LoadData(IConnector con)
        {
            PELTELOR.ElreVia.ProfinetIO.Data.SlaveParamters slave = SlaveData.LoadSlaveParameters(con);
			// A stored class of 0 means legacy class 1. If Init did not offer it, a legacy entry
			// is inserted at the front so the stored value still has a matching list item.
			if (slave.RTClass == 0)
			{
				int index = this.RTClassValues.FindIndex(match => match.Value == slave.RTClass);
				if (index < 0)
				{
					// crate a fake entry for Legacy RT_Class
					this.RTClassValues.Insert(0, new KeyValuePair<String, ushort>( this.rtClassTxt[0], 0));
				}
			}
            // Each assignment raises its own change notification.
            this.RTClass = slave.RTClass;
            this.VLANID = slave.VLANID;
            this.VLANPriority = slave.VLANPriority;
            this.SendClock = slave.SendClock;
            this.ReductionRatio = slave.ReductionRatio;
            this.WatchdogInterval = slave.WatchdogInterval;
            this.WatchdogEnabled = slave.WatchdogEnabled;
        }

        public override void SaveData(IConnector con)
        {
            SlaveData.SaveSlaveParamters(con, this);
        }

        /// <summary>
        /// Set by Init through GetSupportedRTClasses. It is true when the access point has no
        /// SupportedRT_Classes attribute, or when there is no access point or interface submodule.
        /// </summary>
        internal bool legacyRTClass;

        /// <summary>
        /// The device identification is split into manufacturer, device and version, and only the
        /// version selects the access point. If the device, the GSD or the identification is null,
        /// nothing is initialised and the lists stay as they are.
        /// </summary>
        internal void Init(IDeviceObject device, ISO15745Profile gsd)
        {
            if (device != null && gsd != null && device.DeviceIdentification != null)
            {
                string dev = device.DeviceIdentification.Id;
                string manufactorId = string.Empty;
                string deviceId = string.Empty;
                string version = string.Empty;
                ScanDialogController.SplitDevdescID(dev, ref manufactorId, ref deviceId, ref version);

                DeviceAccessPointItemT dap = gsd.GetDeviceAccessPointItem(version);

                Init(dap);
            }
        }

        /// <summary>
        /// A null access point is accepted. The timing and RT class lookups then return nothing and
        /// the built-in defaults below are used.
        /// </summary>
        internal void Init(DeviceAccessPointItemT dapItem)
        {
            #region Min Device Interval
            if (dapItem != null)
            {
                _lMinDeviceInterval = dapItem.MinDeviceInterval;
            }
            #endregion Min Device Interval

            string sendClock = null;
            string reductionRatio = null;

            #region SendClock- ReductionRatio values from xml
            // The interface submodule timing is preferred. The older ApplicationRelations timing
            // is read only when that object is missing entirely, not when its strings are empty.
            ApplicationRelationsTTimingProperties times = GetTimingPropertiesFromInterfaceSubmodule(dapItem);

            if (times != null)
            {
                sendClock = times.SendClock;
                reductionRatio = times.ReductionRatio;
            }
            else
            {
                ApplicationRelationsObsoleteTTimingProperties obsolete = GetTimingPropertiesFromApplicationRelations(dapItem);
                if (obsolete != null)
                {
                    sendClock = obsolete.SendClock;
                    reductionRatio = obsolete.ReductionRatio;
                }
            }
            #endregion SendClock and ReductionRatio values from xml

            #region Calculate SendClock- ReductionRatio default values
            UInt32 _lSendClock = 0;
            UInt32[] sendClockValues = null;

            if (String.IsNullOrEmpty(sendClock))
            {
                // With no listed send clocks, 1 ms is the only choice.
                _lSendClock = 32; //32=1ms
                sendClockValues = new UInt32[] { _lSendClock };
            }
            else //from xml
            {
                // Parses the list with uint.Parse, which throws on a part that is not a number.
                sendClockValues = Primitives.ReadValueList<UInt32>(sendClock,
                    delegate(string part)
                    {
                        return uint.Parse(part);
                    });

                // The default is the first listed value if it is above 32, otherwise 32. For
                // example, a list of 8 16 32 64 gives 32 and a list of 64 128 gives 64. The chosen
                // value need not appear in the list.
                if (sendClockValues[0] > 32)
                    _lSendClock = sendClockValues[0];
                else
                    _lSendClock = 32;
            }

            uint[] lReductionValues = null;
            if (String.IsNullOrEmpty(reductionRatio))
            {
                // With the default interval of 256 and a clock of 32, the start is 8, giving 8,
                // 16, 32, 64, 128, 256, 512. Integer division gives 0 when the interval is smaller
                // than the clock, so the start is raised to 1. A start above 512 leaves the list
                // empty.
                UInt32 _lStartRedRatio = _lMinDeviceInterval / _lSendClock;
                if (_lStartRedRatio == 0)
                    _lStartRedRatio = 1;

                List<uint> listRedRatio = new List<uint>();
                for (uint i = _lStartRedRatio; i <= 512; i = i * 2)
                {
                    listRedRatio.Add(i);
                }
                lReductionValues = listRedRatio.ToArray();
            }
            else
            {
                lReductionValues = Primitives.ReadValueList<UInt32>(reductionRatio,
                    delegate(string part)
                    {
                        return uint.Parse(part);
                    });
            }
            #endregion Calculate SendClock- ReductionRatio default values

            #region add device values
            List<KeyValuePair<String, uint>> lSendClocks = new List<KeyValuePair<String, uint>>();
            {
                double lClock;
                String lText;
                foreach (uint lVal in sendClockValues)
                {
                    // Values count in 31.25 µs steps, so 32 becomes "1" and 8 becomes "0.25".
                    // double.ToString uses the current culture, so the decimal separator can
                    // differ.
                    lClock = (lVal * 31.25 / 1000);//ms
                    lText = lClock.ToString();
                    lSendClocks.Add(new KeyValuePair<String, uint>(lText, lVal));
                }
            }
            SendClock = (UInt16)_lSendClock;
            SendClockValues = lSendClocks;

            {
                List<KeyValuePair<String, uint>> lRedVals = new List<KeyValuePair<String, uint>>();
                foreach (uint lVal in lReductionValues)
                {
                    lRedVals.Add(new KeyValuePair<String, uint>(lVal.ToString(), lVal));
                }
                ReductionRatioValues = lRedVals;

                // The wanted ratio is the minimum interval divided by the send clock, then raised
                // to the first listed value at or above it. For example, a quotient of 8 with a
                // list of 1 2 4 16 gives 16. If no listed value is large enough, the raw quotient
                // stays.
                UInt16 lRedRatio = (ushort)(_lMinDeviceInterval / _lSendClock);
                this.ReductionRatio = lRedRatio;

                foreach (uint lRed in lReductionValues)
                {
                    if (lRed >= lRedRatio)
                    {
                        this.ReductionRatio = (UInt16)lRed;
                        break;
                    }
                }
            }
            #endregion add device values
			
			#region calc possible rtClass values
			// Each supported class is added as an entry whose text is looked up by its ordinal.
			List<RT_Class> rtClasses = GetSupportedRTClasses(dapItem, out this.legacyRTClass);
			foreach (RT_Class rtC in rtClasses)
			{
				this._RTClassValues.Add(new KeyValuePair<String, ushort>(rtClassTxt[(int)rtC], (ushort)rtC));
			}
			#endregion calc possible rtClass values
		}

        /// <summary>
        /// Returns the older timing block under ApplicationRelations, or null if the access point
        /// or that element is missing.
        /// </summary>
        private ApplicationRelationsObsoleteTTimingProperties GetTimingPropertiesFromApplicationRelations(DeviceAccessPointItemT dapItem)
        {
            if (dapItem != null && dapItem.ApplicationRelations != null)
            {
                return dapItem.ApplicationRelations.TimingProperties;
            }
            return null;
        }

        /// <summary>
        /// Walks the access point, submodule list, interface submodule and application relations,
        /// and returns null at the first missing level.
        /// </summary>
        private ApplicationRelationsTTimingProperties GetTimingPropertiesFromInterfaceSubmodule(DeviceAccessPointItemT dapItem)
        {
            if (dapItem != null && dapItem.SystemDefinedSubmoduleList != null && dapItem.SystemDefinedSubmoduleList.InterfaceSubmoduleItem != null
                    && dapItem.SystemDefinedSubmoduleList.InterfaceSubmoduleItem.ApplicationRelations != null)
            {
                return dapItem.SystemDefinedSubmoduleList.InterfaceSubmoduleItem.ApplicationRelations.TimingProperties;
            }
            return null;
        }

		/// <summary> Calculates the supported rtClasses by parsing the given deviceAccessPoint
		/// Priority: SupportedRT_Classes then SupportedRT_Class then none
		/// </summary>
		/// <param name="dapItem"></param>
		/// <param name="legacy">true if legacy attributes were found; else false. Useful if no rt class was found and now it has to be decided if the
		/// legacy class 1 should be enabled</param>
		/// <returns>
		/// list that contains the supported classes:e.g.:{RT_Class.RT_CLASS_1, RT_Class.RT_CLASS_2}
		/// Warning: this list cannot be empty!!
		/// </returns>
		internal List<RT_Class> GetSupportedRTClasses(DeviceAccessPointItemT dapItem, out bool legacy)
		{
			// Starts as true so that a missing interface submodule counts as legacy.
			legacy = true;
			List<RT_Class> returnValueList = new List<RT_Class>();
			// try to get groups of rt classes
			if (dapItem != null &&
				dapItem.SystemDefinedSubmoduleList != null && dapItem.SystemDefinedSubmoduleList.InterfaceSubmoduleItem != null)
			{
				string strRTclasses = dapItem.SystemDefinedSubmoduleList.InterfaceSubmoduleItem.SupportedRT_Classes;
				legacy = strRTclasses == null;
				if (strRTclasses != null)
				{
					// Class 1 is always offered when the attribute exists. The tokens are matched
					// exactly after splitting on ';', and unknown tokens, including "RT_CLASS_1",
					// add nothing. For example, "RT_CLASS_1;RT_CLASS_3" gives class 1 and class 3.
					returnValueList.Add(RT_Class.RT_CLASS_1);
					string[] RTArray = strRTclasses.Split(';');
					// only enums we can understand are allowed
					foreach (string strRTclass in RTArray)
					{
						switch (strRTclass)
						{
							case "RT_CLASS_UDP":
								returnValueList.Add(RT_Class.RT_CLASS_UDP);
								break;
							case "RT_CLASS_2":
								returnValueList.Add(RT_Class.RT_CLASS_2);
								break;
							case "RT_CLASS_3":
								returnValueList.Add(RT_Class.RT_CLASS_3);
								break;
						}
					}
				}
				else // try to get a single rt class
				{
					// The single-attribute form always yields legacy class 1, plus class 2 or
					// class 3 when named. Any other value adds nothing more.
					returnValueList.Add(RT_Class.RT_CLASS_1_Legacy);

					RT_ClassEnumT currentRTClass = dapItem.SystemDefinedSubmoduleList.InterfaceSubmoduleItem.SupportedRT_Class;

					switch (currentRTClass)
					{
						case RT_ClassEnumT.Class2:
							returnValueList.Add(RT_Class.RT_CLASS_2);
							break;
						case RT_ClassEnumT.Class3:
							returnValueList.Add(RT_Class.RT_CLASS_3);
							break;
					}
				}
			}
			// Reached only when the access point, submodule list or interface submodule is
			// missing, because both branches above add an entry.
			if (returnValueList.Count == 0)
			{
				returnValueList.Add(RT_Class.RT_CLASS_1_Legacy);
			}

			return returnValueList;
		}
		#endregion methods
	}
}
