/*
 * Holds the settings for one device of this binding kind as plain properties. Each property is
 * tagged with its own parameter id and marked exportable. One shared filter setting comes first,
 * followed by sixteen blocks of ten per-input settings, 161 properties in all. Their ids run from
 * 0x61001000 to 0x610010A0 with no gaps and no repeats. The only behaviour is SetDeviceBinding,
 * which stores the meta object it is given. The properties are auto-properties with no checks, so
 * no rule between values, such as min below max or the order of the alarm thresholds, is enforced
 * here.
 */
using CodeBase.DeviceBinding;
using ImportExport.Attributes;
using PELTELOR.ElreVia.Core.Objects;

namespace Hadron.Bindings.IOModules
{
	/// <summary>
	/// The class-level attributes carry the identity strings for this binding and its export name.
	/// The second argument of DeviceBind is an empty string and the DeviceExportable flag is true,
	/// and both are passed exactly as written.
	/// </summary>
	[DeviceBind("074B HX6000", "")]
	[ConnectorBind("Pelrito.WHSB")]
	[DeviceExportable("HX6000_Parameters", true)]
	public class HX6000ParametersBinding : IDeviceBinding
	{
		/// <summary>
		/// This is the one setting not tied to an input, and it sits at offset 0 of the range.
		/// Every ParameterBind in the class passes the same second argument, "Value". The input
		/// blocks below count their ids from 0x61001001.
		/// </summary>
		[ParameterBind(0x61001000, "Value")]
		[Exportable]
		public FilterEnum NoiseSuppressionFilter { get; set; }

		/// <summary>
		/// Input00's block starts here. Each input uses ten consecutive ids in the same order:
		/// type, min, max, digital filter, open-loop value, alarms-enabled flag, then four alarm
		/// thresholds. The block for input n starts at 0x61001001 + n × 0x0A. For Input00 that is
		/// 0x61001001, right after the shared filter.
		/// </summary>
		[ParameterBind(0x61001001, "Value")]
		[Exportable]
		public InputTypeEnum Input00Type { get; set; }

		/// <summary>
		/// Min and max are separate ints at offsets +1 and +2 of the block, and nothing checks that
		/// min stays below max. Until set, every int property in this class holds 0.
		/// </summary>
		[ParameterBind(0x61001002, "Value")]
		[Exportable]
		public int Input00MinValue { get; set; }

		[ParameterBind(0x61001003, "Value")]
		[Exportable]
		public int Input00MaxValue { get; set; }

		/// <summary>
		/// The digital filter sits at offset +3 and the open-loop value at offset +4. An unset enum
		/// property holds the value 0 of its type, whether or not that type declares a member with
		/// that value.
		/// </summary>
		[ParameterBind(0x61001004, "Value")]
		[Exportable]
		public DigitalFilterEnum Input00DigitalFilter { get; set; }

		[ParameterBind(0x61001005, "Value")]
		[Exportable]
		public OpenLoopEnum Input00OpenLoopValue { get; set; }

		/// <summary>
		/// The alarms-enabled flag is typed TrueFalseEnum rather than bool and sits at offset +5.
		/// The four thresholds after it are stored whatever this flag holds, and nothing in this
		/// class ties them together.
		/// </summary>
		[ParameterBind(0x61001006, "Value")]
		[Exportable]
		public TrueFalseEnum Input00AlarmsEnabled { get; set; }

		/// <summary>
		/// The thresholds fill offsets +6 to +9 in the order AlarmsHighHigh, AlarmHigh, AlarmLow,
		/// AlarmLowLow. Only the first is spelled with "Alarms", in every block. No check keeps the
		/// four in descending order.
		/// </summary>
		[ParameterBind(0x61001007, "Value")]
		[Exportable]
		public int Input00AlarmsHighHigh { get; set; }

		[ParameterBind(0x61001008, "Value")]
		[Exportable]
		public int Input00AlarmHigh { get; set; }

		[ParameterBind(0x61001009, "Value")]
		[Exportable]
		public int Input00AlarmLow { get; set; }

		[ParameterBind(0x6100100A, "Value")]
		[Exportable]
		public int Input00AlarmLowLow { get; set; }

		/// <summary>
		/// Input01's block is 0x61001001 + 1 × 0x0A = 0x6100100B. It follows directly on
		/// Input00AlarmLowLow at 0x6100100A, so the blocks leave no unused id between them.
		/// </summary>
		[ParameterBind(0x6100100B, "Value")]
		[Exportable]
		public InputTypeEnum Input01Type { get; set; }

