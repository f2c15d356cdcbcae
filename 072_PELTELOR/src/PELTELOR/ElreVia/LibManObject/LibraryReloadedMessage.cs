using System;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManObject
{
  /// <summary>
  /// This message is created when a concrete library version has been reloaded
  /// </summary>
  public class LibraryReloadedMessage : IMessage
  {
    #region private members

    private string _stLibrary;
    /// <summary>
    /// Captured when the message is built, so Text shows when the reload was reported, not when the
    /// text is read.
    /// </summary>
    private DateTime _timestamp = DateTime.Now;

    /// <summary>
    /// Internal, so only this assembly raises the message; the library name is stored as given.
    /// </summary>
    internal LibraryReloadedMessage(string stLibrary)
    {
      _stLibrary = stLibrary;
    }
    #endregion

    #region IMessage implementation

    /// <summary>
    /// Implementation of ProjectHandle property. Can't be a real handle and is always -1.
    /// </summary>
    public int ProjectHandle
    {
      get
      {
        return -1;
      }
    }

    /// <summary>
    /// Implementation of ObjectGuid property. Can't be assigned to a project object and is always Guid.Empty
    /// </summary>
    public Guid ObjectGuid
    {
      get
      {
        return Guid.Empty;
      }
    }

    /// <summary>
    /// Return the constant value -1 as a not localized position.
    /// </summary>
    public long Position
    {
      get
      {
        return -1;
      }
    }

    /// <summary>
    /// Constant value 0.
    /// </summary>
    public short PositionOffset
    {
      get
      {
        return 0;
      }
    }

    /// <summary>
    /// Constant value 0.
    /// </summary>
    public short Length
    {
      get
      {
        return 0;
      }
    }

    /// <summary>
    /// Return the message text
    /// </summary>
    public string Text
    {
      get
      {
        // The library name is put into the localized pattern first; the result is then prefixed
        // with the time.
        string stMessage = string.Format(Strings.LibraryReloaded, _stLibrary);

        // Only the time of day is shown, with no date, for example "[14:03:27] " followed by the
        // localized text.
        return string.Format("[{0}] {1}", _timestamp.ToLongTimeString(), stMessage);
      }
    }

    /// <summary>
    /// Always information.
    /// </summary>
    public Severity Severity
    {
      get
      {
        return Severity.Information;
      }
    }

    #endregion
  }
}
