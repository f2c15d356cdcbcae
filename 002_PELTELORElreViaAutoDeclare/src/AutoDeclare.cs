#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.AutoDeclare
{
   /// <summary>
   /// Provides methods to add and delete variable declaration.
   /// </summary>
   /// 
   /// <remarks>
   /// Only item which changed will be changed, created or deleted. New declaration
   /// is shown in current write profile of target device.
   /// </remarks>
   [TypeGuid("{3974FBFC-65D3-4183-9827-3F1CBDDA5FA2}")]
   public class AutoDeclare : IAutoDeclare5
   {
      #region Fields

      /// <summary>
      /// The id of the meta object, which start auto declaration.
      /// </summary>
      private IMetaObjectStub _invokedBy = null;
      /// <summary>
      /// Action data for auto add variable declaration.
      /// </summary>
      private IDeclarationInfo _declarationInfo = null;
      /// <summary>
      /// Action data for change or delete variable declaration.
      /// </summary>
      private IIdentifierInfo _identifierInfo = null;
      private Guid _identifierInfoObjectGuid = Guid.Empty;

      /// <summary>
      /// The variable declaration scope.
      /// </summary>
      private VarDeclarationScope _scope = VarDeclarationScope.ScopeNone;
      /// <summary>
      /// The variable name for variable declaration.
      /// </summary>
      private string _stName = string.Empty;
      /// <summary>
      /// The type for variable declaration.
      /// </summary>
      private string _stType = string.Empty;
      /// <summary>
      /// A list with available object for auto declaration.
      /// </summary>
      private List<ExistingAutoDeclareObject> _objectList = new List<ExistingAutoDeclareObject>();
      /// <summary>
      /// Selected object in list.
      /// </summary>
      private ExistingAutoDeclareObject _selectedObject = null;
      /// <summary>
      /// The initial value for variable declaration.
      /// </summary>
      private string _stInitValue = string.Empty;
      /// <summary>
      /// The address for variable declaration.
      /// </summary>
      private string _stAddress = string.Empty;
      /// <summary>
      /// The comment for variable declaration.
      /// </summary>
      private string _stComment = string.Empty;
      /// <summary>
      /// The constant flag for variable declaration.
      /// </summary>
      private bool _bConstant = false;
      /// <summary>
      /// The retain flag für variable declaration.
      /// </summary>
      private bool _bRetain = false;
      /// <summary>
      /// The persistent flag for variable declaration.
      /// </summary>
      private bool _bPersistent = false;
      /// <summary>
      /// Whether the target supports LINT data types.
      /// </summary>
      private bool _bLIntDataTypes = true;
      /// <summary>
      /// Whether the target supports the LREAL data type.
      /// </summary>
      private bool _bLRealDataTypes = true;
      ///Preselected Precompile Context
      private IPreCompileContext _pcc = null;
      /// <summary>
      /// Original declaration values useful for refactoring.
      /// </summary>
      private OldDeclarationState _originalDeclaration = null;

      #endregion

      #region Construction

      /// <summary>
      /// Initializes a new instance of the <see cref="AutoDeclare"></see> class.
      /// </summary>
      public AutoDeclare()
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="AutoDeclare"></see> class.
      /// </summary>
      /// 
      /// <param name="invokedBy">The id of the meta object, which start auto declaration.</param>
      /// <param name="declarationInfo">Action data for auto add variable declaration.</param>
      /// <param name="stPreselectedType">Preselected variable type</param>
      public AutoDeclare(IPreCompileContext pcc, IMetaObjectStub invokedBy, IDeclarationInfo declarationInfo, string stPreselectedType)
      {
         _pcc = pcc;
         Initialize(invokedBy, declarationInfo, stPreselectedType);
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="AutoDeclare"></see> class.
      /// </summary>
      /// 
      /// <param name="invokedBy">The id of the meta object, which start auto declaration.</param>
      /// <param name="identifierInfo">Action data for change or delete variable declaration.</param>
      /// <param name="identifierInfoObjectGuid">Object guid of identifier source.</param>
      public AutoDeclare(IMetaObjectStub invokedBy, IIdentifierInfo identifierInfo, Guid identifierInfoObjectGuid)
      {
         Initialize(invokedBy, identifierInfo, identifierInfoObjectGuid);
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="AutoDeclare"></see> class.
      /// </summary>
      /// 
      /// <param name="invokedBy">The id of the meta object, which start auto declaration.</param>
      public AutoDeclare(IMetaObjectStub invokedBy)
      {
         if (invokedBy == null)
         {
            throw new ArgumentNullException("invokedBy");
         }

         _invokedBy = invokedBy;
         Initialize(null);
      }

      #endregion

      #region Methods

      /// <summary>
      /// Do variable declaration.
      /// </summary>
      /// 
      /// <param name="invokedBy">The id of the meta object, which start auto declaration.</param>
      /// <param name="declarationInfo">Action data for auto add variable declaration.</param>
      /// <param name="stPreselectedType">Preselected variable type</param>
      public void Initialize(IMetaObjectStub invokedBy, IDeclarationInfo declarationInfo, string stPreselectedType)
      {
         if (invokedBy == null)
         {
            throw new ArgumentNullException("invokedBy");
         }

         if (declarationInfo == null)
         {
            throw new ArgumentNullException("declarationInfo");
         }

         // collect auto declare data
         _invokedBy = invokedBy;
         _declarationInfo = declarationInfo;
         Initialize(stPreselectedType);
         // The snapshot is taken after Initialize has filled every field, so later edits can be
         // compared against it to detect renames, scope changes and property changes.
         _originalDeclaration = new OldDeclarationState(this);
      }

      /// <summary>
      /// Do variable declaration.
      /// </summary>
      /// 
      /// <param name="invokedBy">The id of the meta object, which start auto declaration.</param>
      /// <param name="identifierInfo">Action data for change or delete variable declaration.</param>
      /// <param name="identifierInfoObjectGuid">Object guid of identifier source.</param>
      public void Initialize(IMetaObjectStub invokedBy, IIdentifierInfo identifierInfo, Guid identifierInfoObjectGuid)
      {
         if (invokedBy == null)
         {
            throw new ArgumentNullException("invokedBy");
         }

         if (identifierInfo == null)
         {
            throw new ArgumentNullException("identifierInfo");
         }

         // collect auto declare data
         _invokedBy = invokedBy;
         _identifierInfo = identifierInfo;
         _identifierInfoObjectGuid = identifierInfoObjectGuid;
         Initialize(null);
         // Taken after Initialize so the snapshot holds the values read from the identifier;
         // refactoring decisions in Apply compare against it.
         _originalDeclaration = new OldDeclarationState(this);
      }

      /// <summary>
      /// Check if this is an add operation.
      /// </summary>
      private bool IsAddOperation
      {
         get
         {
            // A null snapshot means the instance came from the constructor without declaration
            // data, and it is treated like an add as well.
            return _originalDeclaration == null || _identifierInfo == null;
         }
      }

      #endregion
      #region IAutoDeclare Members

      /// <summary>
      /// The id of the meta object, which start auto declaration.
      /// </summary>
      public IMetaObjectStub InvokedBy
      {
         get
         {
            return _invokedBy;
         }
      }

      /// <summary>
      /// A list with available object for auto declaration.
      /// </summary>
      /// 
      /// <param name="scope">The variable declaration scope.</param>
      public VarDeclarationScope Scope
      {
         get
         {
            return _scope;
         }
         set
         {
            // The object list depends on scope, so it is rebuilt on every assignment, and the
            // selection is then kept valid against it.
            _scope = value;
            UpdateObjectList();
            UpdateSelectedObject();
         }
      }

      /// <summary>
      /// The variable name for variable declaration.
      /// </summary>
      /// 
      /// <param name="stName">Name.</param>
      public void SetName(string stName)
      {
         Name = stName;
      }

      /// <summary>
      /// The variable name for variable declaration.
      /// </summary>
      public string Name
      {
         get
         {
            return _stName;
         }
         set
         {
            // Null is rejected; callers pass an empty string to mean no value, and the checks and
            // Initialize rely on that.
            if (value == null) { throw new ArgumentNullException(); }
            _stName = value;
         }
      }

      /// <summary>
      /// The type name for variable declaration.
      /// </summary>
      /// 
      /// <param name="stType">Type.</param>
      public void SetType(string stType)
      {
         Type = stType;
      }

      /// <summary>
      /// The type for variable declaration.
      /// </summary>
      public string Type
      {
         get
         {
            return _stType;
         }
         set
         {
            if (value == null) { throw new ArgumentNullException(); }
            _stType = value;
         }
      }

      /// <summary>
      /// A list with available object for auto declaration.
      /// </summary>
      public IAutoDeclareObject[] ObjectList
      {
         get
         {
            return _objectList.ToArray();
         }
      }

      /// <summary>
      /// Selected object in list.
      /// </summary>
      public IAutoDeclareObject SelectedObject
      {
         get
         {
            return _selectedObject;
         }
         set
         {
            _selectedObject = value as ExistingAutoDeclareObject;
         }
      }

      /// <summary>
      /// The initial value for variable declaration.
      /// </summary>
      /// 
      /// <param name="stInitValue">Initial value.</param>
      public void SetInitValue(string stInitValue)
      {
         InitValue = stInitValue;
      }

      /// <summary>
      /// The initial value for variable declaration.
      /// </summary>
      public string InitValue
      {
         get
         {
            return _stInitValue;
         }
         set
         {
            if (value == null) { throw new ArgumentNullException(); }
            _stInitValue = value;
         }
      }

      /// <summary>
      /// The address for variable declaration.
      /// </summary>
      /// 
      /// <param name="stAddress">Address.</param>
      public void SetAddress(string stAddress)
      {
         Address = stAddress;
      }

      /// <summary>
      /// The address for variable declaration.
      /// </summary>
      public string Address
      {
         get
         {
            return _stAddress;
         }
         set
         {
            if (value == null) { throw new ArgumentNullException(); }
            _stAddress = value;
         }
      }

      /// <summary>
      /// The constant, retain and persistent flag for variable declaration.
      /// </summary>
      /// 
      /// <param name="bPersistent">Persistent flag for variable declaration.</param>
      /// <param name="bRetain">Retain flag for variable declaration.</param>
      /// <param name="bConstant">Constant flag for variable declaration.</param>
      public void SetFlags(bool bPersistent, bool bRetain, bool bConstant)
      {
         Constant = bConstant;
         Retain = bRetain;
         Persistent = bPersistent;
      }

      /// <summary>
      /// The constant flag for variable declaration.
      /// </summary>
      public bool Constant
      {
         get
         {
            return _bConstant;
         }
         set
         {
            _bConstant = value;
         }
      }

      /// <summary>
      /// The retain flag for variable declaration.
      /// </summary>
      public bool Retain
      {
         get
         {
            return _bRetain;
         }
         set
         {
            _bRetain = value;
         }
      }

      /// <summary>
      /// The persistent flag for variable declaration.
      /// </summary>
      public bool Persistent
      {
         get
         {
            return _bPersistent;
         }
         set
         {
            // Persistent changes which global variable lists qualify, so the list and selection
            // are refreshed like for Scope.
            _bPersistent = value;
            UpdateObjectList();
            UpdateSelectedObject();
         }
      }

      /// <summary>
      /// The comment for variable declaration.
      /// </summary>
      /// 
      /// <param name="stComment">Comment.</param>
      public void SetComment(string stComment)
      {
         Comment = stComment;
      }

      /// <summary>
      /// The comment for variable declaration.
      /// </summary>
      public string Comment
      {
         get
         {
            return _stComment;
         }
         set
         {
            if (value == null) { throw new ArgumentNullException(); }
            _stComment = value;
         }
      }

      /// <summary>
      /// Return the operation is refactorable or not.
      /// </summary>
      public bool IsRefactorableOperation
      {
         get
         {
            // no selected object -> no; nothing we can to
            if (SelectedObject == null) { return false; }

            if (IsAddOperation)
            {
               // performing an add operation -> only for input, in/out and output variables
               return Scope == VarDeclarationScope.ScopeInput ||
                      Scope == VarDeclarationScope.ScopeInOut ||
                      Scope == VarDeclarationScope.ScopeOutput;
            }

            // same object and only rename and not type -> yes
            if (_identifierInfoObjectGuid == SelectedObject.ObjectGuid && 
               !_originalDeclaration.HasDifferentScope && 
                _originalDeclaration.HasDifferentName)
            {
               return true;
            }

            // not same object or different type -> check scopes for special combinations
            if (_identifierInfoObjectGuid != SelectedObject.ObjectGuid ||
               _originalDeclaration.HasDifferentScope)
            {
               // For a move or scope change, refactoring applies only if the old or the new scope
               // is an interface scope (input, in/out, output).
               bool oldScope = _originalDeclaration.Scope == VarDeclarationScope.ScopeInput ||
                               _originalDeclaration.Scope == VarDeclarationScope.ScopeInOut ||
                               _originalDeclaration.Scope == VarDeclarationScope.ScopeOutput;
               bool newScope = Scope == VarDeclarationScope.ScopeInput ||
                               Scope == VarDeclarationScope.ScopeInOut ||
                               Scope == VarDeclarationScope.ScopeOutput;

               return oldScope || newScope;
            }

            return false;
         }
      }

      /// <summary>
      /// Gets a value indicating whether refactoring is enabled or disabled.
      /// </summary>
      public bool IsRefactoringEnabled
      {
         get
         {
            // ops is not refactorable -> no
            if (!IsRefactorableOperation) { return false; }

            if (IsAddOperation)
            {
               // perform an add operation -> check operation setting
               return (Refactoring.AutoAddRemoveVariableEnabled);
            }

            // same object and only rename and not type -> check operation setting
            if (_identifierInfoObjectGuid == SelectedObject.ObjectGuid &&
               !_originalDeclaration.HasDifferentScope && 
                _originalDeclaration.HasDifferentName)
            {
               return (Refactoring.AutoRenameVariableEnabled);
            }

            // not same object or different type -> check operation setting
            return (_identifierInfoObjectGuid != SelectedObject.ObjectGuid ||
                    _originalDeclaration.HasDifferentScope) &&
                   Refactoring.AutoAddRemoveVariableEnabled;
         }
         set
         {
            // Setting has no effect when the operation cannot be refactored, mirroring the getter.
            if (!IsRefactorableOperation) { return; }
            
            // Writes a global refactoring option, not a field of this instance.
            if (IsAddOperation)
            {
               // performing an add operation -> set add/remove option
               Refactoring.AutoAddRemoveVariableEnabled = value;
               return;
            }
            
            // same object and only rename and not type -> set rename option
            if (_identifierInfoObjectGuid == SelectedObject.ObjectGuid &&
               !_originalDeclaration.HasDifferentScope && 
                _originalDeclaration.HasDifferentName)
            {
               Refactoring.AutoRenameVariableEnabled = value;
               return;
            }

            // not same object or different type -> set add/remove option
            if (_identifierInfoObjectGuid != SelectedObject.ObjectGuid ||
               _originalDeclaration.HasDifferentScope)
            {
               Refactoring.AutoAddRemoveVariableEnabled = value;
               return;
            }
         }
      }

      /// <summary>
      /// Do auto declaration.
      /// </summary>
      /// 
      /// <remarks>
      /// Create new or change or delete existing variable declaration. If variable object does not exists then
      /// it will be created.
      /// </remarks>
      public void Apply()
      {
         // check data
         ThrowIfFailed(GetItemError(AutoDeclareItems.ADI_Comment));
         ThrowIfFailed(GetItemError(AutoDeclareItems.ADI_Name));
         ThrowIfFailed(GetItemError(AutoDeclareItems.ADI_Address));
         // This check also makes sure SelectedObject is not null before the code below
         // dereferences it.
         ThrowIfFailed(GetItemError(AutoDeclareItems.ADI_SelectedObject));
         ThrowIfFailed(GetItemError(AutoDeclareItems.ADI_InitValue));
         ThrowIfFailed(GetItemError(AutoDeclareItems.ADI_Type));
         ThrowIfFailed(GetItemError(AutoDeclareItems.ADI_Flags));

         IMetaObject metaObject = null;
         IMetaObject metaObjectOld = null;

         try
         {
            VarDeclaration declaration = new VarDeclaration(this);
            AutomaticRefactoringQueryResult aaRes = AutomaticRefactoringQueryResult.WasNotChecked;

            // try to delegate
            if (IsRefactorableOperation && IsRefactoringEnabled)
            {
               if (IsAddOperation)
               {
                  if (Refactoring.AutoAddRemoveVariableEnabled)
                  {
                     // add request
                     aaRes = Refactoring.TryAdd(SelectedObject, declaration);
                  }
               }
               else if (_identifierInfoObjectGuid == SelectedObject.ObjectGuid &&
                       !_originalDeclaration.HasDifferentScope &&
                        _originalDeclaration.HasDifferentName)
               {
                  if (Refactoring.AutoRenameVariableEnabled)
                  {
                     // rename request
                     // Fix #58784. Rename must use a local declaration with unchanged properties
                     // in order to avoid possible Pre-Compile errors.
                     EventHandler<RefactoringExecutionEventArgs> callback = null;
                     // A rename callback is registered only when other properties also changed, so
                     // a pure rename runs the refactoring alone.
                     if (_originalDeclaration.HasDifferentProperties)
                     {
                        callback = CreateReplaceVariableHandler(SelectedObject, declaration);
                        // The handler must be attached before TryRename runs, because it reacts to
                        // the RefactoringPerformed event that the rename raises.
                        APEnvironment.RefactoringService.RefactoringPerformed += callback;
                     }
                     try
                     {
                        aaRes = Refactoring.TryRename(SelectedObject, _originalDeclaration.Name, declaration.Name);
                     }
                     finally
                     {
                        if (callback != null)
                        {
                           // Detached in finally so a failing rename never leaves the handler
                           // attached to the shared refactoring service, where it would fire on
                           // later unrelated refactorings.
                           APEnvironment.RefactoringService.RefactoringPerformed -= callback;
                        }
                     }
                  }
               }
               else if (_identifierInfoObjectGuid != SelectedObject.ObjectGuid ||
                       _originalDeclaration.HasDifferentScope)
               {
                  if (Refactoring.AutoAddRemoveVariableEnabled)
                  {
                     // move request
                     aaRes = Refactoring.TryMove(
                        _identifierInfoObjectGuid, _identifierInfo.Name, 
                        SelectedObject, declaration);
                  }
               }
            }

            // Refactoring was not used or not enabled, so the declaration is edited directly.
            if (aaRes == AutomaticRefactoringQueryResult.WasNotChecked)
            {
               // auto declaring
               if (_identifierInfo != null) // change or delete variable declaration
               {
                  if (SelectedObject.ObjectGuid == _identifierInfoObjectGuid)
                  {
                     // if identifier is in the object, which we modify for declaration then do it in one step
                     IVarDeclObject2 declObj = OpenVarDeclObject(SelectedObject.ObjectGuid, true, out metaObject) as IVarDeclObject2;
                     
                     if (declObj != null)
                     {
                        // ReplaceDeclaration is keyed by the old identifier name, so a rename and
                        // property change happen in one call.
                        declObj.ReplaceDeclaration(_identifierInfo.Name, declaration);
                     }
                     else
                     { // error in declaration object
                        // Returning here still runs the outer finally, which saves any object
                        // opened for modification.
                        return;
                     }
                  }
                  else
                  {
                     // identifier and declaration are in different objects
                     IVarDeclObject2 declObjNew = OpenVarDeclObject(SelectedObject.ObjectGuid, true, out metaObject) as IVarDeclObject2;
                     IVarDeclObject2 declObjOld = OpenVarDeclObject(_identifierInfoObjectGuid, true, out metaObjectOld) as IVarDeclObject2;
                     
                     // Both objects must be writable before anything is touched, so a move never
                     // removes a variable without declaring it elsewhere.
                     if (declObjNew != null && declObjOld != null)
                     {
                        // first declare in the destination object
                        declObjNew.Declare(declaration);
                        // and then remove it from the source
                        declObjOld.RemoveDeclaration(_identifierInfo.Name);
                     }
                     else
                     { // error in declaration object
                        return;
                     }
                  }
               }
               else // variable add
               {
                  // For an add, SelectedObject was already accepted by the ADI_SelectedObject
                  // check at the top of Apply, so a declaration object is expected here.
                  IVarDeclObject declObj = OpenVarDeclObject(SelectedObject.ObjectGuid, true, out metaObject);
                  Debug.Assert(declObj != null);

                  declObj.Declare(declaration);
               }
            }

            // Activate object, because most likely we changed its declaration.
            IMetaObjectStub mosToActivate = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, SelectedObject.ObjectGuid);
            Debug.Assert(mosToActivate != null);
            Type type = mosToActivate.ObjectType;
            Type[] embeddedTypes = mosToActivate.EmbeddedObjectTypes;
            Guid editorView = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(type, embeddedTypes);
            // The editor in front is remembered so it can be brought back after the edited object
            // is opened.
            IEditorView oldActiveEditorView = APEnvironment.Engine.Frame.EditorViewInFront;
            try
            {
               // An empty online state is preselected so the editor opens in offline view without
               // asking for an instance.
               OnlineState preselectedState = new OnlineState() { InstancePath = null, OnlineApplication = Guid.Empty };
               APEnvironment.OnlineUIMgr.BeginPreselectOnlineState(preselectedState);
               APEnvironment.Engine.Frame.OpenEditorView(mosToActivate, editorView, null);
            }
            finally
            {
               // The preselection is ended in finally so a failure opening the editor never leaves
               // it active.
               APEnvironment.OnlineUIMgr.EndPreselectOnlineState();
            }

            if (oldActiveEditorView != null)
            {
               APEnvironment.Engine.Frame.EditorViewInFront = oldActiveEditorView;
            }
         }
         finally
         {
            // Objects opened with GetObjectToModify are always handed back to SetObject, even when
            // an error or early return happens.
            if (metaObject != null)
            {
               APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
            }
            if (metaObjectOld != null)
            {
               APEnvironment.ObjectMgr.SetObject(metaObjectOld, true, null);
            }
         }
      }

      /// <summary>
      /// The handler runs inside the refactoring on its destination project and applies the changed
      /// properties, keeping the new name; any exception is reported through MarkAsFailure instead
      /// of escaping.
      /// </summary>
      private EventHandler<RefactoringExecutionEventArgs> CreateReplaceVariableHandler(IAutoDeclareObject selectedObject, VarDeclaration declaration)
      {
         return 
            (sender, args) =>
            {
               try
               {
                  bool bModified = false;
                  IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(
                     args.DestinationProject, selectedObject.ObjectGuid);
                  Debug.Assert(mo != null);
                  try
                  {
                     IEmbeddedObject[] embObjs = mo.Object.EmbeddedObjects;
                     // Returning here still hands the object back through SetObject, marked
                     // unmodified.
                     if (embObjs == null || embObjs.Length == 0) { return; }

                     IVarDeclObject2 varDeclObj = embObjs.OfType<IVarDeclObject2>().FirstOrDefault();
                     if (varDeclObj == null) { return; }

                     // use new declaration with the origina name
                     varDeclObj.ReplaceDeclaration(declaration.Name, declaration);
                     bModified = true;
                  }
                  finally
                  {
                     // The object is handed back whether or not it was changed; bModified tells
                     // the object manager if a change happened.
                     APEnvironment.ObjectMgr.SetObject(mo, bModified, this);
                  }
               }
               catch (Exception e)
               {
                  args.MarkAsFailure(selectedObject.ObjectGuid, e);
               }
            };
      }

     /// <summary>
      /// Test if currently selectable object has a variable object for declaration.
      /// </summary>
      /// 
      /// <returns>Error string or null.</returns>
      public string GetObjectError()
      {
         if (SelectedObject == null)
         {
            return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoObjectSelected");
         }

         IMetaObject metaObject;
         // Opened read-only, so checking never needs to be paired with a save.
         IVarDeclObject varDeclObject = OpenVarDeclObject(SelectedObject.ObjectGuid, false, out metaObject);
         if (varDeclObject == null)
         {
            return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "IncompatibleObjectSelected");
         }

         return null;
      }

      /// <summary>
      /// Returns the error string for a specified auto declare item.
      /// </summary>
      /// 
      /// <param name="item">Item to check.</param>
      /// 
      /// <returns>The error string or null if there is no error.</returns>
      public string GetItemError(AutoDeclareItems item)
      {
         switch (item)
         {
            case AutoDeclareItems.ADI_Address:
            case AutoDeclareItems.ADI_Comment:
            case AutoDeclareItems.ADI_Name:
            case AutoDeclareItems.ADI_InitValue:
            case AutoDeclareItems.ADI_Type:
            case AutoDeclareItems.ADI_Flags:
               // The enum member name without its prefix, such as "Name", is passed as the
               // property key to the declaration object's checker.
               return Check(System.Enum.GetName(typeof(AutoDeclareItems), item).Substring("ADI_".Length));

            case AutoDeclareItems.ADI_SelectedObject:               
               return GetObjectError();

            default:
               return null;
         }
      }

      #region Private Helper Functions

      #region Error Checking

      /// <summary>
      /// Check value depended on property.
      /// </summary>
      /// 
      /// <param name="stProperty">The property to check.</param>
      /// 
      /// <returns>Error string or null.</returns>
      private string Check(string stProperty)
      {
         // With no selected object nothing can be checked here; the missing selection is reported
         // by GetObjectError instead.
         if (SelectedObject != null)
         {
            IMetaObject metaObject;
            IVarDeclObject varDeclObject = OpenVarDeclObject(SelectedObject.ObjectGuid, false, out metaObject);

            if (varDeclObject != null)
            {
               VarDeclaration declaration = new VarDeclaration(this);

               return varDeclObject.CheckVarDeclaration(declaration, stProperty);
            }
         }

         return null;
      }

      /// <summary>
      /// Open the variable declaration object of the meta object.
      /// </summary>
      /// 
      /// <param name="objectGuid">The id of the meta object.</param>
      /// <param name="bToModify">Open for modify or for read.</param>
      /// <param name="metaObject">Will be filled with opened meta object.</param>
      /// 
      /// <returns>An instance of the variable declaration object or null.</returns>
      private static IVarDeclObject OpenVarDeclObject(Guid objectGuid, bool bToModify, out IMetaObject metaObject)
      {
         // open meta object and get variable declaration object
         if (bToModify)
         {
            // Every caller passing true must later hand the object back with SetObject.
            metaObject = APEnvironment.ObjectMgr.GetObjectToModify(ProjectHandle, objectGuid);
         }
         else
         {
            metaObject = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, objectGuid);
         }

         Debug.Assert(metaObject != null);

         IObject obj = metaObject.Object;

         Debug.Assert(obj != null);

         IEmbeddedObject[] embeddedObjects = obj.EmbeddedObjects;

         if (embeddedObjects != null)
         {
            foreach (IEmbeddedObject embeddedObject in embeddedObjects)
            {
               // The first embedded object implementing IVarDeclObject wins; callers that need
               // IVarDeclObject2 get null through "as" if it lacks that interface.
               if (embeddedObject is IVarDeclObject)
               {
                  return (IVarDeclObject)embeddedObject;
               }
            }
         }

         return null;
      }

      /// <summary>
      /// Checks if the meta object has a variable declaration object
      /// </summary>
      /// 
      /// <param name="objectGuid">The id of the meta object.</param>
      /// 
      /// <returns>Is true we have a variable declaration object.</returns>
      private static bool CheckVarDeclObject(Guid objectGuid)
      {
         try
         {
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objectGuid);

            Debug.Assert(metaObjectStub != null);

            // actions and transitions are always accepted
            if (typeof(IActionObject).IsAssignableFrom(metaObjectStub.ObjectType) ||
                typeof(ITransitionObject).IsAssignableFrom(metaObjectStub.ObjectType))
            {
               return true;
            }

            // check type
            Type[] embeddedObjectTypes = metaObjectStub.EmbeddedObjectTypes;
            if (embeddedObjectTypes != null)
            {
               foreach (Type type in embeddedObjectTypes)
               {
                  if (ReflectionHelper.CheckImplementsInterface(type, typeof(IVarDeclObject).FullName))
                  {
                     // found variable declaration object
                     return true;
                  }
               }
            }
         }
         catch
         {
            return false;
         }

         return false;
      }

      /// <summary>
      /// Check if the in put is correct and throw exception of not.
      /// </summary>
      /// 
      /// <param name="stMessage">Error message, that has to be null if input is correct.</param>
      private static void ThrowIfFailed(string stMessage)
      {
         if (stMessage != null)
         {
            throw new AutoDeclareException(stMessage);
         }
      }

      #endregion

      /// <summary>
      /// Method used in the constructor above.
      /// All Initializes are now unified in this Method.
      /// </summary>
      /// 
      /// <param name="stPreselectedType">Preselected type.</param>
      private void Initialize(string stPreselectedType)
      {
         ITargetSettings settings = TargetSettings;

         // The type flags are read before the type is derived below, because the LINT and LREAL
         // narrowing depends on them. With no target settings found, the value comes from
         // GetBoolValue(null).
         _bLIntDataTypes = LocalTargetSettings.LintDataTypes.GetBoolValue(settings);
         _bLRealDataTypes = LocalTargetSettings.LRealDataType.GetBoolValue(settings);

         if (_declarationInfo != null)
         {
            // collect auto add data
            switch (_declarationInfo.VarFlag)
            {
               case VarFlag.VarGlobal:
                  {
                     Scope = VarDeclarationScope.ScopeGlobal;
                     break;
                  }
               case VarFlag.VarInput:
                  {
                     Scope = VarDeclarationScope.ScopeInput;
                     break;
                  }
               case VarFlag.VarOutput:
                  {
                     Scope = VarDeclarationScope.ScopeOutput;
                     break;
                  }
               default:
                  {
                     Scope = VarDeclarationScope.ScopeLocal;
                     break;
                  }
            }

            // A null name from the declaration data becomes an empty string, because the Name
            // setter rejects null.
            Name = _declarationInfo.Name != null ? _declarationInfo.Name : string.Empty;

            // A preselected type overrides the derived type, so it also skips BOOL mapping,
            // namespace prefixing and narrowing below.
            if (stPreselectedType != null)
            {
               Type = stPreselectedType;
            }
            else if (_declarationInfo.DerivedType != null)
            {
               Type = _declarationInfo.DerivedType.ToString();

               if (_declarationInfo.DerivedType.Class == TypeClass.Bool)
               {
                  // replace internal type BOOL1 by BOOL.
                  Type = "BOOL";
               }
               
               // prefix the namespace if the type may only be used qualified
               if (_pcc != null && _declarationInfo.DerivedType.Class == TypeClass.Derived)
               {
                  IUserdefType type = _declarationInfo.DerivedType as IUserdefType;
                  IPreCompileUtilities10 utils = APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities10;
                  if (utils != null)
                  {
                     string typeName;
                     // If the type must be used qualified, the namespace is prefixed, giving
                     // "Ns.MyType" from namespace "Ns" and type "MyType".
                     if (utils.IsQualifiedOnly(type, _pcc as IPreCompileContext12, out typeName))
                        Type = typeName + "." + _declarationInfo.DerivedType.ToString();
                  }
                  else
                  {
                     // Used when the newer utilities are not available; prefixing only happens
                     // when exactly one signature matches the name, so ambiguous names stay
                     // unqualified.
                     ISignature[] tableTypes = _pcc.FindSignature(_declarationInfo.DerivedType.ToString());
                     if (tableTypes != null && tableTypes.Length == 1)
                     {
                        ISignature tableType = tableTypes[0];
                        IPreCompileContext12 context = _pcc as IPreCompileContext12;
                        ILibraryTable3 libraryTable = (context.LibraryTable) as ILibraryTable3;
                        String lib = String.Empty;
                        if (libraryTable != null && String.IsNullOrEmpty(tableType.LibraryPath) == false)
                        {
                           if (libraryTable.GetQualifiedOnly(_pcc, tableType.LibraryPath))
                           {
                              lib = libraryTable.GetNamespaceOfLibrary(tableType.LibraryPath, context);
                           }
                           if (String.IsNullOrEmpty(lib) == false)
                           {
                              Type = lib + "." + _declarationInfo.DerivedType.ToString();
                           }
                        }
                     }
                  }
               }

               // On targets without 64-bit integer support each 64-bit type is replaced by its
               // 32-bit counterpart, for example LINT by DINT and LTIME by TIME.
               if (!_bLIntDataTypes)
               {
                  switch (_declarationInfo.DerivedType.Class)
                  {
                     case TypeClass.Lword:
                        {
                           Type = TypeClass.Dword.ToString();
                           break;
                        }
                     case TypeClass.Ulint:
                        {
                           Type = TypeClass.Udint.ToString();
                           break;
                        }
                     case TypeClass.Lint:
                        {
                           Type = TypeClass.Dint.ToString();
                           break;
                        }
                     case TypeClass.Ltime:
                        {
                           Type = TypeClass.Time.ToString();
                           break;
                        }
                  }
               }

               // Without LREAL support LREAL becomes REAL; this runs after prefixing, so it
               // replaces any prefixed name.
               if (!_bLRealDataTypes)
               {
                  if (_declarationInfo.DerivedType.Class == TypeClass.Lreal)
                  {
                     Type = TypeClass.Real.ToString();
                  }
               }
            }
            else
            {
               Type = string.Empty;
            }
         }
         else if (_identifierInfo != null)
         {
            // collect data for change variable declaration
            if (_identifierInfo.Variable != null)
            {
               // The checks are ordered so the first flag that matches wins; INOUT is tested
               // before INPUT and OUTPUT.
               if (_identifierInfo.Variable.GetFlag(VarFlag.VarGlobal))
               {
                  Scope = VarDeclarationScope.ScopeGlobal;
               }
               else if (_identifierInfo.Variable.GetFlag(VarFlag.VarInout))
               {
                  Scope = VarDeclarationScope.ScopeInOut;
               }
               else if (_identifierInfo.Variable.GetFlag(VarFlag.VarInput))
               {
                  Scope = VarDeclarationScope.ScopeInput;
               }
               else if (_identifierInfo.Variable.GetFlag(VarFlag.VarOutput))
               {
                  Scope = VarDeclarationScope.ScopeOutput;
               }
               else if (_identifierInfo.Variable.GetFlag(VarFlag.VarTemp))
               {
                  Scope = VarDeclarationScope.ScopeTemp;
               }
               else if (_identifierInfo.Variable.GetFlag(VarFlag.VarStat))
               {
                  Scope = VarDeclarationScope.ScopeStatic;
               }
               else
               {
                  Scope = VarDeclarationScope.ScopeLocal;
               }
            }
            else
            {
               Scope = VarDeclarationScope.ScopeNone;
            }

            Name = _identifierInfo.Name != null ? _identifierInfo.Name : string.Empty;

            if (stPreselectedType != null)
            {
               Type = stPreselectedType;
            }
            else
            {
               Type = _identifierInfo.Type != null ? _identifierInfo.Type.ToString() : string.Empty;
            }

            Address = _identifierInfo.Variable != null && _identifierInfo.Variable.Address != null ? _identifierInfo.Variable.Address.ToString() : string.Empty;
            Comment = _identifierInfo.Comment != null ? _identifierInfo.Comment : string.Empty;
            Constant = _identifierInfo.Variable != null && _identifierInfo.Variable.GetFlag(VarFlag.Constant);
            InitValue = _identifierInfo.Variable != null && _identifierInfo.Variable.Initial != null ? _identifierInfo.Variable.Initial.ToString() : string.Empty;
            // Persistent is assigned before Retain; its setter rebuilds the object list, which
            // uses the current scope.
            Persistent = _identifierInfo.Variable != null && _identifierInfo.Variable.GetFlag(VarFlag.VarPersistent);
            Retain = _identifierInfo.Variable != null && _identifierInfo.Variable.GetFlag(VarFlag.VarRetain);
         }
         else
         {
            // if we don't have data then it manually add of change, initialize with defaults
            Scope = VarDeclarationScope.ScopeLocal;
            // Manual declarations invoked from a global variable list default to global scope;
            // otherwise local.
            if (_invokedBy != null && typeof(IGVLObject).IsAssignableFrom(_invokedBy.ObjectType))
            {
               Scope = VarDeclarationScope.ScopeGlobal;
            }

            Name = string.Empty;
            Type = string.Empty;
            Address = string.Empty;
            Comment = string.Empty;
            Constant = false;
            InitValue = string.Empty;
            Persistent = false;
            Retain = false;
         }

         // strip the STRUCT keyword from structured initial values
         if (InitValue.StartsWith("STRUCT(") && InitValue.EndsWith(")"))
         {
            // Drops the six characters of "STRUCT" but keeps the parentheses, so "STRUCT(a:=1)"
            // becomes "(a:=1)", the form a structured initializer takes in a declaration.
            InitValue = InitValue.Substring(6, InitValue.Length - 6);
         }

         // Runs last so both lists reflect the final scope and persistent flag.
         UpdateObjectList();
         UpdateSelectedObject();
      }

      /// <summary>
      /// Provides the target settings of the invoking object or the primary project if needed.
      /// </summary>
      private ITargetSettings TargetSettings
      {
         get
         {
            // if no invoking object then no target settings
            if (InvokedBy == null)
            {
               return null;
            }


            // (1) find first application object in parenting tree
            IMetaObjectStub currObj = InvokedBy;
            Guid applicationGuid = Guid.Empty;
            // Walks up the parent chain and stops at the first application or at a top-level
            // object.
            for (; currObj != null; currObj = APEnvironment.ObjectMgr.GetMetaObjectStub(currObj.ProjectHandle, currObj.ParentObjectGuid))
            {
               if (typeof(IApplicationObject).IsAssignableFrom(currObj.ObjectType))
               {
                  applicationGuid = currObj.ObjectGuid;
                  break;
               }

               // don't take objects that are not contained in another object
               if (currObj.ParentObjectGuid == Guid.Empty)
               {
                  break;
               }
            }

            // (2.1) if we don't find a parenting application object, take the active app of the primary project
            if (applicationGuid == Guid.Empty)
            {
               IProject primary = APEnvironment.Engine.Projects.PrimaryProject;
               if (primary != null)
               {
                  applicationGuid = primary.ActiveApplication;
               }
            }

            // (2.2) find device object in parenting tree using the invoking modificator project
            Guid deviceGuid = Guid.Empty;
            if (applicationGuid != Guid.Empty)
            {
               // The application stub is looked up in the invoking object's project, even when it
               // came from the primary project.
               currObj = APEnvironment.ObjectMgr.GetMetaObjectStub(InvokedBy.ProjectHandle, applicationGuid);
               for (; currObj != null; currObj = APEnvironment.ObjectMgr.GetMetaObjectStub(currObj.ProjectHandle, currObj.ParentObjectGuid))
               {
                  if (typeof(IDeviceObject).IsAssignableFrom(currObj.ObjectType))
                  {
                     deviceGuid = currObj.ObjectGuid;
                     break;
                  }

                  // don't take objects that are not contained in another object
                  if (currObj.ParentObjectGuid == Guid.Empty)
                  {
                     break;
                  }
               }
            }

            // (3) create target settings
            // found device object, now open and get target settings
            if (deviceGuid != Guid.Empty)
            {
               IMetaObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(InvokedBy.ProjectHandle, deviceGuid);
               if (deviceObject != null && deviceObject.Object is IDeviceObject)
               {
                  IDeviceIdentification deviceId = (deviceObject.Object as IDeviceObject).DeviceIdentification;

                  return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
               }
            }

            return null;
         }
      }

      /// <summary>
      /// Check the syntax supported support whether the sepecified operator data type is supported by the target.
      /// </summary>
      /// 
      /// <param name="opDataType">Datatype from the current write profile (primary project) which should be checked.</param>
      /// 
      /// <returns>False if the datatype is LWORD, ULINT, LINT or LTIME and the target does not support LINT data types
      /// or if the datatype is LREAL and the target does not support LREAL; otherwise true.
      /// </returns>
      public bool IsSupportedType(Operator opDataType)
      {
         if (!_bLIntDataTypes)
         {
            switch (opDataType)
            {
               case Operator.Lword:
               case Operator.Ulint:
               case Operator.Lint:
               case Operator.Ltime:
                  {
                     return false;
                  }
            }
         }

         if (!_bLRealDataTypes)
         {
            if (opDataType == Operator.Lreal)
            {
               return false;
            }
         }

         return true;
      }

      /// <summary>
      /// Update the available object list depended of scope.
      /// </summary>
      public void UpdateObjectList()
      {
         // The list is rebuilt from scratch; UpdateSelectedObject must run afterwards so the
         // selection is kept valid against the new list.
         _objectList.Clear();

         switch (_scope)
         {
            case VarDeclarationScope.ScopeLocal:
            case VarDeclarationScope.ScopeInput:
            case VarDeclarationScope.ScopeOutput:
            case VarDeclarationScope.ScopeInOut:
            case VarDeclarationScope.ScopeStatic:
            case VarDeclarationScope.ScopeTemp:
               {
                  // local variables
                  ExistingAutoDeclareObject autoDeclareObject = null;
                  if (_declarationInfo != null)
                  {
                     // use predefined object
                     autoDeclareObject = CreateAutoDeclareObject(_declarationInfo.ObjectGuid);
                  }
                  else if (_identifierInfo != null)
                  {
                     // use predefined object
                     autoDeclareObject = CreateAutoDeclareObject(_identifierInfoObjectGuid);
                  }
                  else
                  {
                     // use invoking object
                     autoDeclareObject = CreateAutoDeclareObject(_invokedBy.ObjectGuid);
                  }

                  if (autoDeclareObject != null)
                  {
                     IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, autoDeclareObject.ObjectGuid);

                     Debug.Assert(metaObjectStub != null);

                     // add simple POU's, methods or property's for manual declaration
                     if (!typeof(IActionObject).IsAssignableFrom(metaObjectStub.ObjectType) &&
                         !typeof(ITransitionObject).IsAssignableFrom(metaObjectStub.ObjectType))
                     {
                        _objectList.Add(autoDeclareObject);
                     }

                     // add also predefined POU for actions, methods, property's and transitions
                     if ((typeof(IActionObject).IsAssignableFrom(metaObjectStub.ObjectType) ||
                          typeof(IPOUMethodObject).IsAssignableFrom(metaObjectStub.ObjectType) ||
                          typeof(IPropertyAccessorObject).IsAssignableFrom(metaObjectStub.ObjectType) ||
                          typeof(ITransitionObject).IsAssignableFrom(metaObjectStub.ObjectType)) &&
                        metaObjectStub.ParentObjectGuid != Guid.Empty)
                     {
                        metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObjectStub.ProjectHandle, metaObjectStub.ParentObjectGuid);

                        Debug.Assert(metaObjectStub != null);

                        if (typeof(IPOUObject).IsAssignableFrom(metaObjectStub.ObjectType))
                        {
                           // add parent POU
                           autoDeclareObject = CreateAutoDeclareObject(metaObjectStub.ObjectGuid);
                           if (autoDeclareObject != null)
                           {
                              _objectList.Add(autoDeclareObject);
                           }
                        }
                        else if (typeof(IPropertyObject).IsAssignableFrom(metaObjectStub.ObjectType))
                        {
                           if (metaObjectStub.ParentObjectGuid != Guid.Empty)
                           {
                              metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObjectStub.ProjectHandle, metaObjectStub.ParentObjectGuid);

                              Debug.Assert(metaObjectStub != null);

                              if (typeof(IPOUObject).IsAssignableFrom(metaObjectStub.ObjectType))
                              {
                                 // add parent POU
                                 autoDeclareObject = CreateAutoDeclareObject(metaObjectStub.ObjectGuid);
                                 if (autoDeclareObject != null)
                                 {
                                    _objectList.Add(autoDeclareObject);
                                 }
                              }
                           }
                        }
                     }
                  }
               }
               break;
            
            case VarDeclarationScope.ScopeGlobal:
            case VarDeclarationScope.ScopeRetain:
               {
                  // global variables
                  Guid parentApp = GetApplicationGuid(_invokedBy.ProjectHandle, _invokedBy.ObjectGuid);
                  // parentApp is the invoking object's application; HasParentApp tells whether
                  // that application itself sits under another application.
                  bool bHasParentApp = HasParentApp(_invokedBy.ProjectHandle, parentApp);
                  Guid[] objects = APEnvironment.ObjectMgr.GetAllObjects(ProjectHandle);

                  Debug.Assert(objects != null);
                  
                  foreach (Guid guidObj in objects)
                  {
                     IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, guidObj);

                     Debug.Assert(metaObjectStub != null);

                     // check if object is a GVL
                     bool bGvlObject = false;
                     // Persistent declarations go only to persistent lists; otherwise persistent
                     // lists are excluded.
                     if (_bPersistent)
                     {
                        // if persistent then only take persistent lists
                        bGvlObject = typeof(IPersistentGVLObject).IsAssignableFrom(metaObjectStub.ObjectType);
                     }
                     else
                     {
                        // if not persistent then take normal lists only
                        bGvlObject = typeof(IGVLObject).IsAssignableFrom(metaObjectStub.ObjectType) &&
                                     !typeof(IPersistentGVLObject).IsAssignableFrom(metaObjectStub.ObjectType);
                     }

                     if (bGvlObject)
                     {
                        // have found GVL
                        Guid foundGuid = GetApplicationGuid(ProjectHandle, guidObj);

                        // check if GVL is accessible or not
                        if (!bHasParentApp)
                        {
                           // no parent application
                           // if GVL has no parent application then accepted; else not accepted
                           if (foundGuid != parentApp && foundGuid != Guid.Empty)
                           {
                              bGvlObject = false;
                           }
                        }
                        else
                        {
                           // has parent application
                           // if GVL has no parent application and appropriate parent application then accepted; else not accepted
                           if (foundGuid != Guid.Empty && parentApp != Guid.Empty)
                           {
                              string stFoundLocation = APEnvironment.ObjectMgr.GetDottedFullName(_invokedBy.ProjectHandle, parentApp);
                              string stGvlLocation = APEnvironment.ObjectMgr.GetDottedFullName(ProjectHandle, foundGuid);

                              // The GVL's application must be a dotted prefix of the invoking
                              // application's path, so lists of enclosing applications are
                              // visible.
                              if (!stFoundLocation.StartsWith(stGvlLocation))
                              {
                                 bGvlObject = false;
                              }
                           }
                        }

                        if (bGvlObject)
                        {
                           ExistingAutoDeclareObject autoDeclareObject = CreateAutoDeclareObject(metaObjectStub.ObjectGuid);
                           if (autoDeclareObject != null)
                           {
                              // insert new object in sorted list
                              int nIndex = -1;
                              IMetaObjectStub sub;
                              foreach (ExistingAutoDeclareObject existingObject in _objectList)
                              {
                                 sub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, existingObject.ObjectGuid);

                                 // Sort order: lists without an application first, ordered by name
                                 // ignoring case, then deeper paths before shallower ones, equal
                                 // depth by name.
                                 if (foundGuid == Guid.Empty)
                                 {
                                    if (sub.ParentObjectGuid == Guid.Empty &&
                                       string.Compare(autoDeclareObject.Name, existingObject.Name, true) < 0)
                                    {
                                       nIndex = _objectList.IndexOf(existingObject);
                                       break;
                                    }
                                 }
                                 else
                                 {
                                    if (sub.ParentObjectGuid == Guid.Empty)
                                    {
                                       // no application, insert at the begin
                                       nIndex = _objectList.IndexOf(existingObject);
                                       break;
                                    }
                                    else
                                    {
                                       // have parent application
                                       string[] stathObjectExisting = APEnvironment.ObjectMgr.GetObjectNamePath(ProjectHandle, guidObj);
                                       string[] stsubObjectExisting = APEnvironment.ObjectMgr.GetObjectNamePath(ProjectHandle, existingObject.ObjectGuid);

                                       if (stathObjectExisting.Length > stsubObjectExisting.Length)
                                       {
                                          nIndex = _objectList.IndexOf(existingObject);
                                          break;
                                       }
                                       else if (stathObjectExisting.Length == stsubObjectExisting.Length &&
                                          string.Compare(metaObjectStub.Name, sub.Name, true) < 0)
                                       {
                                          nIndex = _objectList.IndexOf(existingObject);
                                          break;
                                       }
                                    }
                                 }
                              }

                              // No earlier position found, so the list is appended at the end.
                              if (nIndex == -1)
                              {
                                 _objectList.Add(autoDeclareObject);
                              }
                              else
                              {
                                 _objectList.Insert(nIndex, autoDeclareObject);
                              }
                           }
                        }
                     }
                  }
               }
               break;
            
            case VarDeclarationScope.ScopeNone:
               {
               }
               break;

            default:
               {
                  // unknown scope
                  Debug.Fail("Unknown scope.");
               }
               break;
         }
      }

      /// <summary>
      /// Recursive find application id in project path. Search with guid reference.
      /// </summary>
      /// 
      /// <param name="nProjectHandle">Project handle of root node.</param>
      /// <param name="objGuid">The unique id in project directory.</param>
      /// 
      /// <returns>The id of the parent application or Guid.Empty if none is found.</returns>
      private static Guid GetApplicationGuid(int nProjectHandle, Guid objGuid)
      {
         // The object itself is tested first; the loop stops at the root without testing it, and
         // expects a valid stub at every level.
         for (IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid); 
            mos.ParentObjectGuid != Guid.Empty; 
            mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid))
         {
            if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
            {
               // found application
               return mos.ObjectGuid;
            }
         }

         // not found
         return Guid.Empty;
      }

      /// <summary>
      /// Check if the object has a parent application.
      /// </summary>
      /// 
      /// <param name="nProjectHandle">Project handle of root node.</param>
      /// <param name="objGuid">The object guid to check.</param>
      /// 
      /// <returns>Is true if the object has a parent application.</returns>
      private static bool HasParentApp(int nProjectHandle, Guid objGuid)
      {
         if (objGuid != Guid.Empty)
         {
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);

            // Only the direct parent of the application is checked, so true means a
            // sub-application.
            if (metaObjectStub.ParentObjectGuid != Guid.Empty)
            {
               // have parent object and this can be an application
               metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObjectStub.ProjectHandle, metaObjectStub.ParentObjectGuid);
               if (typeof(IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
               {
                  // found application
                  return true;
               }
            }
         }

         return false;
      }

      /// <summary>
      /// Updates the selected object, if no one has selected and when it is not in the list of objects.
      /// </summary>
      public void UpdateSelectedObject()
      {
         // if no object is selected and if we have preselected data then try to select preselected object
         if (_selectedObject == null)
         {
            if (_declarationInfo != null)
            {
               _selectedObject = CreateAutoDeclareObject(_declarationInfo.ObjectGuid);
            }
            else if (_identifierInfo != null)
            {
               _selectedObject = CreateAutoDeclareObject(_identifierInfoObjectGuid);
            }
         }

         // if we not selected an object or selected object is not in current list then select a object
         if (_selectedObject == null || !_objectList.Contains(_selectedObject))
         {
            if (_objectList.Count > 0)
            {
               _selectedObject = _objectList[0];
            }
         }
      }

      /// <summary>
      /// Provides the current project.
      /// </summary>
      /// 
      /// <exception cref="System.Diagnostics.Debug.Assert">Main project does not exists.</exception>
      internal static int ProjectHandle
      {
         get
         {
            Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);

            return APEnvironment.Engine.Projects.PrimaryProject.Handle;
         }
      }

      /// <summary>
      /// Create an auto declare object out of the meta object guid.
      /// </summary>
      /// 
      /// <param name="objectGuid">The unique guid of an object.</param>
      /// 
      /// <returns>An instance of the auto declare object.</returns>
      private static ExistingAutoDeclareObject CreateAutoDeclareObject(Guid objectGuid)
      {
         // create only if we have a variable declaration object
         if (CheckVarDeclObject(objectGuid))
         {
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objectGuid);
            Debug.Assert(metaObjectStub != null);
            string stName = GetLocalizedName(metaObjectStub);
            string stApplication = string.Empty;

            // Builds a path of parent names, outermost first, for example "Device: App", and stops
            // after the application, or after the outermost application when applications are
            // nested.
            while (metaObjectStub.ParentObjectGuid != Guid.Empty)
            {
               metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, metaObjectStub.ParentObjectGuid);

               Debug.Assert(metaObjectStub != null);

               if (stApplication.Length == 0)
               {
                  stApplication = GetLocalizedName(metaObjectStub);
               }
               else
               {
                  stApplication = string.Format(CultureInfo.CurrentCulture, "{0}: {1}", GetLocalizedName(metaObjectStub), stApplication);
               }

               if (typeof(IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType))
               {
                  if (metaObjectStub.ParentObjectGuid != Guid.Empty)
                  {
                     IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub((metaObjectStub.ProjectHandle), metaObjectStub.ParentObjectGuid);
                     if (!typeof(IApplicationObject).IsAssignableFrom(mosParent.ObjectType))
                     {
                        // stop path; this is not a sub application
                        break;
                     }
                  }
                  else
                  {
                     break;
                  }
               }
            }

            if (stApplication.Length > 0)
            {
               // The path is appended in brackets, giving for example "GVL [Device: App]".
               stName = string.Format(CultureInfo.CurrentCulture, "{0} [{1}]", stName, stApplication);
            }

            return new ExistingAutoDeclareObject(objectGuid, stName);
         }

         return null;
      }

      private static string GetLocalizedName(IMetaObjectStub mos)
      {
         Debug.Assert(mos != null);

         // Objects with a localized display name are opened for reading to get it; others use the
         // stub name.
         if (typeof(IHasLocalizedDisplayName).IsAssignableFrom(mos.ObjectType))
         {
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
            Debug.Assert(mo != null);
            
            return ((IHasLocalizedDisplayName)mo.Object).LocalizedDisplayName;
         }
         else
         {
            return mos.Name;
         }
      }

      /// <summary>
      /// Creates a new instance of VarDeclationFlags.
      /// </summary>
      internal VarDeclarationFlags Flags
      {
         get
         {
            VarDeclarationFlags varFlag = VarDeclarationFlags.VarNone;

            if (Constant)
            {
               // Constant is stored as the VarFinal flag.
               varFlag |= VarDeclarationFlags.VarFinal;
            }

            if (Retain)
            {
               varFlag |= VarDeclarationFlags.VarRetain;
            }

            if (Persistent)
            {
               varFlag |= VarDeclarationFlags.VarPersistent;
            }

            return varFlag;
         }
      }

      public string OriginalName
      {
         get
         {
            if (_originalDeclaration != null)
               return _originalDeclaration.Name;
            return string.Empty;
         }
      }

      #endregion

      #endregion
   }
}