		[ParameterBind(0x6100100C, "Value")]
		[Exportable]
		public int Input01MinValue { get; set; }

		[ParameterBind(0x6100100D, "Value")]
		[Exportable]
		public int Input01MaxValue { get; set; }

		[ParameterBind(0x6100100E, "Value")]
		[Exportable]
		public DigitalFilterEnum Input01DigitalFilter { get; set; }

		[ParameterBind(0x6100100F, "Value")]
		[Exportable]
		public OpenLoopEnum Input01OpenLoopValue { get; set; }

		[ParameterBind(0x61001010, "Value")]
		[Exportable]
		public TrueFalseEnum Input01AlarmsEnabled { get; set; }

		[ParameterBind(0x61001011, "Value")]
		[Exportable]
		public int Input01AlarmsHighHigh { get; set; }

		[ParameterBind(0x61001012, "Value")]
		[Exportable]
		public int Input01AlarmHigh { get; set; }

		[ParameterBind(0x61001013, "Value")]
		[Exportable]
		public int Input01AlarmLow { get; set; }

		[ParameterBind(0x61001014, "Value")]
		[Exportable]
		public int Input01AlarmLowLow { get; set; }

		/// <summary>
		/// Input02's block is 0x61001001 + 2 × 0x0A = 0x61001015. Its ten properties keep the same
		/// offsets, so Input02AlarmLowLow is 0x61001015 + 9 = 0x6100101E.
		/// </summary>
		[ParameterBind(0x61001015, "Value")]
		[Exportable]
		public InputTypeEnum Input02Type { get; set; }

		[ParameterBind(0x61001016, "Value")]
		[Exportable]
		public int Input02MinValue { get; set; }

		[ParameterBind(0x61001017, "Value")]
		[Exportable]
		public int Input02MaxValue { get; set; }

		[ParameterBind(0x61001018, "Value")]
		[Exportable]
		public DigitalFilterEnum Input02DigitalFilter { get; set; }

		[ParameterBind(0x61001019, "Value")]
		[Exportable]
		public OpenLoopEnum Input02OpenLoopValue { get; set; }

		[ParameterBind(0x6100101A, "Value")]
		[Exportable]
		public TrueFalseEnum Input02AlarmsEnabled { get; set; }

		[ParameterBind(0x6100101B, "Value")]
		[Exportable]
		public int Input02AlarmsHighHigh { get; set; }

		[ParameterBind(0x6100101C, "Value")]
		[Exportable]
		public int Input02AlarmHigh { get; set; }

		[ParameterBind(0x6100101D, "Value")]
		[Exportable]
		public int Input02AlarmLow { get; set; }

		[ParameterBind(0x6100101E, "Value")]
		[Exportable]
		public int Input02AlarmLowLow { get; set; }

		/// <summary>
		/// Input03's block is 0x61001001 + 30 = 0x6100101F.
		/// </summary>
		[ParameterBind(0x6100101F, "Value")]
		[Exportable]
		public InputTypeEnum Input03Type { get; set; }

		[ParameterBind(0x61001020, "Value")]
		[Exportable]
		public int Input03MinValue { get; set; }

		[ParameterBind(0x61001021, "Value")]
		[Exportable]
		public int Input03MaxValue { get; set; }

		[ParameterBind(0x61001022, "Value")]
		[Exportable]
		public DigitalFilterEnum Input03DigitalFilter { get; set; }

		[ParameterBind(0x61001023, "Value")]
		[Exportable]
		public OpenLoopEnum Input03OpenLoopValue { get; set; }

		[ParameterBind(0x61001024, "Value")]
		[Exportable]
		public TrueFalseEnum Input03AlarmsEnabled { get; set; }

		[ParameterBind(0x61001025, "Value")]
		[Exportable]
		public int Input03AlarmsHighHigh { get; set; }

		[ParameterBind(0x61001026, "Value")]
		[Exportable]
		public int Input03AlarmHigh { get; set; }

		[ParameterBind(0x61001027, "Value")]
		[Exportable]
		public int Input03AlarmLow { get; set; }

		[ParameterBind(0x61001028, "Value")]
		[Exportable]
		public int Input03AlarmLowLow { get; set; }

		/// <summary>
		/// Input04's block is 0x61001001 + 40 = 0x61001029. Its digital filter at offset +3 is
		/// therefore 0x6100102C.
		/// </summary>
		[ParameterBind(0x61001029, "Value")]
		[Exportable]
		public InputTypeEnum Input04Type { get; set; }

