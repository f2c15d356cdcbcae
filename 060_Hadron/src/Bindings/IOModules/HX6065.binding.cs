/*
 * Ties the 074B HX6065 device to a plain settings object with no logic besides storing the meta
 * object passed to SetDeviceBinding. Each auto-property carries a ParameterBind attribute with a
 * parameter id and the "Value" field name. The ids run without gaps from 0x61001000 to 0x61001029,
 * one per property and 42 in all. They cover six general settings, then four ids for each of eight
 * inputs, then one id for each of four outputs.
 */
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.DeviceBinding;
using ImportExport.Attributes;

namespace Hadron.Bindings.IOModules
{
    #region HX6065

    /// <summary>
    /// Binds the parameters of the device "074B HX6065" on the "Pelrito.WHSB" connector to typed
    /// properties. Only members marked Exportable take part in export and import; the others are
    /// bound but stay out of exported settings.
    /// </summary>
    [DeviceExportable("HX6065_Parameters", true)]
    [DeviceBind("074B HX6065", "")]
    [ConnectorBind("Pelrito.WHSB")]
    public class HX6065ParametersBinding : IDeviceBinding
    {
        /// <summary>
        /// The six general settings take ids 0x61001000 to 0x61001005. The first three are
        /// Exportable; the transient settings that follow are not.
        /// </summary>
        [ParameterBind(0x61001000, "Value"), Exportable] public WireConfigurationACModulesEnum WireConfiguration { get; set; }
        [ParameterBind(0x61001001, "Value"), Exportable] public CalculationWindowForControlVoltage CalculationWindowForControlVoltage { get; set; }
        [ParameterBind(0x61001002, "Value"), Exportable] public CalculationWindowSize CyclesOfCalculationWindow { get; set; }
        [ParameterBind(0x61001003, "Value")] public SamplingFrequencyEnum TransientsSamplingFrequency { get; set; }
        /// <summary>
        /// No range is checked here: the setter accepts any int, including zero and negatives, for
        /// both transient counts.
        /// </summary>
        [ParameterBind(0x61001004, "Value")] public int PeriodTransientsBeforeEvent { get; set; }
        [ParameterBind(0x61001005, "Value")] public int CyclesTransientsAfterEvent { get; set; }
        /// <summary>
        /// Each input n, from 00 to 07, owns a block of four ids starting at 0x61001006 + 4*n, in
        /// the order type, transformer ratio, transient detection and threshold. For Input03 that
        /// gives 0x61001006 + 0xC = 0x61001012 for Input03Type and 0x61001015 for
        /// Input03TransientsThreshold. No two properties here share an id.
        /// </summary>
        [ParameterBind(0x61001006, "Value"), Exportable] public InputTypeACModulesEnum Input00Type { get; set; }
        /// <summary>
        /// The float is stored as given, with no check for zero or negative ratios.
        /// </summary>
        [ParameterBind(0x61001007, "Value"), Exportable] public float Input00TransformerRatio { get; set; }
        /// <summary>
        /// Within each input block only the type and ratio are Exportable; the detection flag and
        /// threshold are bound without it, like the global transient settings.
        /// </summary>
        [ParameterBind(0x61001008, "Value")] public TransientsDetectionEnum Input00DetectAndRegisterTransients { get; set; }
        [ParameterBind(0x61001009, "Value")] public int Input00TransientsThreshold { get; set; }
        [ParameterBind(0x6100100A, "Value"), Exportable] public InputTypeACModulesEnum Input01Type { get; set; }
        [ParameterBind(0x6100100B, "Value"), Exportable] public float Input01TransformerRatio { get; set; }
        [ParameterBind(0x6100100C, "Value")] public TransientsDetectionEnum Input01DetectAndRegisterTransients { get; set; }
        [ParameterBind(0x6100100D, "Value")] public int Input01TransientsThreshold { get; set; }
        [ParameterBind(0x6100100E, "Value"), Exportable] public InputTypeACModulesEnum Input02Type { get; set; }
        [ParameterBind(0x6100100F, "Value"), Exportable] public float Input02TransformerRatio { get; set; }
        [ParameterBind(0x61001010, "Value")] public TransientsDetectionEnum Input02DetectAndRegisterTransients { get; set; }
        [ParameterBind(0x61001011, "Value")] public int Input02TransientsThreshold { get; set; }
        [ParameterBind(0x61001012, "Value"), Exportable] public InputTypeACModulesEnum Input03Type { get; set; }
        [ParameterBind(0x61001013, "Value"), Exportable] public float Input03TransformerRatio { get; set; }
        [ParameterBind(0x61001014, "Value")] public TransientsDetectionEnum Input03DetectAndRegisterTransients { get; set; }
        [ParameterBind(0x61001015, "Value")] public int Input03TransientsThreshold { get; set; }
        [ParameterBind(0x61001016, "Value"), Exportable] public InputTypeACModulesEnum Input04Type { get; set; }
        [ParameterBind(0x61001017, "Value"), Exportable] public float Input04TransformerRatio { get; set; }
        [ParameterBind(0x61001018, "Value")] public TransientsDetectionEnum Input04DetectAndRegisterTransients { get; set; }
        [ParameterBind(0x61001019, "Value")] public int Input04TransientsThreshold { get; set; }
        [ParameterBind(0x6100101A, "Value"), Exportable] public InputTypeACModulesEnum Input05Type { get; set; }
        [ParameterBind(0x6100101B, "Value"), Exportable] public float Input05TransformerRatio { get; set; }
        [ParameterBind(0x6100101C, "Value")] public TransientsDetectionEnum Input05DetectAndRegisterTransients { get; set; }
        [ParameterBind(0x6100101D, "Value")] public int Input05TransientsThreshold { get; set; }
        [ParameterBind(0x6100101E, "Value"), Exportable] public InputTypeACModulesEnum Input06Type { get; set; }
        [ParameterBind(0x6100101F, "Value"), Exportable] public float Input06TransformerRatio { get; set; }
        [ParameterBind(0x61001020, "Value")] public TransientsDetectionEnum Input06DetectAndRegisterTransients { get; set; }
        [ParameterBind(0x61001021, "Value")] public int Input06TransientsThreshold { get; set; }
        [ParameterBind(0x61001022, "Value"), Exportable] public InputTypeACModulesEnum Input07Type { get; set; }
        [ParameterBind(0x61001023, "Value"), Exportable] public float Input07TransformerRatio { get; set; }
        [ParameterBind(0x61001024, "Value")] public TransientsDetectionEnum Input07DetectAndRegisterTransients { get; set; }
        [ParameterBind(0x61001025, "Value")] public int Input07TransientsThreshold { get; set; }
        /// <summary>
        /// Outputs are numbered 10 to 13 and follow straight after Input07TransientsThreshold
        /// (0x61001025): Output1k sits at 0x61001026 + k. That makes Output13Type 0x61001029, the
        /// last id in the class.
        /// </summary>
        [ParameterBind(0x61001026, "Value"), Exportable] public OutputTypeEnum Output10Type { get; set; }
        [ParameterBind(0x61001027, "Value"), Exportable] public OutputTypeEnum Output11Type { get; set; }
        [ParameterBind(0x61001028, "Value"), Exportable] public OutputTypeEnum Output12Type { get; set; }
        [ParameterBind(0x61001029, "Value"), Exportable] public OutputTypeEnum Output13Type { get; set; }

        /// <summary>
        /// Null until SetDeviceBinding runs, since the private setter leaves that method as the
        /// only way to assign it.
        /// </summary>
        public IMetaObject MetaObject { get; private set; }

        /// <summary>
        /// Stores the given meta object with no null check, so passing null clears an earlier value
        /// and each later call replaces the reference.
        /// </summary>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
        }
    }

    #endregion
}
