namespace Dnp3.Client.Bindings
{
 using System.Diagnostics.CodeAnalysis;

 using PELTELOR.ElreVia.Core.Objects;

 using CodeBase.DeviceBinding;
 using CodeBase.Grid;
 using CodeBase.Mappings;
 using CodeBase.Mappings.Verifiers;
 using CodeBase.Verifiers;

 using Dnp3.Client.Bindings.Verifiers;

 using ImportExport.Attributes;

 /// <summary>
 /// Represents a binding for DnpClientOutstationCustomRequest.
 /// </summary>
 [DeviceBind("1026 8002", "0")]
 [ConnectorBind("Pelrito.DNP3_CLIENT")]
 [ParametersListHeader(40000)]
 [DeviceExportable("DnpClientOutstationCustomRequest")]
 public class OutstationCustomRequestBinding : IDeviceBinding, IDeviceIndexed, IPropertyReload
 {
  /// <summary>
  /// 255 is the largest value that fits in 8 bits. It decides between the 8-bit and 16-bit
  /// qualifier forms.
  /// </summary>
  private readonly int _max8bitsIntValue = 255;

  /// <summary>
  /// Initializes a new instance of the <see cref="OutstationCustomRequestBinding" /> class.
  /// </summary>
  public OutstationCustomRequestBinding()
  {
   // The diagnostic variable is created here and never replaced, so the diagnostic accessors never
   // see null.
   this.DiagnosticMappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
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
  /// Gets or sets the object variation.
  /// </summary>
  [VisibleInGrid]
  [PositionId(40002, 1)]
  [ParameterBind("ObjectVariation")]
  [Exportable]
  public int ObjectVariation { get; set; }

  /// <summary>
  /// Gets or sets the qualifier data descriptor
  /// </summary>
  [ParameterBind("Qualifier")]
  public Dnp3QualifierDD QualifierDD
  {
   get
   {
    // All is the result whenever Qualifier is neither Range nor Count.
    var dd = Dnp3QualifierDD.All;
    if (this.Qualifier == Dnp3Qualifier.Range)
    {
     // Both ends must fit in 8 bits. For example, Start 10 with Stop 300 gives Range16Bits, and
     // Start 10 with Stop 255 gives Range8Bits.
     if (this.Start <= this._max8bitsIntValue && this.Stop <= this._max8bitsIntValue)
     {
      dd = Dnp3QualifierDD.Range8Bits;
     }
     else
     {
      dd = Dnp3QualifierDD.Range16Bits;
     }
    }

    if (this.Qualifier == Dnp3Qualifier.Count)
    {
     // For example, Count 255 gives Count8Bits and Count 256 gives Count16Bits.
     if (this.Count <= this._max8bitsIntValue)
     {
      dd = Dnp3QualifierDD.Count8Bits;
     }
     else
     {
      dd = Dnp3QualifierDD.Count16Bits;
     }
    }

    return dd;
   }

   set
   {
    // Only Qualifier is stored. The 8-bit or 16-bit choice is not kept and is computed again from
    // Start, Stop and Count on each read. A value outside these three groups leaves Qualifier
    // unchanged.
    if (value == Dnp3QualifierDD.All)
    {
     this.Qualifier = Dnp3Qualifier.All;
    }

    if (value == Dnp3QualifierDD.Range8Bits || value == Dnp3QualifierDD.Range16Bits)
    {
     this.Qualifier = Dnp3Qualifier.Range;
    }

    if (value == Dnp3QualifierDD.Count8Bits || value == Dnp3QualifierDD.Count16Bits)
    {
     this.Qualifier = Dnp3Qualifier.Count;
    }
   }
  }

  /// <summary>
  /// Gets or sets the qualifier.
  /// </summary>
  [QualifierVerifier]
  [VisibleInGrid]
  [PositionId(40002, 2)]
  [PropertyDescription(ParameterSubElementName = "Qualifier")]
  [Exportable]
  public Dnp3Qualifier Qualifier { get; set; }

  /// <summary>
  /// Gets or sets the start.
  /// </summary>
  [ObfuscatedPropertyVerifier(3)]
  [ReadOnlyPropertyVerifier(3)]
  [VisibleInGrid]
  [PositionId(40002, 3)]
  [ParameterBind("Start")]
  [Exportable]
  public int Start { get; set; }

  /// <summary>
  /// Gets or sets the stop.
  /// </summary>
  [ObfuscatedPropertyVerifier(4)]
  [RangeStopVerifier]
  [ReadOnlyPropertyVerifier(4)]
  [VisibleInGrid]
  [PositionId(40002, 4)]
  [ParameterBind("Stop")]
  [Exportable]
  public int Stop { get; set; }

  /// <summary>
  /// Gets or sets the count.
  /// </summary>
  [ObfuscatedPropertyVerifier(5)]
  [ReadOnlyPropertyVerifier(5)]
  [VisibleInGrid]
  [PositionId(40002, 5)]
  [ParameterBind("Count")]
  [Exportable]
  public int Count { get; set; }

  /// <summary>
  /// Gets or sets the polling.
  /// </summary>
  [VisibleInGrid]
  [PositionId(40002, 6)]
  [ParameterBind("Period")]
  [Exportable]
  public int Polling { get; set; }

  /// <summary>
  /// Gets or sets the diagnostic variable.
  /// </summary>
  [DiagnosticsVerifier(40002, 7)]
  [MappingVariableNameVerifier("DiagnosticMappingVariable", AcceptEmptyValue = true)]
  [PositionId(40002, 7)]
  [VisibleInGrid]
  [PropertyDescription(ParameterSubElementName = "Diagnostic")]
  [Exportable]
  public string DiagnosticVariable
  {
   // The name is stored only in the diagnostic mapping variable.
   get { return this.DiagnosticMappingVariable.VariableName; }
   set { this.DiagnosticMappingVariable.VariableName = value; }
  }

  /// <summary>
  /// Gets or sets the diagnostic mapping variable.
  /// </summary>
  [MappingVariableAccessProvider]
  [ParameterBind("Diagnostic")]
  public MappingVariable DiagnosticMappingVariable { get; private set; }

  /// <summary>
  /// Gets or sets the diagnostic access name.
  /// </summary>
  public string DiagnosticAccessName
  {
   get { return this.DiagnosticMappingVariable.AccessName; }
   set { this.DiagnosticMappingVariable.AccessName = value; }
  }

  /// <summary>
  /// Sets the meta object of this binding.
  /// </summary>
  /// <param name="metaObject">The object that holds this instance.</param>
  public void SetDeviceBinding(IMetaObject metaObject)
  {
   // The mapping variable gets the same meta object as the binding.
   this.MetaObject = metaObject;
   this.DiagnosticMappingVariable.SetMetaObject(metaObject);
  }

  /// <summary>
  /// Activates suspend reload mode.
  /// </summary>
  public void SuspendReload()
  {
   // This suspends the diagnostic variable's reload; ResumeReload must undo it.
   this.DiagnosticMappingVariable.SuspendPropertyReload();
  }

  /// <summary>
  /// Deactivates suspend reload mode.
  /// </summary>
  public void ResumeReload()
  {
   this.DiagnosticMappingVariable.ResumePropertyReload();
  }
 }
}