		[ParameterBind(0x6100102A, "Value")]
		[Exportable]
		public int Input04MinValue { get; set; }

		[ParameterBind(0x6100102B, "Value")]
		[Exportable]
		public int Input04MaxValue { get; set; }

		[ParameterBind(0x6100102C, "Value")]
		[Exportable]
		public DigitalFilterEnum Input04DigitalFilter { get; set; }

		[ParameterBind(0x6100102D, "Value")]
		[Exportable]
		public OpenLoopEnum Input04OpenLoopValue { get; set; }

		[ParameterBind(0x6100102E, "Value")]
		[Exportable]
		public TrueFalseEnum Input04AlarmsEnabled { get; set; }

		[ParameterBind(0x6100102F, "Value")]
		[Exportable]
		public int Input04AlarmsHighHigh { get; set; }

		[ParameterBind(0x61001030, "Value")]
		[Exportable]
		public int Input04AlarmHigh { get; set; }

		[ParameterBind(0x61001031, "Value")]
		[Exportable]
		public int Input04AlarmLow { get; set; }

		[ParameterBind(0x61001032, "Value")]
		[Exportable]
		public int Input04AlarmLowLow { get; set; }

		[ParameterBind(0x61001033, "Value")]
		[Exportable]
		public InputTypeEnum Input05Type { get; set; }

		[ParameterBind(0x61001034, "Value")]
		[Exportable]
		public int Input05MinValue { get; set; }

		[ParameterBind(0x61001035, "Value")]
		[Exportable]
		public int Input05MaxValue { get; set; }

		[ParameterBind(0x61001036, "Value")]
		[Exportable]
		public DigitalFilterEnum Input05DigitalFilter { get; set; }

		[ParameterBind(0x61001037, "Value")]
		[Exportable]
		public OpenLoopEnum Input05OpenLoopValue { get; set; }

		[ParameterBind(0x61001038, "Value")]
		[Exportable]
		public TrueFalseEnum Input05AlarmsEnabled { get; set; }

		[ParameterBind(0x61001039, "Value")]
		[Exportable]
		public int Input05AlarmsHighHigh { get; set; }

		[ParameterBind(0x6100103A, "Value")]
		[Exportable]
		public int Input05AlarmHigh { get; set; }

		[ParameterBind(0x6100103B, "Value")]
		[Exportable]
		public int Input05AlarmLow { get; set; }

		[ParameterBind(0x6100103C, "Value")]
		[Exportable]
		public int Input05AlarmLowLow { get; set; }

		/// <summary>
		/// Input06's block is 0x61001001 + 60 = 0x6100103D. Its open-loop value at offset +4 is
		/// 0x61001041.
		/// </summary>
		[ParameterBind(0x6100103D, "Value")]
		[Exportable]
		public InputTypeEnum Input06Type { get; set; }

		[ParameterBind(0x6100103E, "Value")]
		[Exportable]
		public int Input06MinValue { get; set; }

		[ParameterBind(0x6100103F, "Value")]
		[Exportable]
		public int Input06MaxValue { get; set; }

		[ParameterBind(0x61001040, "Value")]
		[Exportable]
		public DigitalFilterEnum Input06DigitalFilter { get; set; }

		[ParameterBind(0x61001041, "Value")]
		[Exportable]
		public OpenLoopEnum Input06OpenLoopValue { get; set; }

		[ParameterBind(0x61001042, "Value")]
		[Exportable]
		public TrueFalseEnum Input06AlarmsEnabled { get; set; }

		[ParameterBind(0x61001043, "Value")]
		[Exportable]
		public int Input06AlarmsHighHigh { get; set; }

		[ParameterBind(0x61001044, "Value")]
		[Exportable]
		public int Input06AlarmHigh { get; set; }

		[ParameterBind(0x61001045, "Value")]
		[Exportable]
		public int Input06AlarmLow { get; set; }

		[ParameterBind(0x61001046, "Value")]
		[Exportable]
		public int Input06AlarmLowLow { get; set; }

		/// <summary>
		/// Input07's block is 0x61001001 + 70 = 0x61001047.
		/// </summary>
		[ParameterBind(0x61001047, "Value")]
		[Exportable]
		public InputTypeEnum Input07Type { get; set; }

		[ParameterBind(0x61001048, "Value")]
		[Exportable]
		public int Input07MinValue { get; set; }

		[ParameterBind(0x61001049, "Value")]
		[Exportable]
		public int Input07MaxValue { get; set; }

