namespace Dnp3.Client.Bindings
{
 using System.Diagnostics.CodeAnalysis;

 using PELTELOR.ElreVia.Core.Objects;

 using CodeBase.DeviceBinding;
 using CodeBase.Mappings;

 using ImportExport.Attributes;

 /// <summary>
 /// Represents a binding for DnpClient.
 /// </summary>
 [DeviceBind("1026 8002", "")]
 [ConnectorBind("Pelrito.DNP3_CLIENT")]
 [DeviceExportable("DnpClient")]
 public class Dnp3ClientBinding : IDeviceBinding, IDeviceDiagnostic
 {
  /// <summary>
  /// Initializes a new instance of the <see cref="Dnp3ClientBinding" /> class.
  /// </summary>
  public Dnp3ClientBinding()
  {
   // The diagnostic variable is created here and has a private setter, so the DiagnosticVariable
   // accessors always reach the same non-null instance.
   this.DiagnosticMappingVariable = new MappingVariable(false, false, false, false, false, false, true, false);
  }

  /// <summary>
  /// Gets the meta.
  /// </summary>
  public IMetaObject MetaObject { get; private set; }

  /// <summary>
  /// Gets or sets the address master.
  /// </summary>
  [PositionId(0)]
  [ParameterBind(0)]
  [Exportable]
  public int AddressMaster { get; set; }

  /// <summary>
  /// Gets or sets the diagnostic variable.
  /// </summary>
  public string DiagnosticVariable
  {
   // The name lives only in the mapping variable; this property holds no state of its own.
   get { return this.DiagnosticMappingVariable.VariableName; }
   set { this.DiagnosticMappingVariable.VariableName = value; }
  }

  /// <summary>
  /// Gets or sets the mapping variable.
  /// </summary>
  [ParameterBind(2147483670)]
  [MappingVariableAccessProvider]
  public MappingVariable DiagnosticMappingVariable { get; private set; }

  /// <summary>
  /// Sets the meta object of this binding.
  /// </summary>
  /// <param name="metaObject">The object that holds this instance.</param>
  public void SetDeviceBinding(IMetaObject metaObject)
  {
   this.MetaObject = metaObject;
   // The mapping variable gets the same meta object as the binding.
   this.DiagnosticMappingVariable.SetMetaObject(metaObject);
  }
 }
}
