// Stand-in for the platform's engine: holds the projects, the frame, the command manager, the
// message storage and service, and the resources. It is the system instance behind IEngine.
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Licensing;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core.Host
{
    [TypeGuid("{6B1C9D2E-3F4A-4E5B-9C6D-7E8F90A1B2C3}")]
    [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
    public class Engine : IEngine10
    {
        readonly ProjectList _projects = new ProjectList();
        readonly CommandManager _commandManager = new CommandManager();
        readonly IMessageService _messageService = new ConsoleMessageService();
        int _nLengthyOperations;
        bool _bInitialized;

        public IProjects Projects
        {
            get { return _projects; }
        }

        public IResourceManager ResourceManager
        {
            get { return Core.ResourceManager.Singleton; }
        }

        /// <summary>Null until the host opens its window: commands that need the user interface refuse to run without it.</summary>
        public IFrame Frame { get; set; }

        public IMessageService MessageService
        {
            get { return _messageService; }
        }

        public ICommandManager CommandManager
        {
            get { return _commandManager; }
        }

        public IEditorManager EditorManager { get; set; } = new EditorManager();

        public IFileReferenceManager FileReferenceManager { get; set; }

        public IOEMCustomization OEMCustomization { get; set; } = new OEMCustomization();

        public ICommandLineManager CommandLineManager { get; set; }

        public ITemporaryFileService TemporaryFileService { get; set; } = new TemporaryFileService();

        /// <summary>The folder for settings and option files of this machine's user.</summary>
        public string SettingsFolder
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ElreVia");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        public bool LengthyOperationIsActive
        {
            get { return _nLengthyOperations > 0; }
        }

        public event EngineStateHandler Initialized;

        public event EngineStateHandler UIReady;

        public event EngineStateHandler Exiting;

        public event Action ConsoleReady;

        /// <summary>Creates the system instances of the loaded parts once, then raises Initialized.</summary>
        public void Initialize()
        {
            if (_bInitialized)
                return;
            _bInitialized = true;
            ActivateProfile();
            if (!ComponentManager.Singleton.SystemInstancesCreated)
                ComponentManager.Singleton.CreateSystemInstances(null);
            // A device's credentials are asked for in the platform's login dialog.
            var onlineMgr = SystemInstances.OnlineMgr as Online.IOnlineManager6;
            if (onlineMgr != null)
                onlineMgr.SetProvideCredentialsHandler(UserManagementUI.LoginDialog.ProvideCredentials, true);
            ConfigureProduct();
            LoadOptions();
            if (Initialized != null)
                Initialized();
        }

        /// <summary>
        /// The platform runs with a profile: the one its start has made active, else the one of the
        /// installation's profiles folder (the last by name where there are several).
        /// </summary>
        static void ActivateProfile()
        {
            ComponentManager manager = ComponentManager.Singleton;
            string[] profiles = manager.ProfileList.GetProfiles();
            if (manager.ActiveProfileName == null && profiles.Length > 0)
                manager.SetActiveProfile(profiles[profiles.Length - 1], manager.ProfileList.GetProfile(profiles[profiles.Length - 1]));
        }

        public void Initialize(string productPathComponent)
        {
            Initialize();
        }

        /// <summary>Called by the host once its window shows.</summary>
        public void ReportUIReady()
        {
            if (UIReady != null)
                UIReady();
        }

        public void ReportConsoleReady()
        {
            if (ConsoleReady != null)
                ConsoleReady();
        }

        public void Shutdown()
        {
            if (Exiting != null)
                Exiting();
            SaveOptions();
            foreach (IProject project in new List<IProject>(_projects.Projects))
                project.Close();
        }

        public string GetUserOptionFilePath(string stUser)
        {
            return Path.Combine((string)SettingsFolder, (stUser ?? "default") + ".opt");
        }

        /// <summary>The option roots kept in files between starts: this machine's user's and the machine's.</summary>
        static readonly OptionRoot[] s_persistentOptionRoots = { OptionRoot.User, OptionRoot.Machine };

        string GetOptionFilePath(OptionRoot root)
        {
            return root == OptionRoot.User ? GetUserOptionFilePath(null) : Path.Combine((string)SettingsFolder, "machine.opt");
        }

        /// <summary>Reads the options that an earlier start saved; a file that cannot be read is reported and left.</summary>
        /// <summary>
        /// The host's product for the licence library (part 049): its one product is the unlicensed
        /// "Lite" one, the default of a licence read without a valid key. No key is made.
        /// </summary>
        static void ConfigureProduct()
        {
            Type product = Type.GetType("Key.ProductInformation, 049_Key");
            if (product == null)
                return;
            object lite = Activator.CreateInstance(product, "Lite", "Lite", "Lite", (Func<string>)(() => "Lite"));
            Array products = Array.CreateInstance(product, 1);
            products.SetValue(lite, 0);
            product.GetProperty("Produtos").SetValue(null, products);
            product.Assembly.GetType("Key.LicenseKey").GetMethod("SetDefaultProduct").Invoke(null, new[] { lite });
        }

        void LoadOptions()
        {
            IOptionStorage storage = SystemInstances.OptionStorage;
            if (storage == null)
                return;
            foreach (OptionRoot root in s_persistentOptionRoots)
            {
                string stPath = GetOptionFilePath(root);
                if (!File.Exists(stPath))
                    continue;
                try
                {
                    using (Stream stream = File.OpenRead(stPath))
                        storage.Load(root, stream);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Could not read the options {0}: {1}", stPath, ex.Message);
                }
            }
        }

        /// <summary>Writes the options for the next start; a file is replaced only once its root is written whole.</summary>
        void SaveOptions()
        {
            IOptionStorage storage = SystemInstances.OptionStorage;
            if (storage == null)
                return;
            foreach (OptionRoot root in s_persistentOptionRoots)
            {
                string stPath = GetOptionFilePath(root);
                try
                {
                    var stream = new MemoryStream();
                    storage.Save(root, stream);
                    File.WriteAllBytes(stPath, stream.ToArray());
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Could not save the options {0}: {1}", stPath, ex.Message);
                }
            }
        }

        public void SetMessageService(MessageService service)
        {
        }

        public void InvokeInPrimaryThread(object callback, object[] arguments, bool bWait)
        {
            ((Delegate)callback).DynamicInvoke(arguments);
        }

        public IProgressCallback StartLengthyOperation()
        {
            _nLengthyOperations++;
            return new ProgressCallback(() => _nLengthyOperations--);
        }

        public void EnterOptionProtectionMode()
        {
        }

        /// <summary>The host keeps no state while all is cleaned.</summary>
        public void BeginCleanAll()
        {
        }

        public void EndCleanAll()
        {
        }

        public void BeginSuppressUpdateLanguageModel()
        {
        }

        public void EndSuppressUpdateLanguageModel()
        {
        }

        public void UpdateLanguageModel(object projectHandle)
        {
        }

        public void UpdateLanguageModel(object projectHandle, object parentObjectGuid)
        {
        }

        public void UpdateLanguageModel(int nRootLibManProjectHandle, Guid rootLibManObjectGuid)
        {
        }

        /// <summary>Progress of a lengthy operation; Finish ends the operation.</summary>
        class ProgressCallback : IProgressCallback
        {
            readonly Action _finish;

            public ProgressCallback(Action finish)
            {
                _finish = finish;
            }

            public bool Abortable { get; set; }

            public bool Aborting
            {
                get { return false; }
            }

            public void NextTask(string stTask, int nSteps, string stDetail)
            {
            }

            public void TaskProgress(string stDetail)
            {
            }

            public void TaskProgress(string stDetail, int nStep)
            {
            }

            public void Finish()
            {
                _finish();
            }
        }

        /// <summary>The host has no user management: every user may access every object.</summary>
        public Exception CheckObjectAccess(int nProjectHandle, Guid objectGuid, Objects.ObjectPermissionKind kind)
        {
            return null;
        }
    }
}