		[ParameterBind(0x6100104A, "Value")]
		[Exportable]
		public DigitalFilterEnum Input07DigitalFilter { get; set; }

		[ParameterBind(0x6100104B, "Value")]
		[Exportable]
		public OpenLoopEnum Input07OpenLoopValue { get; set; }

		[ParameterBind(0x6100104C, "Value")]
		[Exportable]
		public TrueFalseEnum Input07AlarmsEnabled { get; set; }

		[ParameterBind(0x6100104D, "Value")]
		[Exportable]
		public int Input07AlarmsHighHigh { get; set; }

		[ParameterBind(0x6100104E, "Value")]
		[Exportable]
		public int Input07AlarmHigh { get; set; }

		[ParameterBind(0x6100104F, "Value")]
		[Exportable]
		public int Input07AlarmLow { get; set; }

		[ParameterBind(0x61001050, "Value")]
		[Exportable]
		public int Input07AlarmLowLow { get; set; }

		[ParameterBind(0x61001051, "Value")]
		[Exportable]
		public InputTypeEnum Input08Type { get; set; }

		[ParameterBind(0x61001052, "Value")]
		[Exportable]
		public int Input08MinValue { get; set; }

		[ParameterBind(0x61001053, "Value")]
		[Exportable]
		public int Input08MaxValue { get; set; }

		[ParameterBind(0x61001054, "Value")]
		[Exportable]
		public DigitalFilterEnum Input08DigitalFilter { get; set; }

		[ParameterBind(0x61001055, "Value")]
		[Exportable]
		public OpenLoopEnum Input08OpenLoopValue { get; set; }

		[ParameterBind(0x61001056, "Value")]
		[Exportable]
		public TrueFalseEnum Input08AlarmsEnabled { get; set; }

		[ParameterBind(0x61001057, "Value")]
		[Exportable]
		public int Input08AlarmsHighHigh { get; set; }

		[ParameterBind(0x61001058, "Value")]
		[Exportable]
		public int Input08AlarmHigh { get; set; }

		[ParameterBind(0x61001059, "Value")]
		[Exportable]
		public int Input08AlarmLow { get; set; }

		[ParameterBind(0x6100105A, "Value")]
		[Exportable]
		public int Input08AlarmLowLow { get; set; }

		/// <summary>
		/// Input09's block is 0x61001001 + 90 = 0x6100105B. Its alarms-enabled flag at offset +5 is
		/// 0x61001060.
		/// </summary>
		[ParameterBind(0x6100105B, "Value")]
		[Exportable]
		public InputTypeEnum Input09Type { get; set; }

		[ParameterBind(0x6100105C, "Value")]
		[Exportable]
		public int Input09MinValue { get; set; }

		[ParameterBind(0x6100105D, "Value")]
		[Exportable]
		public int Input09MaxValue { get; set; }

		[ParameterBind(0x6100105E, "Value")]
		[Exportable]
		public DigitalFilterEnum Input09DigitalFilter { get; set; }

		[ParameterBind(0x6100105F, "Value")]
		[Exportable]
		public OpenLoopEnum Input09OpenLoopValue { get; set; }

		[ParameterBind(0x61001060, "Value")]
		[Exportable]
		public TrueFalseEnum Input09AlarmsEnabled { get; set; }

		[ParameterBind(0x61001061, "Value")]
		[Exportable]
		public int Input09AlarmsHighHigh { get; set; }

		[ParameterBind(0x61001062, "Value")]
		[Exportable]
		public int Input09AlarmHigh { get; set; }

		[ParameterBind(0x61001063, "Value")]
		[Exportable]
		public int Input09AlarmLow { get; set; }

		[ParameterBind(0x61001064, "Value")]
		[Exportable]
		public int Input09AlarmLowLow { get; set; }

		/// <summary>
		/// Input10's block is 0x61001001 + 100 = 0x61001065. From here the two-digit input number
		/// no longer matches the low hex digits of the id, so use the formula and not the look of
		/// the id.
		/// </summary>
		[ParameterBind(0x61001065, "Value")]
		[Exportable]
		public InputTypeEnum Input10Type { get; set; }

		[ParameterBind(0x61001066, "Value")]
		[Exportable]
		public int Input10MinValue { get; set; }

		[ParameterBind(0x61001067, "Value")]
		[Exportable]
		public int Input10MaxValue { get; set; }

		[ParameterBind(0x61001068, "Value")]
		[Exportable]
		public DigitalFilterEnum Input10DigitalFilter { get; set; }

