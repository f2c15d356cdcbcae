/*
 * Connects the J1939 editor to the host environment and supplies its shared services.
 * APEnvironment exposes host services through a DependencyBag that is created and injected on
 * first use. Once all system instances exist, J1939Singleton builds the notification handler, a
 * buffer of devices that act as J1939 managers, and the language model provider. That provider
 * turns a list of J1939 errors into an XML language model for a PROGRAM named J1939_Errors and
 * hands it to the language model manager. ManagerConfigModel backs the database page: it lists the
 * .db files and moves the chosen name to and from the connector's host parameter.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System.Xml;
using System.IO;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    #region General Data

    // Zugriff auf die Environment Services und notwendige Schnittstellen
    static class APEnvironment
    {
        // Engine
        public static IEngine8 Engine
        {
            // Every accessor here reads through bag.Value. The first one used creates the
            // DependencyBag and triggers injection, and later calls reuse the same bag.
            get { return bag.Value.EngineProvider.Value; }
        }

        // Languagemodele
        public static ILanguageModelManager LanguageModelMgr
        {
            get { return bag.Value.LanguageModelMgrProvider.Value; }
        }

        // Singleton
        public static J1939Singleton J1939Singleton
        {
            get { return bag.Value.J1939SingletonProvider.Value; }
        }

        // Message
        public static IMessageStorage MessageStorage
        {
            get { return bag.Value.MessageStorageProvider.Value; }
        }

        #region ICompilerVersionManager6
        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return bag.Value.CompilerVersionMgrProvider.Value; }
        }
        #endregion

        #region IMessageServiceWithKeys
        public static IMessageServiceWithKeys MessageService
        {
            get { return bag.Value.MessageServiceProvider.Value; }
        }
        #endregion

        #region IProfileInformation
        public static string ProfileName
        {
            // Reads ProfileName from the profile object injected into the bag rather than from a
            // provider.
            get { return bag.Value.ProfileInformation.ProfileName; }
        }
        #endregion

        #region IOnlineManager
        public static IOnlineManager OnlineMgr
        {
            get { return bag.Value.OnlineMgrProvider.Value; }
        }
        #endregion

        #region IDeviceManager9
        public static IDeviceManager9 DeviceMgr
        {
            get { return bag.Value.DeviceMgrProvider.Value; }
        }
        #endregion

        #region IObjectManager12
        static public IObjectManager12 ObjectMgr
        {
            get { return bag.Value.ObjectMgrProvider.Value; }
        }
        #endregion

        #region IHiddenObjectAdorner
        public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
        {
            // The provider is injected as optional, so this may yield no adorners.
            get { return bag.Value.HiddenObjectAdornersProvider.Value; }
        }
        #endregion

        /// <summary>
        /// Lazy defers construction, and with it dependency injection, until a service is first
        /// requested. The default Lazy mode lets only one thread create the bag.
        /// </summary>
        static Lazy<DependencyBag> bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    #endregion Targets

    /// <summary>
    /// Dependency-Container-Class to maintain all dependencies of the environment.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        #region constructor

        /// <summary>
        /// Constructor. Injects the dependencies.
        /// </summary>
        public DependencyBag()
        {
            // Fills each attributed property of this object from the component model. The
            // properties have private setters, so injection is their only source.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        #endregion constructor

        /// <summary>
        /// Nothing further is needed once injection finishes.
        /// </summary>
        public void InjectionComplete()
        {
        }

        // Engine
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine8> EngineProvider { get; private set; }

        // Languagemodele
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

        // Singleton
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<J1939Singleton> J1939SingletonProvider { get; private set; }

        //Message
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        #region ICompilerVersionManager6
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
        #endregion

        #region IMessageServiceWithKeys
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
        #endregion

        #region IProfileInformation
        /// <summary>
        /// The active profile is injected as the object itself, not through a provider.
        /// </summary>
        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }
        #endregion

        #region IOnlineManager
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }
        #endregion

        #region IDeviceManager9
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager9> DeviceMgrProvider { get; private set; }
        #endregion

        #region IObjectManager12
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager12> ObjectMgrProvider { get; private set; }
        #endregion

        #region IHiddenObjectAdorner
        /// <summary>
        /// Marked optional, so having no implementation does not stop injection.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }
        #endregion
    }

    /// <summary>
    /// Registered as a system instance under the IJ1939Singleton interface name.
    /// ISystemInstanceRequiresInitialization supplies the OnAllSystemInstancesAvailable callback
    /// below.
    /// </summary>
    [TypeGuid("{C38A68D6-6F4B-438D-886A-C01D4FFF0C4E}")]
    [SystemInterface("PELTELOR.ElreVia.DeviceEditorJ1939.IJ1939Singleton")]
    public class J1939Singleton : IJ1939Singleton, ISystemInstanceRequiresInitialization
	{
        // Notificationhandler
        static J1939Notification s_NotificationHandler;
        // Languagemodelprovider
        static J1939LanguagModelProvider s_LanguageModelProvider;
        // Managerdevicebuffer
        static IDeviceManagerBuffer s_J1939ManagerDeviceBuffer;

        /// <summary>
        /// Sets the three static members, which every J1939Singleton instance then shares; until
        /// this runs, the three properties below return null. The notification handler is created
        /// before the device buffer, and the provider after it.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            s_NotificationHandler = new J1939Notification();

            // The buffer keeps only the devices that IsJ1939Manager accepts.
            s_J1939ManagerDeviceBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(IsJ1939Manager);

            s_LanguageModelProvider = new J1939LanguagModelProvider();
        }

        public J1939Notification NotificationHandler
        {
            get { return s_NotificationHandler; }
        }

        public J1939LanguagModelProvider LanguageModelProvider
        {
            get { return s_LanguageModelProvider; }
        }

        public IDeviceManagerBuffer J1939ManagerDeviceBuffer
        {
            get { return s_J1939ManagerDeviceBuffer; }
        }

        private bool IsJ1939Manager(IDeviceManagerInfo deviceInfo)
        {
            // A device counts as a manager when it has at least one connector of the manager type
            // in the parent role.
            return (deviceInfo.FindConnectors(J1939Constants.MANAGER_TYPE, ConnectorRole.Parent).Count > 0);
        }
    }

    /// <summary>
    /// The J1939LanguagModelProvider furnishes a LanguageModel for the J1939 errors.
    /// </summary>
    public class J1939LanguagModelProvider : ILanguageModelProvider
    {
        #region Member
        // Projekt
        Int32 _iProjectHandle = -1;
        // Applicationnummer
        Guid _applicationGuid = new Guid();
        // GUID des Objektes
        Guid _J1939ErrorGuid = new Guid("{384C2166-5581-4F30-92B7-BA128AC44E68}");
        // Errorliste die als Languagemodell im Projekt angezeigt wird
        LList<IJ1939Error> _lErrors;
        #endregion

        #region public methods
        /// <summary>
        /// UpdatePrecompileMessages updates the errorlist and sends the LanguageModel for the compiler 
        /// to the project. 
        /// <param name="lErrors">List of errors</param>
        /// <returns></returns>
        public void UpdatePrecompileMessages(LList<IJ1939Error> lErrors)
        { 
            // Handle Primaryprojekt
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                // The project handle here, and the application GUID below, are updated only while
                // a primary project exists. Otherwise the values from the previous call, or the
                // initial ones, are used for removal and generation.
                _iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }

            // GUID des Programmes
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                _applicationGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            }

            // Errorliste aktualisieren
            _lErrors = lErrors;

            // zuerst alle LanguageModel im Projekt entfernen
            APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_iProjectHandle, _J1939ErrorGuid);

            //LanguageModel an Projekt senden wenn Errors vorhanden sind
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) && (_lErrors.Count > 0))
            {
                APEnvironment.LanguageModelMgr.PutLanguageModel(this, true);
            }
        }

        #endregion public methods

        #region ILanguageModelProvider Members

        /// <summary>
        /// GetLanguageModel erzeugt das LanguageModel aus den ermittelten Errors.
        /// </summary>
        /// <returns>LanguageModel</returns>
        public string GetLanguageModel()
        {
            // Stringbuilder
            StringWriter sw = new StringWriter();
            // XMLWriter
            XmlTextWriter xmlWriter = new XmlTextWriter(sw);

            // LanguageModel
            xmlWriter.WriteStartElement("language-model");

            // Application-id
            xmlWriter.WriteAttributeString("application-id", XmlConvert.ToString(_applicationGuid));

            // Generierung LanguageModel für Compiler
            xmlWriter.WriteStartElement("pou");
            // Objekt-Id
            xmlWriter.WriteAttributeString("id", XmlConvert.ToString(_J1939ErrorGuid));
            // Programname
            String sPOUName = "J1939_Errors";
            // The same POU name is also substituted into the PROGRAM declaration of the interface
            // text below.
            xmlWriter.WriteAttributeString("name", sPOUName);

            // The doubled braces are string.Format escapes and come out as single braces around
            // each attribute; {0} receives the POU name. The declaration has an empty VAR block.
            String sPOUInterface = @"
            {{attribute 'signature_flag' := '1073742080'}}
            {{attribute 'pou_flag' := '32'}}
            {{attribute 'force_precompile_checks'}}
            {{implicit}}
            PROGRAM {0}
            VAR
            END_VAR
            ";

            // Template that frames the joined error text with line breaks.
            String sPOubody = @"
{0}
";
            // body
            String sPOUInterfaceLM = string.Format(sPOUInterface,sPOUName);
            String sPOubodyLM = string.Empty;

            // Errortexte dem LanguageModels bekannt machen
            foreach (IJ1939Error error in _lErrors)
            {
                // Each error adds its own language model text in list order, with no separator.
                // For errors giving A and B, the body becomes A followed directly by B.
                sPOubodyLM += error.LanguageModel;
            }
            sPOubodyLM = string.Format(sPOubody, sPOubodyLM);

            // WriteElementString escapes the text, so characters such as < in the declarations are
            // stored as entities inside the XML.
            xmlWriter.WriteElementString("interface", sPOUInterfaceLM);
            xmlWriter.WriteElementString("body", sPOubodyLM);

            // Ende Pou
            xmlWriter.WriteEndElement();

            // Ende LanguageModel
            xmlWriter.WriteEndElement();
            // Close ends the open elements and flushes the writer before the StringWriter's
            // content is read; reading first could miss buffered output.
            xmlWriter.Close();
            return sw.ToString();
        }
        #endregion ILanguageModelProvider Members

    }

    /// <summary>
    /// Backs the database page: the selected database file name and whether its drop-down is
    /// editable.
    /// </summary>
    internal class ManagerConfigModel : AbstractViewModel
    {
        private string _sDatabaseName = string.Empty;
        private bool _bDatabaseNameCtrlEnabled = true;

        public string DatabaseName
        {
            get { return _sDatabaseName; }
            set
            {
                // Notifies only on a real change, so setting the same name again raises no event.
                if (_sDatabaseName != value)
                {
                    _sDatabaseName = value;
                    NotifyPropertyChanged("DatabaseName");
                }
            }
        }
        public bool bDatabaseNameCtrlEnabled
        {
            get { return _bDatabaseNameCtrlEnabled; }
            set
            {
                if (_bDatabaseNameCtrlEnabled != value)
                {
                    _bDatabaseNameCtrlEnabled = value;
                    // EnableEvents is off only while this notification is raised, and is set to
                    // true afterwards whatever it was before.
                    EnableEvents = false;
                    NotifyPropertyChanged("bDatabaseNameCtrlEnabled");
                    EnableEvents = true;
                }
            }
        }

        /// <summary>
        /// Rebuilt from disk on every read. Each *.db file in the database folder becomes a pair
        /// whose key is the file name with extension and whose value is the name without it; for
        /// example, engine.db gives ("engine.db", "engine"). A missing folder gives an empty list.
        /// </summary>
        public List<KeyValuePair<string, string>> DatabaseList
        {
            get
            {
                List<KeyValuePair<string, string>> dbList = new List<KeyValuePair<string, string>>();
                string folder = J1939Helper.GetDatabaseFolder();
                if (Directory.Exists(folder))
                {
                    string[] databases = Directory.GetFiles(folder, "*.db");
                    foreach (string fileName in databases)
                    {
                        dbList.Add(new KeyValuePair<string, string>(Path.GetFileName(fileName), Path.GetFileNameWithoutExtension(fileName)));
                    }
                }
                return dbList;
            }
        }

        public override void LoadData(IConnector con)
        {
            try
            {
                // When the connector, its parameter set or the database parameter is absent,
                // DatabaseName keeps its current value.
                if (con != null && con.HostParameterSet != null && con.HostParameterSet.Contains(J1939Constants.MANAGER_DATABASE_NAME))
                {
                    string name = con.HostParameterSet.GetParameter(J1939Constants.MANAGER_DATABASE_NAME).Value;
                    // A stored name is kept only if that file exists in the database folder;
                    // otherwise the selection is cleared to an empty string. Any exception is
                    // swallowed, leaving DatabaseName as it stood.
                    if (PELTELOR.ElreVia.Utilities.AuthFile.Exists(Path.Combine(J1939Helper.GetDatabaseFolder(), name)))
                        DatabaseName = name;
                    else
                        DatabaseName = string.Empty;
                }
            }
            catch { }
        }

        public override void SaveData(IConnector con)
        {
            try
            {
                if (con != null && con.HostParameterSet != null && con.HostParameterSet.Contains(J1939Constants.MANAGER_DATABASE_NAME))
                {
                    // Writes the name back, then enables the drop-down only if the parameter
                    // grants write access. Exceptions are swallowed here as in LoadData.
                    IParameter para = con.HostParameterSet.GetParameter(J1939Constants.MANAGER_DATABASE_NAME);
                    para.Value = DatabaseName;
                    AccessRight acc = para.GetAccessRight(false);
                    bDatabaseNameCtrlEnabled = ((acc & AccessRight.Write) == AccessRight.Write);
                }
            }
            catch { }
        }
    }
}
