/*
 * Exposes an application object and its build properties to scripts. Build, clean, code generation
 * and rebuild each check that the owning project is primary, then run a command that carries the
 * application's guid. A boot application is written by generating code, then streaming the online
 * application's download command into a file; visualization files can be written next to it. Build
 * properties are read through a Readable snapshot and written through a Modifyable that takes the
 * object for modification. Both first pick a controller that decides which flags may be touched,
 * and every getter and setter is checked against it.
 */
using System;

using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using System.IO;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    public class ScriptApplication : IScriptApplication4
    {
        readonly IScriptObject _baseObject;

        internal ScriptApplication(IScriptObject baseObject)
        {
            _baseObject = baseObject;
        }

        /// <summary>
        /// True only when the owning project is primary and its active application equals this
        /// object; a non-primary project yields false before the second check runs.
        /// </summary>
        public bool is_active_application
        {
            get
            {
                return _baseObject.project.BaseObject.primary
                    && _baseObject.Equals(_baseObject.project.BaseObject.active_application);
            }
        }

        /// <summary>
        /// Guards every method that triggers commands or writes output, so these cannot run against
        /// a project that is not primary.
        /// </summary>
        void AssertPrimaryProject()
        {
            Common.AssertPrimaryProject(_baseObject.project);
        }

        public void build()
        {
            AssertPrimaryProject();
            // The command runs on the application named by the guid argument, not on whatever
            // application is currently active.
            Common.CommandManager.ExecuteCommand(Common.GUID_BUILDACTIVEAPPLICATION, "--applicationGuid=" + _baseObject.guid);
        }

        public void clean()
        {
            AssertPrimaryProject();
            Common.CommandManager.ExecuteCommand(Common.GUID_CLEANACTIVEAPPLICATION, "--applicationGuid=" + _baseObject.guid);
        }

        public void generate_code()
        {
            AssertPrimaryProject();
            Common.CommandManager.ExecuteCommand(Common.GUID_GENERATECODEFORACTAPP, "--applicationGuid=" + _baseObject.guid);
        }

        public void rebuild()
        {
            AssertPrimaryProject();
            Common.CommandManager.ExecuteCommand(Common.GUID_REBUILDCOMMAND, "--applicationGuid=" + _baseObject.guid);
        }

        public void create_boot_application(string stFileName)
        {
            create_boot_application(stFileName, false, false);
        }

        /// <summary>
        /// The file name is resolved against the project's folder. Empty or null gives the
        /// application name plus ".app", so a project at "work/demo.project" with application "App"
        /// gives "work/App.app". A relative "out/boot.app" becomes "work/out/boot.app". A rooted
        /// path is used as is.
        /// </summary>
        public void create_boot_application(string stFileName, bool update_compile_info, bool write_visu_files)
        {
            AssertPrimaryProject();
            IScriptProject project = _baseObject.project.BaseObject;
            if (String.IsNullOrEmpty(stFileName))
            {
                stFileName = Path.Combine(
                    Path.GetDirectoryName(project.path),
                    _baseObject.get_name(false) + ".app");
            }
            else if (!Path.IsPathRooted(stFileName))
            {
                stFileName = Path.Combine(
                    Path.GetDirectoryName(project.path),
                    stFileName);
            }
            
            // Code is generated first so the online application has current content to stream into
            // the file.
            APEnvironment.LanguageModelMgr.GenerateCode(_baseObject.guid, false, false);

            IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(_baseObject.guid);
            // FileMode.Create truncates an existing file of the same name, so repeated calls
            // overwrite the previous boot application.
            using (AuthFileStream stream = new AuthFileStream(stFileName, FileMode.Create))
            using (BinaryWriter writer = new BinaryWriter(stream))
                app.StreamDownloadCommand(writer);

            // Runs only after the file is fully written and closed, so compile info is updated
            // only once the write has succeeded.
            if (update_compile_info)
                APEnvironment.LanguageModelMgr.UpdateDownloadContextSynchWriteContext(_baseObject.guid);

            if (write_visu_files)
            {
                // write visu files
                string path = Path.GetDirectoryName(stFileName);
                Guid visuGuid = GetVisualManagerObjectFromApplication(_baseObject.handle, _baseObject.guid);
                // An application without a visual manager child silently skips the visualization
                // step.
                if (visuGuid != Guid.Empty)
                {
                    IVisualManagerObject4 visu = (IVisualManagerObject4)APEnvironment.ObjectMgr.GetObjectToRead(_baseObject.handle, visuGuid).Object;
                    visu.CreateVisualizationFiles(path, true);
                }
            }
        }

        /// <summary>
        /// Scans only the application's direct sub-objects and returns the first one whose type is
        /// a visual manager object. It returns Guid.Empty for an empty application guid, when no
        /// child matches, and when any lookup throws, so callers need only one check.
        /// </summary>
        internal static Guid GetVisualManagerObjectFromApplication(int nProjectHandle, Guid appGuid)
        {
            try
            {
                if (appGuid != Guid.Empty)
                {
                    IMetaObjectStub applicationStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, appGuid);
                    foreach (Guid guid in applicationStub.SubObjectGuids)
                    {
                        IMetaObjectStub subStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                        if (typeof(IVisualManagerObject).IsAssignableFrom(subStub.ObjectType))
                            return guid;
                    }
                }
                return Guid.Empty;
            }
            catch
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Always true for this wrapper, because it is created only for application objects.
        /// </summary>
        public bool is_application
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the result of the up-to-date check and discards the flag the same call passes
        /// back by reference.
        /// </summary>
        public bool is_uptodate
        {
            get
            {
                bool needsBase = false;
                return APEnvironment.LanguageModelMgr.IsUpToDate(_baseObject.guid, ref needsBase);
            }
        }

        /// <summary>
        /// Makes the same up-to-date call as is_uptodate but returns the flag passed back by
        /// reference, not the call's own result.
        /// </summary>
        public bool is_online_change_possible
        {
            get
            {
                bool oc = false;
                APEnvironment.LanguageModelMgr.IsUpToDate(_baseObject.guid, ref oc);
                return oc;
            }
        }

        /// <summary>
        /// Creates a new task configuration as a child of this application and returns it wrapped
        /// as a script object. It throws InvalidOperationException when no factory is registered or
        /// when the factory rejects this application as parent.
        /// </summary>
        public IExtendedObject<IScriptObject> create_task_configuration()
        {
            IObjectFactory[] factories = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(typeof(ITaskConfigObject));
            if (factories == null || factories.Length == 0)
                throw new InvalidOperationException(
                    Resource1.NoTaskConfigObjectFactoryFoundInTheCurrentInstallation);
            // When several factories are registered, only the first is used.
            IObjectFactory factory = factories[0];
            IMetaObject parent = APEnvironment.ObjectMgr.GetObjectToRead(_baseObject.handle, _baseObject.guid);
            if (!factory.AcceptsParentObject(parent.Object))
                throw new InvalidOperationException(
                    Resource1.ParentObjectDoesNotAcceptTaskConfigObject);
            // Name fallback: the factory's base name, else its display name, else a fixed default.
            // The unique-name call then makes the result distinct among the parent's children in
            // the factory's namespace.
            string baseName = factory.ObjectBaseName ?? factory.Name ?? "TaskConfiguration";
            Guid existingGuid = Guid.Empty;
            string uniqueName = APEnvironment.ObjectMgr.GetUniqueName(_baseObject.handle, parent.ObjectGuid, factory.Namespace, baseName, ref existingGuid);
            IObject obj = factory.Create();
            // The object gets a freshly generated guid and is added under this application, with
            // -1 passed as the position argument.
            Guid objGuid = APEnvironment.ObjectMgr.AddObject(_baseObject.handle, _baseObject.guid, Guid.NewGuid(), obj, uniqueName, -1);
            return ScriptDriverProjects.Instance.CreateScriptObject(_baseObject.project, objGuid);
        }
    }

    /// <summary>
    /// Gives scripts access to the build flags of one object. Each getter and setter re-reads the
    /// object through a Readable or Modifyable, so no state is cached between calls.
    /// </summary>
    internal sealed class ScriptBuildProperties : IScriptBuildProperties
    {
        /// <summary>
        /// Key of the build property on a meta object. Both Readable and Modifyable look it up
        /// under this guid.
        /// </summary>
        static readonly Guid BuildPropGuid = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");

        readonly ScriptObject _baseObject;

        internal ScriptBuildProperties(ScriptObject scriptObject)
        {
            _baseObject = scriptObject;
        }

        internal Readable GetReadable()
        {
            return new Readable(_baseObject);
        }

        Modifyable GetModifyable()
        {
            return new Modifyable(_baseObject);
        }

        /// <summary>
        /// Picks the controller for an object, in this order. An object that is itself a controller
        /// is used only if it shows the properties dialog; otherwise the result is null, with no
        /// fallback to the cases below. A language model provider gets the allow-all controller, a
        /// folder gets the folder controller, and anything else gets null, which makes every flag
        /// non-editable.
        /// </summary>
        static ILanguageModelProviderBuildPropertiesControl GetController(IMetaObject mo)
        {
            ILanguageModelProviderBuildPropertiesControl controller = mo.Object as ILanguageModelProviderBuildPropertiesControl;
            if (null != controller)
                return controller.ShowPropertiesDialog ? controller : null;

            if (mo.Object is ILanguageModelProvider)
                return AllowAllController.Instance;

            if (mo.Object is IFolderObject)
                return FolderController.Instance;

            return null;
        }
        #region Nested Types
        /// <summary>
        /// Read-only snapshot. With no controller, Property stays null, and every later validity
        /// check fails before Property is used.
        /// </summary>
        internal struct Readable
        {
            internal readonly ILanguageModelProviderBuildPropertiesControl Controller;
            internal readonly IBuildProperty3 Property;

            internal Readable(ScriptObject baseObject)
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(baseObject.handle, baseObject.guid);
                this.Controller = GetController(mo);
                if (this.Controller == null)
                {
                    this.Property = null;
                    return;
                }
                this.Property = mo.GetProperty(BuildPropGuid) as IBuildProperty3;
                if (this.Property == null)
                    this.Property = APEnvironment.CreateBuildProperty();
            }
        }

        /// <summary>
        /// Holds the meta object taken for modification until Commit or Dispose hands it back to
        /// the object manager.
        /// </summary>
        struct Modifyable : IDisposable
        {
            IMetaObject _metaObject;
            internal readonly ILanguageModelProviderBuildPropertiesControl Controller;
            internal readonly IBuildProperty3 Property;

            internal Modifyable(ScriptObject baseObject)
            {
                this._metaObject = APEnvironment.ObjectMgr.GetObjectToModify(
                    baseObject.handle, baseObject.guid);
                this.Controller = GetController(this._metaObject);
                if (this.Controller == null)
                {
                    this.Property = null;
                    // With no controller there is nothing to edit, so the object is handed back at
                    // once and no property is added.
                    this.Dispose();
                    return;
                }
                this.Property = this._metaObject.GetProperty(BuildPropGuid) as IBuildProperty3;
                if (this.Property == null)
                {
                    this.Property = APEnvironment.CreateBuildProperty();
                    // A missing build property is created and attached to the object, so a write
                    // on an object that never had one adds it.
                    this._metaObject.AddProperty((IObjectProperty)Property);
                }
            }

            /// <summary>
            /// Hands the object back with the flag set to false, which is the path taken when
            /// validation throws inside WriteValue.
            /// </summary>
            public void Dispose()
            {
                if (this._metaObject != null)
                {
                    APEnvironment.ObjectMgr.SetObject(this._metaObject, false, null);
                    this._metaObject = null;
                }
            }

            /// <summary>
            /// Hands the object back with the flag set to true and clears the field. WriteValue
            /// calls this only after the writer has run.
            /// </summary>
            internal void Commit()
            {
                if (this._metaObject != null)
                {
                    APEnvironment.ObjectMgr.SetObject(this._metaObject, true, null);
                    this._metaObject = null;
                }
            }
        }
        #endregion

        #region Controllers
        /// <summary>
        /// Shared defaults: the properties dialog is shown and exclude-from-build is editable for
        /// both concrete controllers.
        /// </summary>
        abstract class AbstractController
        {
            public bool ShowPropertiesDialog { get { return true; } }
            public bool ExcludeFromBuildEnabled { get { return true; } }
            public string GetLanguageModel() { return ""; }
        }

        /// <summary>
        /// Used for language model providers that do not supply their own controller; all four
        /// flags are editable.
        /// </summary>
        class AllowAllController : AbstractController, ILanguageModelProviderBuildPropertiesControl, ILanguageModelProvider
        {
            public bool ExternalEnabled { get { return true; } }

            public bool EnableSystemCallEnabled { get { return true; } }

            public bool LinkAlwaysEnabled { get { return true; } }

            public bool CompilerDefinesEnabled { get { return true; } }

            internal static readonly AllowAllController Instance = new AllowAllController();
        }

        /// <summary>
        /// Used for folders. The four flags are locked, but exclude_from_build stays editable
        /// through the base class, so on a folder exclude_from_build can be set while setting
        /// external throws.
        /// </summary>
        class FolderController : AbstractController, ILanguageModelProviderBuildPropertiesControl, ILanguageModelProvider
        {
            public bool ExternalEnabled { get { return false; } }

            public bool EnableSystemCallEnabled { get { return false; } }

            public bool LinkAlwaysEnabled { get { return false; } }

            public bool CompilerDefinesEnabled { get { return false; } }

            internal static readonly FolderController Instance = new FolderController();
        }
        #endregion
        delegate TValue ValueReader<out TValue>(IBuildProperty3 property);
        /// <summary>
        /// Throws InvalidOperationException when the flag is not editable, instead of returning a
        /// default, so a read of a locked flag fails just as a write would.
        /// </summary>
        TValue ReadValue<TValue>(ValueValidator validator, ValueReader<TValue> reader)
        {
            Readable modifyInfo = this.GetReadable();
            if (!CheckValidity(validator, modifyInfo.Controller))
                throw new InvalidOperationException("Build property is not editable.");
            return reader(modifyInfo.Property);
        }

        delegate bool ValueValidator(ILanguageModelProviderBuildPropertiesControl control);
        bool CheckValidity(ValueValidator validator)
        {
            Readable modifyInfo = this.GetReadable();
            return CheckValidity(validator, modifyInfo.Controller);
        }
        /// <summary>
        /// Three checks, any of which gives false: no controller, the dialog is not shown, or the
        /// validator for this flag returns false.
        /// </summary>
        static bool CheckValidity(ValueValidator validator, ILanguageModelProviderBuildPropertiesControl controller)
        {
            if (controller == null)
                return false;
            if (!controller.ShowPropertiesDialog)
                return false;
            if (!validator(controller))
                return false;
            return true;
        }

        delegate void ValueWriter<in TValue>(IBuildProperty3 property, TValue value);
        /// <summary>
        /// The check runs after the object is taken for modification. If it fails, the exception
        /// leaves the using block and Dispose hands the object back without Commit.
        /// </summary>
        void WriteValue<TValue>(ValueValidator validator, ValueWriter<TValue> writer, TValue value)
        {
            using (Modifyable modifyInfo = GetModifyable())
            {
                if (!CheckValidity(validator, modifyInfo.Controller))
                    throw new InvalidOperationException("Build property is not editable.");
                writer(modifyInfo.Property, value);
                modifyInfo.Commit();
            }
        }

        public bool external
        {
            get
            {
                return ReadValue(
                    c => c.ExternalEnabled,
                    p => p.External);
            }
            set
            {
                WriteValue(
                    c => c.ExternalEnabled,
                    (p, v) => p.External = v,
                    value);
            }
        }

        /// <summary>
        /// The same check that the external getter and setter run, but it returns false instead of
        /// throwing, so scripts can test before they access the flag.
        /// </summary>
        public bool external_is_valid { get { return CheckValidity(c => c.ExternalEnabled); } }

        public bool enable_system_call
        {
            get
            {
                return ReadValue(
                    c => c.EnableSystemCallEnabled,
                    p => p.EnableSystemCall);
            }
            set
            {
                WriteValue(
                    c => c.EnableSystemCallEnabled,
                    (p, v) => p.EnableSystemCall = v,
                    value);
            }
        }

        public bool enable_system_call_is_valid { get { return CheckValidity(c => c.EnableSystemCallEnabled); } }

        public string compiler_defines
        {
            get
            {
                return ReadValue(
                    c => c.CompilerDefinesEnabled,
                    p => p.CompilerDefines);
            }
            set
            {
                WriteValue(
                    c => c.CompilerDefinesEnabled,
                    (p, v) => p.CompilerDefines = v,
                    value);
            }
        }

        public bool compiler_defines_is_valid { get { return CheckValidity(c => c.CompilerDefinesEnabled); } }

        public bool link_always
        {
            get
            {
                return ReadValue(
                    c => c.LinkAlwaysEnabled,
                    p => p.LinkAlways);
            }
            set
            {
                WriteValue(
                    c => c.LinkAlwaysEnabled,
                    (p, v) => p.LinkAlways = v,
                    value);
            }
        }

        public bool link_always_is_valid { get { return CheckValidity(c => c.LinkAlwaysEnabled); } }

        /// <summary>
        /// Maps to the object's local exclude-from-build value and is gated by
        /// ExcludeFromBuildEnabled, which both concrete controllers allow.
        /// </summary>
        public bool exclude_from_build
        {
            get
            {
                return ReadValue(
                    c => c.ExcludeFromBuildEnabled,
                    p => p.ExcludeFromBuildLocal);
            }
            set
            {
                WriteValue(
                    c => c.ExcludeFromBuildEnabled,
                    (p, v) => p.ExcludeFromBuildLocal = v,
                    value);
            }
        }

        public bool exclude_from_build_is_valid { get { return CheckValidity(c => c.ExcludeFromBuildEnabled); } }
    }
}