		[ParameterBind(0x61001069, "Value")]
		[Exportable]
		public OpenLoopEnum Input10OpenLoopValue { get; set; }

		[ParameterBind(0x6100106A, "Value")]
		[Exportable]
		public TrueFalseEnum Input10AlarmsEnabled { get; set; }

		[ParameterBind(0x6100106B, "Value")]
		[Exportable]
		public int Input10AlarmsHighHigh { get; set; }

		[ParameterBind(0x6100106C, "Value")]
		[Exportable]
		public int Input10AlarmHigh { get; set; }

		[ParameterBind(0x6100106D, "Value")]
		[Exportable]
		public int Input10AlarmLow { get; set; }

		[ParameterBind(0x6100106E, "Value")]
		[Exportable]
		public int Input10AlarmLowLow { get; set; }

		[ParameterBind(0x6100106F, "Value")]
		[Exportable]
		public InputTypeEnum Input11Type { get; set; }

		[ParameterBind(0x61001070, "Value")]
		[Exportable]
		public int Input11MinValue { get; set; }

		[ParameterBind(0x61001071, "Value")]
		[Exportable]
		public int Input11MaxValue { get; set; }

		[ParameterBind(0x61001072, "Value")]
		[Exportable]
		public DigitalFilterEnum Input11DigitalFilter { get; set; }

		[ParameterBind(0x61001073, "Value")]
		[Exportable]
		public OpenLoopEnum Input11OpenLoopValue { get; set; }

		[ParameterBind(0x61001074, "Value")]
		[Exportable]
		public TrueFalseEnum Input11AlarmsEnabled { get; set; }

		[ParameterBind(0x61001075, "Value")]
		[Exportable]
		public int Input11AlarmsHighHigh { get; set; }

		[ParameterBind(0x61001076, "Value")]
		[Exportable]
		public int Input11AlarmHigh { get; set; }

		[ParameterBind(0x61001077, "Value")]
		[Exportable]
		public int Input11AlarmLow { get; set; }

		[ParameterBind(0x61001078, "Value")]
		[Exportable]
		public int Input11AlarmLowLow { get; set; }

		/// <summary>
		/// Input12's block is 0x61001001 + 120 = 0x61001079. Its thresholds run from 0x6100107F to
		/// 0x61001082.
		/// </summary>
		[ParameterBind(0x61001079, "Value")]
		[Exportable]
		public InputTypeEnum Input12Type { get; set; }

		[ParameterBind(0x6100107A, "Value")]
		[Exportable]
		public int Input12MinValue { get; set; }

		[ParameterBind(0x6100107B, "Value")]
		[Exportable]
		public int Input12MaxValue { get; set; }

		[ParameterBind(0x6100107C, "Value")]
		[Exportable]
		public DigitalFilterEnum Input12DigitalFilter { get; set; }

		[ParameterBind(0x6100107D, "Value")]
		[Exportable]
		public OpenLoopEnum Input12OpenLoopValue { get; set; }

		[ParameterBind(0x6100107E, "Value")]
		[Exportable]
		public TrueFalseEnum Input12AlarmsEnabled { get; set; }

		[ParameterBind(0x6100107F, "Value")]
		[Exportable]
		public int Input12AlarmsHighHigh { get; set; }

		[ParameterBind(0x61001080, "Value")]
		[Exportable]
		public int Input12AlarmHigh { get; set; }

		[ParameterBind(0x61001081, "Value")]
		[Exportable]
		public int Input12AlarmLow { get; set; }

		[ParameterBind(0x61001082, "Value")]
		[Exportable]
		public int Input12AlarmLowLow { get; set; }

		/// <summary>
		/// Input13's block is 0x61001001 + 130 = 0x61001083.
		/// </summary>
		[ParameterBind(0x61001083, "Value")]
		[Exportable]
		public InputTypeEnum Input13Type { get; set; }

		[ParameterBind(0x61001084, "Value")]
		[Exportable]
		public int Input13MinValue { get; set; }

		[ParameterBind(0x61001085, "Value")]
		[Exportable]
		public int Input13MaxValue { get; set; }

		[ParameterBind(0x61001086, "Value")]
		[Exportable]
		public DigitalFilterEnum Input13DigitalFilter { get; set; }

		[ParameterBind(0x61001087, "Value")]
		[Exportable]
		public OpenLoopEnum Input13OpenLoopValue { get; set; }

