using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.UndoManagement;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.DefaultNavigators
{
  #region FolderObject
  /// <summary>
  /// Base type for all folder objects.
  /// </summary>
  [TypeGuid("{738BEA1E-99BB-4f04-90BB-A7A567E74E3A}")]
  [StorageVersion("3.3.0.0")]
  public class FolderObject : GenericObject2, IFolderObject
  {
    /// <summary>
    /// Member holding the guid of the structured view.
    /// </summary>
    [DefaultSerialization("StructuredViewGuid"), StorageVersion("3.3.0.0")]
    [DefaultDuplication(DuplicationMethod.Shallow)]
#pragma warning disable 0169
    private Guid _structuredViewGuid;
#pragma warning restore 0169

    /// <summary>
    /// Set by the object manager through MetaObject; not serialized, unlike _structuredViewGuid.
    /// </summary>
    private IMetaObject _metaObject;
    #region Implementation of IObject/IGenericObject

    /// <summary>
    /// Zero means the relationship check passes; folders place no constraints on parent or
    /// children.
    /// </summary>
    public int CheckRelationships(IObject parentObject, IObject[] childObjects)
    {
      // no special check
      return 0;
    }

    public bool CanRename
    {
      get { return true; }
    }

    /// <summary>
    /// Always false, so no child object type is accepted under a folder.
    /// </summary>
    public bool AcceptsChildObject(Type childObjectType)
    {
      // no child objects are accepted
      return false;
    }

    /// <summary>
    /// Get guid of namespace. Empty if no namespace is defined.
    /// </summary>
    public Guid Namespace
    {
      get
      {
        return Guid.Empty;
      }
    }

    public void HandleRenamed()
    {

    }

    public string GetPositionText(long nPosition)
    {
      return null;
    }

    public IMetaObject MetaObject
    {
      get { return _metaObject; }
      set { _metaObject = value; }
    }

    public bool CheckName(string stName)
    {
      return CheckFolderName(stName);
    }

    /// <summary>
    /// A folder name must contain at least one non-whitespace character. Null, "" and "   " are
    /// rejected. Names are not checked for duplicates here.
    /// </summary>
    public static bool CheckFolderName(string stName)
    {
      return stName != null && stName.Trim().Length > 0;
    }

    /// <summary>
    /// Null rather than an empty array; folders carry no embedded objects.
    /// </summary>
    public IEmbeddedObject[] EmbeddedObjects
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// Returns a UniqueIdGenerator object if this object wants to generate unique IDs.
    /// </summary>
    /// <value>Unique ID generator or null if object does not want to generate unique IDs.</value>
    public IUniqueIdGenerator UniqueIdGenerator { get { return null; } }

    /// <summary>
    /// Null means a folder has no searchable text content, whatever the position or length.
    /// </summary>
    public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
    {
      return null;
    }

    /// <summary>
    /// The object accepts a parent only when the parent is null, that is, only at the top level.
    /// </summary>
    public bool AcceptsParentObject(IObject parentObject)
    {
      return parentObject == null;
    }

    /// <summary>
    /// Gets or sets the structured view guid of this folder.
    /// </summary>
    public Guid StructuredViewGuid { get { return _structuredViewGuid; } set { _structuredViewGuid = value; } }

    /// <summary>
    /// Determines whether the generic properties dialog has to be displayed.
    /// true: Properties available, Generic dialog is shown
    /// false: No properties available, do a notify.
    /// This method is also called to determine whether the object is opened by double click in the navigator.
    /// </summary>
    /// <value>True if default properties with preview are wanted.</value>
    public bool ShowPropertiesDialog { get { return true; } }

    /// <summary>
    /// Is property ExcludeFromBuild in Properties of object enabled?
    /// </summary>
    public bool ExcludeFromBuildEnabled { get { return true; } }

    /// <summary>
    /// Is property External in Properties of object enabled?
    /// </summary>
    public bool ExternalEnabled { get { return false; } }

    /// <summary>
    /// Is property EnableSystemCall in Properties of object enabled?
    /// </summary>
    public bool EnableSystemCallEnabled { get { return false; } }

    /// <summary>
    /// Is property LinkAlways in properties of object enabled?
    /// </summary>
    public bool LinkAlwaysEnabled { get { return false; } }

    /// <summary>
    /// Is property to show compiler define dialog available?
    /// </summary>
    public bool CompilerDefinesEnabled { get { return false; } }

    #endregion
  }
  #endregion
  
  #region FolderObjectFactory
  /// <summary>
  /// Factory for folder objects.
  /// </summary>
  [TypeGuid("{BA66A801-C738-4176-B072-DFE26ACE36D3}")]
  public class FolderObjectFactory : IObjectFactory
  {
    /// <summary>
    /// Owner draw control with editor for new object name.
    /// </summary>
    public Control ObjectNameControl
    {
      // Null means no custom name editor; the host's default naming applies.
      get { return null; }
    }
    /// <summary>
    /// A large icon for the folder object.
    /// May be null
    /// </summary>
    public Icon LargeIcon
    {
      get
      {
        // The resource name must match the embedded resource path in this assembly, or no icon is
        // found.
        return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
          "PELTELOR.ElreVia.DefaultNavigators.Resources.FolderLarge.ico");
      }
    }

    public string Description
    {
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Folder_Description"); }
    }

    #region Implementation of IObjectFactory

    /// <summary>
    /// Get guid of namespace. Empty if no namespace is defined.
    /// </summary>
    public Guid Namespace
    {
      get
      {
        return Guid.Empty;
      }
    }
    /// <summary>
    /// Batch arguments are ignored; a batch-created folder is identical to an interactively created
    /// one.
    /// </summary>
    public IObject Create(string[] stBatchArguments)
    {
      return Create();
    }

    public IObject Create()
    {
      // Each call returns a new folder with an empty StructuredViewGuid and no meta object.
      return new FolderObject();
    }

    /// <summary>
    /// Called after an object has been created. Nothing to do for folders.
    /// </summary>
    /// <param name="nProjectHandle">not used</param>
    /// <param name="guidObject">not used</param>
    public void ObjectCreated(int nProjectHandle, Guid guidObject)
    {
    }

    /// <summary>
    /// Null means the factory supplies no base name for new folders.
    /// </summary>
    public string ObjectBaseName
    {
      get { return null; }
    }

    public Type ObjectType
    {
      get { return typeof(FolderObject); }
    }

    public string Name
    {
      get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Folder_Name"); }
    }

    /// <summary>
    /// Null, matching FolderObject.EmbeddedObjects, which also returns null.
    /// </summary>
    public Type[] EmbeddedObjectTypes
    {
      get { return null; }
    }

    public Icon SmallIcon
    {
      get
      {
        return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
          "PELTELOR.ElreVia.DefaultNavigators.Resources.FolderSmall.ico");
      }
    }

    public Control WizardPage
    {
      get { return null; }
    }

    /// <summary>
    /// Always false, so this factory accepts no parent object for new folders.
    /// </summary>
    public bool AcceptsParentObject(IObject parentObject)
    {
      return false;
    }

    #endregion
  }
  #endregion
}
