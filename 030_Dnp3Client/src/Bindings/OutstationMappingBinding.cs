namespace Dnp3.Client.Bindings
{
 using System;
 using System.Diagnostics.CodeAnalysis;
 using System.Globalization;

 using PELTELOR.ElreVia.Core.Objects;

 using CodeBase.DeviceBinding;
 using CodeBase.Grid;
 using CodeBase.Mappings;
 using CodeBase.Mappings.Verifiers;
 using CodeBase.Verifiers;

 using Dnp3.Client.Bindings.Verifiers;

 using ImportExport.Attributes;

 /// <summary>
 /// Represents a binding for DnpClientOutstationMapping.
 /// </summary>
 [DeviceBind("1026 8002", "0")]
 [ConnectorBind("Pelrito.DNP3_CLIENT")]
 [ParametersListHeader(10000)]
 [Point(10002, 0, 4)]
 [DeviceExportable("DnpClientOutstationMapping")]
 public class OutstationMappingBinding : IDeviceBinding, IDeviceIndexed, IMappingVariable, IMapRangeable, IPropertyReload
 {
  /// <summary>
  /// DnpIndex offset due to ObjectPosition we receive little-endian and perhaps we need shift and concatenate.
  /// </summary>
  internal const short DnpIndexOffSet = 3;

  /// <summary>
  /// Represents the static group maximum offset.
  /// </summary>
  private const short StaticGroupOffSet = 2;

  /// <summary>
  /// Initializes a new instance of the <see cref="OutstationMappingBinding" /> class.
  /// </summary>
  public OutstationMappingBinding()
  {
   // The value variable sets none of the flags. The quality variable sets the same seventh flag
   // that the diagnostic variables use.
   this.MappingVariable = new MappingVariable(false, false, false, false, false, false, false, false);
   this.QualityMappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
  }

  /// <summary>
  /// Gets the meta.
  /// </summary>
  public IMetaObject MetaObject { get; private set; }

  /// <summary>
  /// Gets or sets the index.
  /// </summary>
  public int Index { get; set; }

  /// <summary>
  /// Gets or sets the value variable.
  /// </summary>
  [PropertyDescription(ParameterSubElementName = "VariableName")]
  [VisibleInGrid]
  [PositionId(10002, 0)]
  [MappingVariableNameVerifier("MappingVariable")]
  [Exportable]
  public string ValueVariable
  {
   // The name is kept only in MappingVariable; this property stores nothing itself.
   get { return this.MappingVariable.VariableName; }
   set { this.MappingVariable.VariableName = value; }
  }

  /// <summary>
  /// Gets or sets the mapping variable.
  /// </summary>
  [MappingVariableAccessProvider]
  [ParameterBind("VariableName")]
  public MappingVariable MappingVariable { get; private set; }

  /// <summary>
  /// Gets or sets the access name.
  /// </summary>
  public string AccessName
  {
   get { return this.MappingVariable.AccessName; }
   set { this.MappingVariable.AccessName = value; }
  }

  /// <summary>
  /// Gets or sets the static group.
  /// </summary>
  [StaticObjectVerifier]
  [VisibleInGrid]
  [PositionId(10002, 2)]
  [ParameterBind("StaticGroup")]
  [Exportable]
  public int StaticGroup { get; set; }

  /// <summary>
  /// Gets or sets the DNP3 index.
  /// </summary>
  [VisibleInGrid]
  [PositionId(10002, 3)]
  [MaxRangeVerifier]
  [ParameterBind("DnpIndex")]
  [Exportable]
  public int DnpIndex { get; set; }

  /// <summary>
  /// Gets the size.
  /// </summary>
  [DisplayNameLocalized(typeof(Strings), "OutstationMappingBinding_Size")]
  [VisibleInGrid]
  [PositionId(10002, 4)]
  [ReadOnlyProperty]
  public int Size
  {
   // The size comes from the mapped variable, so it changes when the variable does.
   get { return this.MappingVariable.Size; }
  }

  /// <summary>
  /// Gets the range.
  /// </summary>
  [DisplayNameLocalized(typeof(Strings), "OutstationMappingBinding_Range")]
  [VisibleInGrid]
  [ReadOnlyProperty]
  public string Range
  {
   get
   {
    // For example, DnpIndex 10 with Size 4 gives "10..13". A size of zero or less gives "-".
    if (this.Size > 0)
    {
     return string.Format(
      CultureInfo.InvariantCulture,
      "{0}..{1}",
      this.DnpIndex,
      this.DnpIndex + this.Size - 1);
    }

    return "-";
   }
  }

  /// <summary>
  /// Gets or sets the quality variable.
  /// </summary>
  [PropertyDescription(ParameterSubElementName = "QualityVariableName")]
  [QualityVerifier]
  [VisibleInGrid]
  [PositionId(10002, 1)]
  [MappingVariableNameVerifier("QualityMappingVariable", AcceptEmptyValue = true)]
  [Exportable]
  public string QualityVariable
  {
   // The name is kept only in QualityMappingVariable.
   get { return this.QualityMappingVariable.VariableName; }
   set { this.QualityMappingVariable.VariableName = value; }
  }

  /// <summary>
  /// Gets or sets the quality mapping variable.
  /// </summary>
  [MappingVariableAccessProvider]
  [ParameterBind("QualityVariableName")]
  public MappingVariable QualityMappingVariable { get; private set; }

  /// <summary>
  /// Gets or sets the quality name.
  /// </summary>
  public string QualityAccessName
  {
   get { return this.QualityMappingVariable.AccessName; }
   set { this.QualityMappingVariable.AccessName = value; }
  }

  /// <summary>
  /// Gets the type of the mapping variable.
  /// </summary>
  public string MappingVariableType
  {
   get
   {
    return this.MappingVariable.VariableType;
   }
  }

  /// <summary>
  /// Gets the range information of variables.
  /// </summary>
  public MapRange MapRangeInformations
  {
   get
   {
    // Each read builds a new range object from the current property values.
    return new OutstationMapRange(this);
   }
  }

  /// <summary>
  /// Sets the meta object of this binding.
  /// </summary>
  /// <param name="metaObject">The object that holds this instance.</param>
  public void SetDeviceBinding(IMetaObject metaObject)
  {
   // Both mapping variables must get the binding's meta object. Any mapping variable added later
   // needs the same call.
   this.MetaObject = metaObject;
   this.MappingVariable.SetMetaObject(metaObject);
   this.QualityMappingVariable.SetMetaObject(metaObject);
  }

  /// <summary>
  /// Activates suspend reload mode.
  /// </summary>
  public void SuspendReload()
  {
   // This suspends both variables; ResumeReload resumes the same two.
   this.MappingVariable.SuspendPropertyReload();
   this.QualityMappingVariable.SuspendPropertyReload();
  }

  /// <summary>
  /// Deactivates suspend reload mode.
  /// </summary>
  public void ResumeReload()
  {
   this.MappingVariable.ResumePropertyReload();
   this.QualityMappingVariable.ResumePropertyReload();
  }

  #region Class Outstation MapRange

  /// <summary>
  /// The outstation map range representation class.
  /// </summary>
  private class OutstationMapRange : MapRange
  {
   /// <summary>
   /// Initializes a new instance of the <see cref="OutstationMapRange"/> class.
   /// </summary>
   /// <param name="mapping">The outstation mapping binding.</param>
   public OutstationMapRange(OutstationMappingBinding mapping)
   {
    // The grouping key is the static group alone, and the row offset is the binding's list index.
    this.Grouping = new int[] { mapping.StaticGroup };
    this.Index = mapping.DnpIndex;
    this.Size = mapping.Size;
    this.Range = mapping.Range;
    this.RowOffset = mapping.Index;

    var adapter = new DeviceAdapter();
    adapter.AddDeviceBindType(typeof(OutstationMappingBinding));

    // The index limits are read from the DnpIndex property description and are not fixed here.
    var property = adapter.GetPropertyDescription(typeof(OutstationMappingBinding), "DnpIndex");

    // int.Parse throws if a limit is missing or is not a plain integer.
    this.MinIndex = int.Parse(property.MinValue, CultureInfo.InvariantCulture);
    this.MaxIndex = int.Parse(property.MaxValue, CultureInfo.InvariantCulture);
   }
  }

  #endregion
 }
}