		[ParameterBind(0x61001088, "Value")]
		[Exportable]
		public TrueFalseEnum Input13AlarmsEnabled { get; set; }

		[ParameterBind(0x61001089, "Value")]
		[Exportable]
		public int Input13AlarmsHighHigh { get; set; }

		[ParameterBind(0x6100108A, "Value")]
		[Exportable]
		public int Input13AlarmHigh { get; set; }

		[ParameterBind(0x6100108B, "Value")]
		[Exportable]
		public int Input13AlarmLow { get; set; }

		[ParameterBind(0x6100108C, "Value")]
		[Exportable]
		public int Input13AlarmLowLow { get; set; }

		[ParameterBind(0x6100108D, "Value")]
		[Exportable]
		public InputTypeEnum Input14Type { get; set; }

		[ParameterBind(0x6100108E, "Value")]
		[Exportable]
		public int Input14MinValue { get; set; }

		[ParameterBind(0x6100108F, "Value")]
		[Exportable]
		public int Input14MaxValue { get; set; }

		[ParameterBind(0x61001090, "Value")]
		[Exportable]
		public DigitalFilterEnum Input14DigitalFilter { get; set; }

		[ParameterBind(0x61001091, "Value")]
		[Exportable]
		public OpenLoopEnum Input14OpenLoopValue { get; set; }

		[ParameterBind(0x61001092, "Value")]
		[Exportable]
		public TrueFalseEnum Input14AlarmsEnabled { get; set; }

		[ParameterBind(0x61001093, "Value")]
		[Exportable]
		public int Input14AlarmsHighHigh { get; set; }

		[ParameterBind(0x61001094, "Value")]
		[Exportable]
		public int Input14AlarmHigh { get; set; }

		[ParameterBind(0x61001095, "Value")]
		[Exportable]
		public int Input14AlarmLow { get; set; }

		[ParameterBind(0x61001096, "Value")]
		[Exportable]
		public int Input14AlarmLowLow { get; set; }

		/// <summary>
		/// Input15's block is the last one: 0x61001001 + 150 = 0x61001097. Its ten ids run from
		/// 0x61001097 to 0x610010A0.
		/// </summary>
		[ParameterBind(0x61001097, "Value")]
		[Exportable]
		public InputTypeEnum Input15Type { get; set; }

		[ParameterBind(0x61001098, "Value")]
		[Exportable]
		public int Input15MinValue { get; set; }

		[ParameterBind(0x61001099, "Value")]
		[Exportable]
		public int Input15MaxValue { get; set; }

		[ParameterBind(0x6100109A, "Value")]
		[Exportable]
		public DigitalFilterEnum Input15DigitalFilter { get; set; }

		[ParameterBind(0x6100109B, "Value")]
		[Exportable]
		public OpenLoopEnum Input15OpenLoopValue { get; set; }

		[ParameterBind(0x6100109C, "Value")]
		[Exportable]
		public TrueFalseEnum Input15AlarmsEnabled { get; set; }

		[ParameterBind(0x6100109D, "Value")]
		[Exportable]
		public int Input15AlarmsHighHigh { get; set; }

		[ParameterBind(0x6100109E, "Value")]
		[Exportable]
		public int Input15AlarmHigh { get; set; }

		[ParameterBind(0x6100109F, "Value")]
		[Exportable]
		public int Input15AlarmLow { get; set; }

		/// <summary>
		/// This is the last id in the range. Its offset 0xA0 = 160 equals 1 shared id plus 16 × 10
		/// input ids, minus one because offsets start at zero. A property added after it that
		/// continues the sequence would take 0x610010A1, keeping every id in the class distinct.
		/// </summary>
		[ParameterBind(0x610010A0, "Value")]
		[Exportable]
		public int Input15AlarmLowLow { get; set; }


		/// <summary>
		/// This property carries no ParameterBind or Exportable attribute, unlike all the parameter
		/// properties above. It holds null until SetDeviceBinding runs, because a reference-typed
		/// auto-property starts as null. Its setter is private, so that method is the only way to
		/// change it from outside the class.
		/// </summary>
		public IMetaObject MetaObject { get; private set; }

		/// <summary>
		/// Stores the given meta object without checking it: a null argument is stored as null, and
		/// a later call replaces the earlier object. No parameter property is read or written here.
		/// Filling the properties and attaching a meta object are independent in this class and may
		/// happen in either order.
		/// </summary>
		public void SetDeviceBinding(IMetaObject metaObject)
		{
			this.MetaObject = metaObject;
		}
	}
}
