/*
 * Defines the messages that symbol configuration reports, each carrying a text and a severity,
 * plus the category they are grouped under. The base message reports no location: project handle
 * 0, empty object guid, position 0, offset -1 and length 0. Each subclass adds location data and
 * overrides only the matching virtual properties: first an object guid, then a project handle,
 * position, offset and length. Every persisted field is readonly, set by an internal constructor
 * and tagged for serialization and duplication. The public parameterless constructors leave those
 * fields at their defaults.
 */
namespace PELTELOR.ElreVia.SymbolConfigObject
{
  using System;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Core.Messages;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.LanguageModel;

  [TypeGuid("{CAD0ACEB-BA9C-4375-BBC0-014711D3B1F2}")]
  [StorageVersion("3.3.0.0")]
  public class SymbolConfigurationMessage: GenericObject2, IMessage
  {
    /// <summary>
    /// The asserts run only in debug builds, so a release build stores a null text or an undefined
    /// severity unchecked; callers that omit the severity get Error.
    /// </summary>
    internal SymbolConfigurationMessage(string stMsg, Severity severity=Severity.Error)
    {
      System.Diagnostics.Debug.Assert(stMsg!=null, "null message!");
      System.Diagnostics.Debug.Assert(Enum.IsDefined(typeof(Severity),severity));

      _stMsg=stMsg;
      _severity=severity;
    }

    // default constructor for serialization process ONLY
    public SymbolConfigurationMessage(){}
    
  	/// <summary>
  	/// Stored under the name "Message"; an instance made with the parameterless constructor has
  	/// null here.
  	/// </summary>
  	[DefaultSerialization("Message")]
  	[DefaultDuplication(DuplicationMethod.Reference)]
    [StorageVersion("3.3.0.0")]
    internal readonly string _stMsg;
	
    [DefaultSerialization("Severity")]
    [DefaultDuplication(DuplicationMethod.Reference)]
    [StorageVersion("3.3.0.0")]
    internal readonly Severity _severity;

    /// <summary>
    /// These defaults mean "no location" and are what callers see unless a subclass overrides them;
    /// PositionOffset is -1 rather than 0.
    /// </summary>
    public virtual int ProjectHandle { get{ return (0);}}
    public virtual Guid ObjectGuid { get { return (Guid.Empty); } }
    public virtual long Position { get{ return (0); } }
    public virtual short PositionOffset { get{ return (-1); } }
    public virtual short Length { get{ return (0); } }

    /// <summary>
    /// Text and Severity are not virtual, so every subclass reports the two base fields unchanged.
    /// </summary>
    public string Text { get{ return (_stMsg);}}
    public Severity Severity { get{ return (_severity);}}
	}
	
  //==================================================================================
	
  [TypeGuid("{c855afe0-02e8-44f5-95ec-b5d69636f40f}")]
  [StorageVersion("3.5.6.0")]
  public class SymbolConfigurationMessageWithObjectGuid : SymbolConfigurationMessage
  {
    /// <summary>
    /// Unlike the base constructor, the severity has no default here and must be passed explicitly.
    /// </summary>
    internal SymbolConfigurationMessageWithObjectGuid(string stMsg, Guid objectGuid, Severity severity)
      : base(stMsg, severity)
    {
      _objectGuid = objectGuid;
    }

    // default constructor for serialization process ONLY
    public SymbolConfigurationMessageWithObjectGuid() { }

    [DefaultSerialization("ObjectGuid")]
    [DefaultDuplication(DuplicationMethod.Reference)]
    [StorageVersion("3.5.6.0")]
    internal readonly Guid _objectGuid;

    /// <summary>
    /// Replaces the base Guid.Empty with the guid given at construction, or Guid.Empty for an
    /// instance made with the parameterless constructor.
    /// </summary>
    public override Guid ObjectGuid { get { return _objectGuid; } }
  }

  //==================================================================================

  [TypeGuid("{06a86b66-ea05-41c0-91fc-6441924f08c3}")]
  [StorageVersion("3.5.6.0")]
  public sealed class SymbolConfigurationMessageWithPosition : SymbolConfigurationMessageWithObjectGuid
  {
    /// <summary>
    /// Stores the location values exactly as given, with no range check; positionLength becomes
    /// Length.
    /// </summary>
    internal SymbolConfigurationMessageWithPosition(string stMsg, Guid objectGuid,
                                                     int projectHandle, long position,
                                                     short positionOffset, short positionLength,
                                                     Severity severity)
      : base(stMsg,objectGuid,severity)
    {
        _nProjectHandle = projectHandle;
        _position = position;
        _positionOffset = positionOffset;
        _length = positionLength;
    }

    /// <summary>
    /// Copies all five location values from position, and position must not be null because it is
    /// dereferenced while the base constructor arguments are evaluated.
    /// </summary>
    internal SymbolConfigurationMessageWithPosition(string stMsg,
                                                    ISourcePosition position,
                                                    Severity severity)
    : base(stMsg, position.ObjectGuid, severity)
  {
    _nProjectHandle = position.ProjectHandle;
    _position = position.Position;
    _positionOffset = position.PositionOffset;
    _length = position.Length;
  }

  // default constructor for serialization process ONLY
  public SymbolConfigurationMessageWithPosition(){}
    
    [DefaultSerialization("ProjectHandle")]
    [DefaultDuplication(DuplicationMethod.Reference)]
    [StorageVersion("3.5.6.0")]
    internal readonly int _nProjectHandle;

    [DefaultSerialization("Position")]
    [DefaultDuplication(DuplicationMethod.Reference)]
    [StorageVersion("3.5.6.0")]
    internal readonly long _position;
    
    [DefaultSerialization("PositionOffset")]
    [DefaultDuplication(DuplicationMethod.Reference)]
    [StorageVersion("3.5.6.0")]
    internal readonly short _positionOffset;

    [DefaultSerialization("Length")]
    [DefaultDuplication(DuplicationMethod.Reference)]
    [StorageVersion("3.5.6.0")]
    internal readonly short _length;

    public override int ProjectHandle{ get {return (_nProjectHandle);}}
    public override long Position { get { return (_position); } }
    public override short PositionOffset { get { return (_positionOffset); } }
    public override short Length { get { return (_length); } }
  }

  //==================================================================================
	
  [TypeGuid("{87900B29-3BF1-4e32-B06A-0299EFA990A6}")]
  public sealed class SymbolconfigurationCategory : IMessageCategory
  {
    #region IMessageCategory Members

    /// <summary>
    /// The text comes from the localized Strings resource, so it follows the UI language at the
    /// time it is read.
    /// </summary>
    public string Text
    {
      get { return (Strings.SymbolConfigCategory_Text); }
    }

    public System.Drawing.Icon Icon
    {
      // No icon is supplied for this category.
      get { return (null); }
    }

    #endregion
  }
}
