using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Objects;
using ImportExport.Attributes;

namespace Hadron.Bindings.IOModules
{
    /// <summary>
    /// Binding für die Parameter des HX6020
    /// </summary>
    [DeviceBind("074B HX6020", "")]
    [ConnectorBind("Pelrito.WHSB")]
    [DeviceExportable("HX6020_Parameters")]
    public class HX6020ParametersBinding : IDeviceBinding
    {

        /// <summary>
        /// Defines the value used as noise suppression filter
        /// </summary>
        /// <param name="index"> = 1627394048</param>
        [ParameterBind(1627394048, "Value")]
        [Exportable]
        public FilterEnum NoiseSuppressionFilter
        {
            // The parameter indices are consecutive from 1627394048. The two module-wide settings
            // take 1627394048 and 1627394049, and channel n starts at 1627394050 + 8 * n.
            get;
            set;
        }

        /// <summary>
        /// Defines the most prominent temperature unit used in the project
        /// </summary>
        /// <param name="index"> = 1627394049</param>
        [ParameterBind(1627394049, "Value")]
        [Exportable]
        public TemperatureUnitEnum TemperatureUnit
        {
            // Only this unit setting is module-wide. Each channel's alarm limits below are plain
            // ints with no unit or scaling applied here, so they are interpreted by whatever reads
            // the exported value.
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as type for channel 0
        /// </summary>
        /// <param name="index"> = 1627394050</param>
        [ParameterBind(1627394050, "Value")]
        [Exportable]
        public InputTypeRtdEnum Input00Type
        {
            // Each channel occupies eight indices in a fixed order: type, wiring, digital filter,
            // alarms enabled, high-high, high, low, low-low. For channel 3, type is 1627394050 +
            // 24 = 1627394074.
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as wire configuration for channel 0
        /// </summary>
        /// <param name="index"> = 1627394051</param>
        [ParameterBind(1627394051, "Value")]
        [Exportable]
        public WireConfigurationEnum Input00WireConfig
        {
            // This is index 1 of the channel block, so channel n's wiring sits at 1627394051 + 8 *
            // n. For channel 0 that is 1627394051.
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as digital filter for channel 0
        /// </summary>
        /// <param name="index"> = 1627394052</param>
        [ParameterBind(1627394052, "Value")]
        [Exportable]
        public DigitalFilterEnum Input00DigitalFilter
        {
            // This is index 2 of the channel block. It is separate from the module-wide noise
            // suppression filter at 1627394048.
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Alarm State of channel 0
        /// </summary>
        /// <param name="index"> = 1627394053</param>
        [ParameterBind(1627394053, "Value")]
        [Exportable]
        public TrueFalseEnum Input00AlarmsEnabled
        {
            // This is index 3 of the channel block. The four limits that follow are bound and
            // exported whether or not this is set, so turning alarms off does not clear them.
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as High-High Alarm value of channel 0
        /// </summary>
        /// <param name="index"> = 1627394054</param>
        [ParameterBind(1627394054, "Value")]
        [Exportable]
        public int Input00AlarmsHighHigh
        {
            // This is index 4 of the channel block. No ordering between high-high, high, low and
            // low-low is enforced here, so any int values are accepted.
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as High Alarm value of channel 0
        /// </summary>
        /// <param name="index"> = 1627394055</param>
        [ParameterBind(1627394055, "Value")]
        [Exportable]
        public int Input00AlarmHigh
        {
            // This is index 5 of the channel block. Note the name is singular "Alarm", unlike
            // "AlarmsHighHigh"; keep each name as it is if exported names must stay stable.
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Low Alarm value of channel 0
        /// </summary>
        /// <param name="index"> = 1627394056</param>
        [ParameterBind(1627394056, "Value")]
        [Exportable]
        public int Input00AlarmLow
        {
            // This is index 6 of the channel block.
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Low-Low Alarm value of channel 0
        /// </summary>
        /// <param name="index"> = 1627394057</param>
        [ParameterBind(1627394057, "Value")]
        [Exportable]
        public int Input00AlarmLowLow
        {
            // This is index 7 and the last of channel 0. Channel 1 therefore starts at 1627394058.
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as type for channel 1
        /// </summary>
        /// <param name="index"> = 1627394058</param>
        [ParameterBind(1627394058, "Value")]
        [Exportable]
        public InputTypeRtdEnum Input01Type
        {
            // Channel 1 block: 1627394058 to 1627394065. An index that is off by one shifts every
            // later parameter onto its neighbour's value.
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as wire configuration for channel 1
        /// </summary>
        /// <param name="index"> = 1627394059</param>
        [ParameterBind(1627394059, "Value")]
        [Exportable]
        public WireConfigurationEnum Input01WireConfig
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as digital filter for channel 1
        /// </summary>
        /// <param name="index"> = 1627394060</param>
        [ParameterBind(1627394060, "Value")]
        [Exportable]
        public DigitalFilterEnum Input01DigitalFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Alarm State of channel 1
        /// </summary>
        /// <param name="index"> = 1627394061</param>
        [ParameterBind(1627394061, "Value")]
        [Exportable]
        public TrueFalseEnum Input01AlarmsEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as High-High Alarm value of channel 1
        /// </summary>
        /// <param name="index"> = 1627394062</param>
        [ParameterBind(1627394062, "Value")]
        [Exportable]
        public int Input01AlarmsHighHigh
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as High Alarm value of channel 1
        /// </summary>
        /// <param name="index"> = 1627394063</param>
        [ParameterBind(1627394063, "Value")]
        [Exportable]
        public int Input01AlarmHigh
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Low Alarm value of channel 1
        /// </summary>
        /// <param name="index"> = 1627394064</param>
        [ParameterBind(1627394064, "Value")]
        [Exportable]
        public int Input01AlarmLow
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Low-Low Alarm value of channel 1
        /// </summary>
        /// <param name="index"> = 1627394065</param>
        [ParameterBind(1627394065, "Value")]
        [Exportable]
        public int Input01AlarmLowLow
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as type for channel 2
        /// </summary>
        /// <param name="index"> = 1627394066</param>
        [ParameterBind(1627394066, "Value")]
        [Exportable]
        public InputTypeRtdEnum Input02Type
        {
            // Channel 2 block: 1627394066 to 1627394073.
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as wire configuration for channel 2
        /// </summary>
        /// <param name="index"> = 1627394067</param>
        [ParameterBind(1627394067, "Value")]
        [Exportable]
        public WireConfigurationEnum Input02WireConfig
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as digital filter for channel 2
        /// </summary>
        /// <param name="index"> = 1627394068</param>
        [ParameterBind(1627394068, "Value")]
        [Exportable]
        public DigitalFilterEnum Input02DigitalFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Alarm State of channel 2
        /// </summary>
        /// <param name="index"> = 1627394069</param>
        [ParameterBind(1627394069, "Value")]
        [Exportable]
        public TrueFalseEnum Input02AlarmsEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as High-High Alarm value of channel 2
        /// </summary>
        /// <param name="index"> = 1627394070</param>
        [ParameterBind(1627394070, "Value")]
        [Exportable]
        public int Input02AlarmsHighHigh
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as High Alarm value of channel 2
        /// </summary>
        /// <param name="index"> = 1627394071</param>
        [ParameterBind(1627394071, "Value")]
        [Exportable]
        public int Input02AlarmHigh
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Low Alarm value of channel 2
        /// </summary>
        /// <param name="index"> = 1627394072</param>
        [ParameterBind(1627394072, "Value")]
        [Exportable]
        public int Input02AlarmLow
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Low-Low Alarm value of channel 2
        /// </summary>
        /// <param name="index"> = 1627394073</param>
        [ParameterBind(1627394073, "Value")]
        [Exportable]
        public int Input02AlarmLowLow
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as type for channel 3
        /// </summary>
        /// <param name="index"> = 1627394074</param>
        [ParameterBind(1627394074, "Value")]
        [Exportable]
        public InputTypeRtdEnum Input03Type
        {
            // Channel 3 block: 1627394074 to 1627394081.
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as wire configuration for channel 3
        /// </summary>
        /// <param name="index"> = 1627394075</param>
        [ParameterBind(1627394075, "Value")]
        [Exportable]
        public WireConfigurationEnum Input03WireConfig
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as digital filter for channel 3
        /// </summary>
        /// <param name="index"> = 1627394076</param>
        [ParameterBind(1627394076, "Value")]
        [Exportable]
        public DigitalFilterEnum Input03DigitalFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Alarm State of channel 3
        /// </summary>
        /// <param name="index"> = 1627394077</param>
        [ParameterBind(1627394077, "Value")]
        [Exportable]
        public TrueFalseEnum Input03AlarmsEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as High-High Alarm value of channel 3
        /// </summary>
        /// <param name="index"> = 1627394078</param>
        [ParameterBind(1627394078, "Value")]
        [Exportable]
        public int Input03AlarmsHighHigh
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as High Alarm value of channel 3
        /// </summary>
        /// <param name="index"> = 1627394079</param>
        [ParameterBind(1627394079, "Value")]
        [Exportable]
        public int Input03AlarmHigh
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Low Alarm value of channel 3
        /// </summary>
        /// <param name="index"> = 1627394080</param>
        [ParameterBind(1627394080, "Value")]
        [Exportable]
        public int Input03AlarmLow
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Low-Low Alarm value of channel 3
        /// </summary>
        /// <param name="index"> = 1627394081</param>
        [ParameterBind(1627394081, "Value")]
        [Exportable]
        public int Input03AlarmLowLow
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as type for channel 4
        /// </summary>
        /// <param name="index"> = 1627394082</param>
        [ParameterBind(1627394082, "Value")]
        [Exportable]
        public InputTypeRtdEnum Input04Type
        {
            // Channel 4 block: 1627394082 to 1627394089.
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as wire configuration for channel 4
        /// </summary>
        /// <param name="index"> = 1627394083</param>
        [ParameterBind(1627394083, "Value")]
        [Exportable]
        public WireConfigurationEnum Input04WireConfig
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as digital filter for channel 4
        /// </summary>
        /// <param name="index"> = 1627394084</param>
        [ParameterBind(1627394084, "Value")]
        [Exportable]
        public DigitalFilterEnum Input04DigitalFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Alarm State of channel 4
        /// </summary>
        /// <param name="index"> = 1627394085</param>
        [ParameterBind(1627394085, "Value")]
        [Exportable]
        public TrueFalseEnum Input04AlarmsEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as High-High Alarm value of channel 4
        /// </summary>
        /// <param name="index"> = 1627394086</param>
        [ParameterBind(1627394086, "Value")]
        [Exportable]
        public int Input04AlarmsHighHigh
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as High Alarm value of channel 4
        /// </summary>
        /// <param name="index"> = 1627394087</param>
        [ParameterBind(1627394087, "Value")]
        [Exportable]
        public int Input04AlarmHigh
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Low Alarm value of channel 4
        /// </summary>
        /// <param name="index"> = 1627394088</param>
        [ParameterBind(1627394088, "Value")]
        [Exportable]
        public int Input04AlarmLow
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Low-Low Alarm value of channel 4
        /// </summary>
        /// <param name="index"> = 1627394089</param>
        [ParameterBind(1627394089, "Value")]
        [Exportable]
        public int Input04AlarmLowLow
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as type for channel 5
        /// </summary>
        /// <param name="index"> = 1627394090</param>
        [ParameterBind(1627394090, "Value")]
        [Exportable]
        public InputTypeRtdEnum Input05Type
        {
            // Channel 5 block: 1627394090 to 1627394097.
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as wire configuration for channel 5
        /// </summary>
        /// <param name="index"> = 1627394091</param>
        [ParameterBind(1627394091, "Value")]
        [Exportable]
        public WireConfigurationEnum Input05WireConfig
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as digital filter for channel 5
        /// </summary>
        /// <param name="index"> = 1627394092</param>
        [ParameterBind(1627394092, "Value")]
        [Exportable]
        public DigitalFilterEnum Input05DigitalFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Alarm State of channel 5
        /// </summary>
        /// <param name="index"> = 1627394093</param>
        [ParameterBind(1627394093, "Value")]
        [Exportable]
        public TrueFalseEnum Input05AlarmsEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as High-High Alarm value of channel 5
        /// </summary>
        /// <param name="index"> = 1627394094</param>
        [ParameterBind(1627394094, "Value")]
        [Exportable]
        public int Input05AlarmsHighHigh
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as High Alarm value of channel 5
        /// </summary>
        /// <param name="index"> = 1627394095</param>
        [ParameterBind(1627394095, "Value")]
        [Exportable]
        public int Input05AlarmHigh
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Low Alarm value of channel 5
        /// </summary>
        /// <param name="index"> = 1627394096</param>
        [ParameterBind(1627394096, "Value")]
        [Exportable]
        public int Input05AlarmLow
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Low-Low Alarm value of channel 5
        /// </summary>
        /// <param name="index"> = 1627394097</param>
        [ParameterBind(1627394097, "Value")]
        [Exportable]
        public int Input05AlarmLowLow
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as type for channel 6
        /// </summary>
        /// <param name="index"> = 1627394098</param>
        [ParameterBind(1627394098, "Value")]
        [Exportable]
        public InputTypeRtdEnum Input06Type
        {
            // Channel 6 block: 1627394098 to 1627394105.
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as wire configuration for channel 6
        /// </summary>
        /// <param name="index"> = 1627394099</param>
        [ParameterBind(1627394099, "Value")]
        [Exportable]
        public WireConfigurationEnum Input06WireConfig
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as digital filter for channel 6
        /// </summary>
        /// <param name="index"> = 1627394100</param>
        [ParameterBind(1627394100, "Value")]
        [Exportable]
        public DigitalFilterEnum Input06DigitalFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Alarm State of channel 6
        /// </summary>
        /// <param name="index"> = 1627394101</param>
        [ParameterBind(1627394101, "Value")]
        [Exportable]
        public TrueFalseEnum Input06AlarmsEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as High-High Alarm value of channel 6
        /// </summary>
        /// <param name="index"> = 1627394102</param>
        [ParameterBind(1627394102, "Value")]
        [Exportable]
        public int Input06AlarmsHighHigh
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as High Alarm value of channel 6
        /// </summary>
        /// <param name="index"> = 1627394103</param>
        [ParameterBind(1627394103, "Value")]
        [Exportable]
        public int Input06AlarmHigh
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Low Alarm value of channel 6
        /// </summary>
        /// <param name="index"> = 1627394104</param>
        [ParameterBind(1627394104, "Value")]
        [Exportable]
        public int Input06AlarmLow
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Low-Low Alarm value of channel 6
        /// </summary>
        /// <param name="index"> = 1627394105</param>
        [ParameterBind(1627394105, "Value")]
        [Exportable]
        public int Input06AlarmLowLow
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as type for channel 7
        /// </summary>
        /// <param name="index"> = 1627394106</param>
        [ParameterBind(1627394106, "Value")]
        [Exportable]
        public InputTypeRtdEnum Input07Type
        {
            // Channel 7 block: 1627394106 to 1627394113. 1627394113 is the last index, giving 2 +
            // 8 * 8 = 66 parameters in total.
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as wire configuration for channel 7
        /// </summary>
        /// <param name="index"> = 1627394107</param>
        [ParameterBind(1627394107, "Value")]
        [Exportable]
        public WireConfigurationEnum Input07WireConfig
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as digital filter for channel 7
        /// </summary>
        /// <param name="index"> = 1627394108</param>
        [ParameterBind(1627394108, "Value")]
        [Exportable]
        public DigitalFilterEnum Input07DigitalFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Alarm State of channel 7
        /// </summary>
        /// <param name="index"> = 1627394109</param>
        [ParameterBind(1627394109, "Value")]
        [Exportable]
        public TrueFalseEnum Input07AlarmsEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as High-High Alarm value of channel 7
        /// </summary>
        /// <param name="index"> = 1627394110</param>
        [ParameterBind(1627394110, "Value")]
        [Exportable]
        public int Input07AlarmsHighHigh
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as High Alarm value of channel 7
        /// </summary>
        /// <param name="index"> = 1627394111</param>
        [ParameterBind(1627394111, "Value")]
        [Exportable]
        public int Input07AlarmHigh
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Low Alarm value of channel 7
        /// </summary>
        /// <param name="index"> = 1627394112</param>
        [ParameterBind(1627394112, "Value")]
        [Exportable]
        public int Input07AlarmLow
        {
            get;
            set;
        }

        /// <summary>
        /// Defines the value used as Low-Low Alarm value of channel 7
        /// </summary>
        /// <param name="index"> = 1627394113</param>
        [ParameterBind(1627394113, "Value")]
        [Exportable]
        public int Input07AlarmLowLow
        {
            get;
            set;
        }

        /// <summary>
        /// This carries neither ParameterBind nor Exportable, so it is not written as a device
        /// parameter or exported. It stays null until SetDeviceBinding is called.
        /// </summary>
        public IMetaObject MetaObject { get; private set; }

        /// <summary>
        /// Stores the meta object this binding belongs to
        /// </summary>
        /// <param name="metaObject">The meta object of the device</param>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            // A later call replaces the stored meta object. A null argument is stored as given,
            // with no check here.
            this.MetaObject = metaObject;
        }
    }
}
