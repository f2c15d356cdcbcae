/*
 * Defines the category that the device-communication commands return from Category, with one
 * localized string for both caption and description.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  /// <summary>
  /// DeviceCommunicationCommandCategory 
  /// </summary>
  [TypeGuid("{35B7BDBB-0CDE-4d4a-A81B-09A7CB73D0A7}")]
  public class DeviceCommunicationCommandCategory : ICommandCategory
  {
    /// <summary>
    /// Same value as the TypeGuid attribute that the static Guid property reads; change both
    /// together or they disagree.
    /// </summary>
    internal static readonly Guid COMMUNICATION_CATEGORY = new Guid("{35B7BDBB-0CDE-4d4a-A81B-09A7CB73D0A7}");

    #region ICommandCategory Members

    /// <summary>
    /// Gets description.
    /// </summary>
    public string Description
    {
      get
      {
        return Strings.Command_Category_Name;
      }
    }

    /// <summary>
    /// Gets caption.
    /// </summary>
    public string Text
    {
      get
      {
        return Strings.Command_Category_Name;
      }
    }

    /// <summary>
    /// CategoryGuid
    /// </summary>
    public static Guid Guid
    {
      get
      {
        // Reads the first TypeGuid attribute declared on this type itself, ignoring inherited
        // ones; throws if that attribute is removed.
        return ((TypeGuidAttribute)typeof(DeviceCommunicationCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
      }
    }
    #endregion
  }
}
