namespace Dnp3.Client.Bindings
{
 using System.Diagnostics.CodeAnalysis;

 using PELTELOR.ElreVia.Core.Objects;

 using CodeBase.DeviceBinding;

 using ImportExport.Attributes;

 using CodeBase.Verifiers;

 /// <summary>
 /// Represents a binding for DnpClientTerminal.
 /// </summary>
 [DeviceBind("1026 8002", "1")]
 [ConnectorBind("Pelrito.DNP3_TERMINAL")]
 [DeviceExportable("DnpClientTerminal")]
 public class TerminalBinding : IDeviceBinding
 {
  /// <summary>
  /// Initializes a new instance of the <see cref="TerminalBinding" /> class.
  /// </summary>
  public TerminalBinding()
  {
  }

  /// <summary>
  /// Gets the meta.
  /// </summary>
  public IMetaObject MetaObject { get; private set; }

  /// <summary>
  /// Gets or sets the client IP address.
  /// </summary>
  [IPAddressVerifier(2)]
  [ParameterBind(2)]
  [PositionId(2)]
  [Exportable]
  public string ClientIPAddress { get; set; }

  /// <summary>
  /// Gets or sets the client port.
  /// </summary>
  [ParameterBind(3)]
  [PositionId(3)]
  [Exportable]
  public int Port { get; set; }

  /// <summary>
  /// Gets or sets the Link layer confirmation mode.
  /// </summary>
  [ParameterBind(6)]
  [PositionId(6)]
  [Exportable]
  public Dnp3ConfirmationMode LinkLayerConfirmationMode { get; set; }

  /// <summary>
  /// Gets or sets the confirm time out.
  /// </summary>
  [ParameterBind(7)]
  [PositionId(7)]
  [Exportable]
  public long ConfirmTimeOut { get; set; }

  /// <summary>
  /// Gets or sets the max retries.
  /// </summary>
  [ParameterBind(8)]
  [PositionId(8)]
  [Exportable]
  public int MaxRetries { get; set; }

  /// <summary>
  /// Sets the meta object of this binding.
  /// </summary>
  /// <param name="metaObject">The object that holds this instance.</param>
  public void SetDeviceBinding(IMetaObject metaObject)
  {
   // Only the owning meta object is set here. Each parameter property carries equal ParameterBind
   // and PositionId numbers (2, 3, 6, 7, 8).
   this.MetaObject = metaObject;
  }
 }
}
