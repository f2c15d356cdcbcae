using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualEditor
{
  /// <summary>
  /// Category under which the visualization editor reports its messages; shared through Singleton
  /// rather than created per message.
  /// </summary>
  [TypeGuid("{8287E7E9-1EBD-4310-B0F8-4E70247E8C0E}")]
  public class VisualMessageCategory : IMessageCategory
  {
    public static readonly IMessageCategory Singleton = new VisualMessageCategory();

    #region IMessageCategory Members

    /// <summary>
    /// No icon is supplied, so the host decides how to show the category without one.
    /// </summary>
    public System.Drawing.Icon Icon
    {
      get { return null; }
    }

    public string Text
    {
      get { return Strings.Visualization_Name; }
    }

    #endregion
  }

  /// <summary>
  /// Message of the VisualEditor
  /// </summary>
  internal class VisualMessage : PELTELOR.ElreVia.Utilities.MessageStorageMessage, PELTELOR.ElreVia.Core.Messages.IMessage
  {
    /// <summary>
    /// Constructor for an error message.
    /// </summary>
    /// <param name="stText">the messag text</param>
    public VisualMessage(string stText)
      : base(ProjectHandleIntern,
      Guid.Empty, stText, 16, 0, 0, 0)
    { }

    /// <summary>
    /// Constructor for a message with the given severity.
    /// </summary>
    /// <param name="sev">the severity of the message</param>
    /// <param name="stText">the message text</param>
    public VisualMessage(Severity sev, string stText)
      : base(ProjectHandleIntern, Guid.Empty, stText, (int)sev, 0, 0, 0)
    { }

    /// <summary>
    /// Constructor for a message for a visualization object.
    /// </summary>
    /// <param name="sev">the severity of the message</param>
    /// <param name="stText">the message text</param>
    /// <param name="objGuid">the guid of the related visualization object</param>
    public VisualMessage(Severity sev, string stText, Guid objGuid)
      : base(ProjectHandleIntern, objGuid, stText, (int)sev, 0, 0, 0)
    { }

    /// <summary>
    /// Takes the project handle explicitly instead of looking up the primary project, for messages
    /// about a project other than the primary one.
    /// </summary>
    public VisualMessage(Severity sev, string stText, Guid objGuid, int nProjectHandle)
      : base(nProjectHandle, objGuid, stText, (int)sev, 0, 0, 0)
    { }

    /// <summary>
    /// lPosition is passed through as the message position inside the object; the other
    /// constructors pass 0.
    /// </summary>
    public VisualMessage(Severity sev, string stText, Guid objGuid, int nProjectHandle, long lPosition)
      : base(nProjectHandle, objGuid, stText, (int)sev, 0, lPosition, 0)
    { }

    /// <summary>
    /// Returns the severity in the target severity value format
    /// </summary>
    public Severity Severity
    {
      // Assumes the stored integer was produced from a Severity value, as every constructor here
      // does.
      get { return (Severity)this.SeverityInt; }
    }

    /// <summary>
    /// Falls back to -1 when no engine, project list or primary project exists, so a message can
    /// still be built before a project is open.
    /// </summary>
    private static int ProjectHandleIntern
    {
      get {
        if (SystemInstances.Engine  != null &&
          SystemInstances.Engine.Projects != null &&
          SystemInstances.Engine.Projects.PrimaryProject != null)
          return SystemInstances.Engine.Projects.PrimaryProject.Handle;
        else
          return -1;
      }
    }

    /// <summary>
    /// Explicit implementation so IMessage callers get the handle stored by the base class at
    /// construction time.
    /// </summary>
    int PELTELOR.ElreVia.Core.Messages.IMessage.ProjectHandle
    {
      get { return base.ProjectHandle; }
    }
  }
}
