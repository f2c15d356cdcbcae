/*
 * Runs a command-line repository tool. It echoes its arguments and requires a --profile option. It
 * loads plug-ins and the engine under that profile and accepts exactly one action switch, plus an
 * optional prompt switch. It then checks the positional arguments for that action and returns the
 * exit code of one static helper. The helpers manage library repositories through a lazily cached
 * library manager, visual element and style repository sources, and device sources, and write
 * reports such as reduced library or device lists, library attribute checks and a text-list CSV
 * file. Exit codes follow one pattern: 0 for success, 1 for usage or not-found errors, small
 * numbers for specific failures and 255 for exceptions; the plug-in cache, profile activation,
 * system instances and engine start must happen in that order before any helper runs, and a
 * finally block shuts the engine down again.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Reflection;
using System.Diagnostics;
using System.Xml.Schema;
using System.Windows.Forms;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Licensing;
using PELTELOR.ElreVia.Core.Components;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualElemRepository.Localization;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.RepTool
{
    /// <summary>
    /// Static-only class. RunRepTool is the entry point called from outside. Each private static
    /// helper carries out one action and returns its exit code. The nested ListOfDevicesEntry and
    /// VisualElementTextListExportImportUtilities types serve the device-list and text-list
    /// actions.
    /// </summary>
    class RepTool
    {
        #region static fields (elrevia guids)
        /// <summary>
        /// Component type identifier handed to ComponentManager.Singleton.CreateInstance by the
        /// ManagedLibraryMgr getter; the instance it yields is cached in s_managedLibraryMgr.
        /// </summary>
        private static readonly Guid GUID_MANAGEDLIBRARYMANAGER = new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");
        private static readonly Guid GUID_PROJECTINFOOBJECTTYPE = new Guid("{085AFE48-C5D8-4ea5-AB0D-B35701FA6009}");
        /// <summary>
        /// Key of the profile version constraint that RunRepTool clears while --compileLibsRecurs
        /// runs and puts back in its finally block.
        /// </summary>
        private static readonly Guid GUID_SOURCECONTROL = new Guid("{51F0CA45-BDB5-40bf-B598-E54EE8410AAB}");
        /// <summary>
        /// Used twice in DoCalculateReducedListOfLibraries: to create the library manager object,
        /// and as the type passed to ObjectMgr.AddObject when that object joins the temporary
        /// project.
        /// </summary>
        private static readonly Guid GUID_LIBMANOBJECT = new Guid("{ADB5CB65-8E1D-4a00-B70A-375EA27582F3}");
        /// <summary>
        /// Identifies the ITextlistExporter component created in ExportLocalizationFromVisuProfile.
        /// </summary>
        private static readonly Guid GUID_TEXTLISTEXPORTER = new Guid("{60D653EB-4AA4-42C6-9BCC-36D9CB315F0C}");
        /// <summary>
        /// Identifies the ILocalizationImporter component created in
        /// ImportLocalizationIntoVisuProfile.
        /// </summary>
        private static readonly Guid GUID_LOCALIZATIONIMPORTER = new Guid("{5DEB3601-0B1C-4873-8AAA-18F78B6AE3D8}");

        /// <summary>
        /// Filled on the first read of ManagedLibraryMgr and kept for the rest of the process, so
        /// every library helper works on the same manager instance.
        /// </summary>
        private static IManagedLibraryManager s_managedLibraryMgr;
        /// <summary>
        /// Used as a set: only the keys matter and every value is null. The keys are the exact
        /// switch spellings that need licensed plug-ins, and UsesLicencedPlugin compares against
        /// them case-sensitively.
        /// </summary>
        private static Dictionary<string, object> s_LicencedPluginRequieringCommands = new Dictionary<string, object>();

        #endregion

        #region static constructor
        /// <summary>
        /// Runs before any static member is first used, so the switch set is complete when
        /// RunRepTool calls UsesLicencedPlugin.
        /// </summary>
        static RepTool()
        {
            s_LicencedPluginRequieringCommands.Add("installVisuElements", null);
            s_LicencedPluginRequieringCommands.Add("uninstallVisuElements", null);
            s_LicencedPluginRequieringCommands.Add("installVisuElementsToExtension", null);
            s_LicencedPluginRequieringCommands.Add("uninstallVisuElementsFromExtension", null);
            s_LicencedPluginRequieringCommands.Add("createVisualElementInterface", null);
            s_LicencedPluginRequieringCommands.Add("checkVisualElementInterface", null);

        }
        #endregion

        #region static methods

        /// <summary>
        /// Answers whether the command line holds any switch from
        /// s_LicencedPluginRequieringCommands. The first hit returns true, and an empty switch
        /// array gives false. RunRepTool asks this before the action switch is parsed, so switches
        /// that later turn out to be invalid are also counted.
        /// </summary>
        static bool UsesLicencedPlugin(string[] stSwitches)
        {
            foreach (string st in stSwitches)
            {
                if (s_LicencedPluginRequieringCommands.ContainsKey(st))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs one invocation and returns the process exit code. The order is fixed: banner and
        /// argument echo, command-line parse, profile check, plug-in cache, optional profile edit,
        /// profile activation and system instances, engine start, switch parsing, then dispatch.
        /// Failures before the try block return 1 without touching the engine. Everything after
        /// that point is covered by the finally block, which restores the profile and shuts the
        /// engine down.
        /// </summary>
        static internal int RunRepTool()
        {
            // Set by the prompt switch and checked in the innermost finally, so the key wait
            // happens on every exit path inside the try, including errors and exceptions.
            bool bWaitForKeypressOnExit = false;
            // These three carry the source-control constraint from the profile edit before
            // activation to its restore in the finally block. They stay false and null for every
            // action except compileLibsRecurs.
            bool bRestoreSvnRequirement = false;
            VersionConstraint svnRequirement = null;
            Profile profile = null;
            
            Console.WriteLine("Repository Tool");
            Console.WriteLine("Copyright © 1994-2017 by Example Automation Ltd. All rights reserved.");
            Console.WriteLine();

            // Echoed verbatim so the log shows exactly what was parsed, even when parsing fails
            // below.
            string parms = CommandLine.CommandLineWithoutExeName;
            Console.WriteLine("Arguments: " + parms);
            Console.WriteLine();
            // The parsed command line supplies Switches (the names of --flags), Subjects
            // (positional arguments) and option values through GetOptionValue.
            CommandLine cmdLine = new CommandLine();
            Action action = Action.None;

            // Returned before the try block: no engine has been started and the prompt switch has
            // not been read, so no key wait follows.
            if (cmdLine.HasError)
            {
                Error(cmdLine.Error);
                return 1;
            }

            // Parse the profile
            string profileName = cmdLine.GetOptionValue("profile");
            // A missing --profile also returns before the try block, so neither the profile
            // restore nor the engine shutdown runs.
            if (profileName == null)
            {
                Error("No profile name specified.");
                return 1;
            }

            try
            {
                // The plug-in cache, the profile list and the system instances are set up on this
                // manager; the helpers later reach components through ComponentManager.Singleton.
                ComponentManager mgr = new ComponentManager4();
                bool bGetLicencedPluginsIncludingFloating = false;
                // The licensing reporter is told up front whether any requested switch needs
                // licensed plug-ins, because the cache is built before the action is known. The
                // flag passed by reference starts false.
                mgr.InitializePlugInCache(null, new ConsoleLicensingInitializationReporter(UsesLicencedPlugin(cmdLine.Switches)), ref bGetLicencedPluginsIncludingFloating);

                // Scanned before the profile is activated, because the constraint change must be
                // saved into the profile before ActiveProfileName and CreateSystemInstances use
                // it.
                foreach (string st in cmdLine.Switches)
                {
                    if (st == "compileLibsRecurs")
                        bRestoreSvnRequirement = true;
                }

                if (bRestoreSvnRequirement)
                {
                    // Reads the named profile, remembers its source-control constraint and saves
                    // the profile with that constraint cleared. The remembered value is left for
                    // the finally block to restore.
                    profile = mgr.ProfileList.GetProfile(profileName);
                    svnRequirement = profile.GetVersionConstraint(GUID_SOURCECONTROL);
                    profile.SetVersionConstraint(GUID_SOURCECONTROL, null);
                    mgr.ProfileList.SaveProfile(profileName, profile);
                }

                // The profile must be active before system instances are created, so
                // compileLibsRecurs runs with the constraint already removed.
                mgr.ActiveProfileName = profileName;
                mgr.CreateSystemInstances(null);

                // Engine, used unqualified throughout, is started only after
                // CreateSystemInstances; every project operation in the helpers relies on this
                // having happened.
                Engine.Initialize();

                // Both casts are optional capability checks: an engine lacking IEngine2 or
                // IEngine7 simply skips the message-service setup or the console-ready report.
                if (Engine is IEngine2)
                    ((IEngine2)Engine).SetMessageService(new MessageService());

                if (Engine is IEngine7)
                    ((IEngine7)Engine).ReportConsoleReady();


                // Parse the switches
                foreach (string st in cmdLine.Switches)
                {
                    // Every switch other than prompt counts as an action, and only one is allowed.
                    // Example: '--prompt --installLib' selects InstallLib, while '--installLib
                    // --compileLib' fails with exit code 1. Because this runs inside the try, such
                    // failures still pass through the finally block, which shuts the engine down.
                    switch (st)
                    {
                        case "prompt":
                            bWaitForKeypressOnExit = true;
                            break;
                        default:
                            // Checked before the name is looked up, so a second switch is reported
                            // as 'more than one action' even if it is not a known action.
                            if (action != Action.None)
                            {
                                Error("More than one action specified.");
                                return 1;
                            }
                            switch (st)
                            {
                                case "createLibRepos": action = Action.CreateLibRepos; break;
                                case "removeLibRepos": action = Action.RemoveLibRepos; break;
                                case "destroyLibRepos": action = Action.DestroyLibRepos; break;
                                case "moveLibRepos": action = Action.MoveLibRepos; break;
                                case "checkLibRepos": action = Action.CheckLibRepos; break;
                                case "dumpLibsAsCSV": action = Action.DumpLibsAsCSV; break;
                                case "installLib": action = Action.InstallLib; break;
                                case "installLibsRecurs": action = Action.InstallLibsRecurs; break;
                                case "compileLib": action = Action.CompileLib; break;
                                case "compileLibsRecurs": action = Action.CompileLibsRecurs; break;
                                case "calculateReducedListOfLibraries": action = Action.CalculateReducedListOfLibraries; break;
                                case "calculateReducedListOfDevices": action = Action.CalculateReducedListOfDevices; break;
                                case "checkLibraryAndDeviceRepository": action = Action.CheckLibraryAndDeviceRepository; break;
                                case "adaptLibsRecurs": action = Action.AdaptLibsRecurs; break;
                                case "uninstallLib": action = Action.UninstallLib; break;

                                case "createVisuElemRepos": action = Action.CreateVisuElemRepos; break;
                                case "clearVisuElemRepos": action = Action.ClearVisuElemRepos; break;
                                case "removeVisuElemRepos": action = Action.RemoveVisuElemRepos; break;
                                case "installVisuElements": action = Action.InstallVisuElements; break;
                                case "uninstallVisuElements": action = Action.UninstallVisuElements; break;
                                case "destroyVisuElemRepos": action = Action.DestroyVisuElemRepos; break;
                                case "moveVisuElemRepos": action = Action.MoveVisuElemRepos; break;
                                case "checkVisualElementInterface": action = Action.CheckVisualElementInterface; break;
                                case "createVisualElementInterface": action = Action.CreateVisualElementInterface; break;
                                case "checkVisualElementProfile": action = Action.CheckVisualElementProfile; break;
                                
                                case "installDevice": action = Action.InstallDevice; break;
                                case "importDevice": action = Action.ImportDevice; break;
                                case "uninstallDevice": action = Action.UninstallDevice; break;

                                case "installDevicesRecurs": action = Action.InstallDevicesRecurs; break;
                                

                                case "checkLibAttributesSvn": action = Action.CheckLibAttributesSvn; break;
                                case "createVisuStylesRepos": action = Action.CreateVisuStylesRepos; break;
                                case "removeVisuStylesRepos": action = Action.RemoveVisuStylesRepos; break;
                                case "destroyVisuStylesRepos": action = Action.DestroyVisuStylesRepos; break;
                                case "moveVisuStylesRepos": action = Action.MoveVisuStylesRepos; break;

                                case "installVisuStyle": action = Action.InstallVisuStyle; break;
                                case "uninstallVisuStyle": action = Action.UninstallVisuStyle; break;

                                case "exportImportElementTextLists": action = Action.ExportImportElementTextLists; break;



                                case "installVisuElementsToExtension": action = Action.InstallVisuElementsToExtension; break;
                                case "uninstallVisuElementsFromExtension": action = Action.UninstallVisuElementsFromExtension; break;

                                case "exportVisuProfileLocalization": action = Action.ExportVisuProfileLocalization; break;
                                case "exportVisuExtensionLocalization": action = Action.ExportVisuExtensionLocalization; break;
                                case "importVisuProfileLocalization": action = Action.ImportVisuProfileLocalization; break;
                                case "importVisuExtensionLocalization": action = Action.ImportVisuExtensionLocalization; break;
                                // Switch names are matched case-sensitively, so '--InstallLib'
                                // ends here.
                                default:
                                    Error(string.Format("Unknown action '{0}' specified.", st));
                                    return 1;
                            }
                            break;
                    }
                }

                // Each case checks the number of positional arguments, converts any typed ones,
                // and returns the helper's exit code directly.
                switch (action)
                {
                    case Action.CreateLibRepos:
                        {
                            // The root path comes first and the name second, the order
                            // CreateLibRepos expects.
                            if (cmdLine.Subjects.Length != 2)
                            {
                                Error("--createLibRepos requires two parameters.");
                                return 1;
                            }
                            return CreateLibRepos(cmdLine.Subjects[0], cmdLine.Subjects[1]);
                        }
                    case Action.RemoveLibRepos:
                        {
                            if (cmdLine.Subjects.Length != 1)
                            {
                                Error("--removeLibRepos requires one parameter.");
                                return 1;
                            }
                            // The single argument may be a repository name or a root folder; false
                            // keeps the repository contents.
                            return RemoveLibRepos(cmdLine.Subjects[0], false);
                        }
                    case Action.DestroyLibRepos:
                        {
                            if (cmdLine.Subjects.Length != 1)
                            {
                                Error("--destroyLibRepos requires one parameter.");
                                return 1;
                            }
                            // Same lookup as removeLibRepos, but true asks RemoveRepository to
                            // destroy the contents too.
                            return RemoveLibRepos(cmdLine.Subjects[0], true);
                        }
                    case Action.MoveLibRepos:
                        {
                            if (cmdLine.Subjects.Length != 2)
                            {
                                Error("--moveLibRepos requires two parameters.");
                                return 1;
                            }
                            // Any text int.Parse rejects, such as 'abc' or a number beyond Int32,
                            // ends with exit code 1 before MoveLibRepos is called.
                            int iIndex = -1;
                            try
                            {
                                iIndex = int.Parse(cmdLine.Subjects[1]);
                            }
                            catch
                            {
                                Error("--moveLibRepos requires a positive integer as <index> parameter");
                                return 1;
                            }
                            return MoveLibRepos(cmdLine.Subjects[0], iIndex);
                        }
                    case Action.CheckLibRepos:
                        {
                            if (cmdLine.Subjects.Length != 1)
                            {
                                Error("--checkLibRepos requires one parameter.");
                                return 1;
                            }
                            return CheckLibRepos(cmdLine.Subjects[0]);
                        }
                    case Action.DumpLibsAsCSV:
                        {
                            // Installed before the argument check, this handler cancels every
                            // object modification except on project information objects for the
                            // rest of the run. The other library-changing cases below install it
                            // too.
                            ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;

                            if (cmdLine.Subjects.Length != 2)
                            {
                                Error("--dumpLibsAsCSV requires two parameters.");
                                return 1;
                            }
                            // The repository name or root folder comes first and the CSV path
                            // second.
                            return DumpLibsAsCSV(cmdLine.Subjects[0], cmdLine.Subjects[1]);
                        }
                    case Action.InstallLib:
                        {
                            ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;

                            if (cmdLine.Subjects.Length != 1)
                            {
                                Error("--installLib requires one parameter.");
                                return 1;
                            }
                            // Without --repos the option value is null, and FindLibraryRepos then
                            // picks the first non-editable repository, the one the usage text
                            // calls the system repository.
                            return InstallLib(cmdLine.GetOptionValue("repos"), cmdLine.Subjects[0]);
                        }
                    case Action.InstallLibsRecurs:
                        {
                            ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;

                            if (cmdLine.Subjects.Length != 1)
                            {
                                Error("--installLibsRecurs requires one parameter.");
                                return 1;
                            }
                            // --kind selects which file types the recursive install handles.
                            // Examples: --kind=compiled installs only *.compiled-library files,
                            // --kind=uncompiled only *.library files, and --kind=all or no option
                            // installs both. Any other value is a usage error.
                            bool installCompiledLibs, installNonCompiledLibs ;
                            if (cmdLine.GetOptionValue("kind") != null)
                            {
                                installCompiledLibs = false;
                                installNonCompiledLibs = false;
                                switch (cmdLine.GetOptionValue("kind"))
                                {
                                    case "compiled":
                                        installCompiledLibs = true;
                                        break;
                                    case "uncompiled":
                                        installNonCompiledLibs = true;
                                        break;
                                    case "all":
                                        installCompiledLibs = true;
                                        installNonCompiledLibs = true;
                                        break;
                                    default:
                                        Error("--kind accepts one of 'compiled', 'uncompiled', or 'all'");
                                        return 1;
                                }
                                    
                            }
                            else
                            {
                                installCompiledLibs = true;
                                installNonCompiledLibs = true;
                            }
                            
                            // Uncompiled libraries are installed first. If that pass fails (1 for
                            // an unknown repository, 255 for an exception), the compiled pass is
                            // skipped and that code is returned.
                            int nRet = 0;
                            if (installNonCompiledLibs)
                                nRet =  InstallLibsRecurs(cmdLine.GetOptionValue("repos"), cmdLine.Subjects[0], false);
                            if (nRet != 0)
                                return nRet;
                            if (installCompiledLibs)
                                nRet = InstallLibsRecurs(cmdLine.GetOptionValue("repos"), cmdLine.Subjects[0], true);
                            return nRet;
                        }
                    case Action.CompileLib:
                        {
                            ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;

                            if (cmdLine.Subjects.Length != 1)
                            {
                                Error("--compileLib requires one parameter.");
                                return 1;
                            }
                            // CompileLib reports its own exceptions and returns 255 rather than
                            // throwing.
                            return CompileLib(cmdLine.Subjects[0]);
                        }
                    case Action.CompileLibsRecurs:
                        {
                            ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;

                            if (cmdLine.Subjects.Length != 1)
                            {
                                Error("--compileLibsRecurs requires one parameter.");
                                return 1;
                            }
                            return CompileLibsRecurs(cmdLine.Subjects[0]);
                        }
                    case Action.CalculateReducedListOfLibraries:
                        {
                            // The accepted counts fill the ten parameters from the left, with
                            // empty strings for the rest. The exception is four arguments, which
                            // leave the resolver file empty and take the fourth argument as the
                            // output file. Example with four: list, library folder, placeholder
                            // file, output file. DoCalculateReducedListOfLibraries treats an empty
                            // string as 'skip this input'.
                            if (cmdLine.Subjects.Length != 4 && cmdLine.Subjects.Length != 5 && cmdLine.Subjects.Length != 7 && cmdLine.Subjects.Length != 9 && cmdLine.Subjects.Length != 10)
                            {
                                Error("--calculateReducedListOfLibraries requires four, five, seven, nine or ten parameters. The following parameters are possible: \r\n- Original list of libraries file (Input)\r\n- Folder with all available libraries (Input)\r\n- Placeholder xml file (Input)\r\n- Configuration file of repository element resolver (Input)\r\n- File of reduced libraries (Outout)\r\n- Folder of device repository (Input)\r\n- File for logging dependencies (Output)\r\n- File of libraries profile (Input)\r\n- Folder of visualization profiles repository (Input)\r\n- File of libraries to be ignored (Input)");
                                return 1;
                            }
                            if (cmdLine.Subjects.Length == 4)
                            {
                                // With four arguments the fourth subject is the reduced-list
                                // output file and the resolver list is skipped.
                                return CalculateReducedListOfLibraries(cmdLine.Subjects[0], cmdLine.Subjects[1], cmdLine.Subjects[2], "", cmdLine.Subjects[3], "", "", "", "", "");
                            }
                            if (cmdLine.Subjects.Length == 5)
                            {
                                return CalculateReducedListOfLibraries(cmdLine.Subjects[0], cmdLine.Subjects[1], cmdLine.Subjects[2], cmdLine.Subjects[3], cmdLine.Subjects[4], "", "", "", "", "");
                            }
                            if (cmdLine.Subjects.Length == 7)
                            {
                                // Seven arguments add the device repository folder and the
                                // dependency log file.
                                return CalculateReducedListOfLibraries(cmdLine.Subjects[0], cmdLine.Subjects[1], cmdLine.Subjects[2], cmdLine.Subjects[3], cmdLine.Subjects[4], cmdLine.Subjects[5], cmdLine.Subjects[6], "", "", "");
                            }
                            if (cmdLine.Subjects.Length == 9)
                            {
                                // Nine arguments add the library profile file and the
                                // visualization repository folder; ten add the ignore list.
                                return CalculateReducedListOfLibraries(cmdLine.Subjects[0], cmdLine.Subjects[1], cmdLine.Subjects[2], cmdLine.Subjects[3], cmdLine.Subjects[4], cmdLine.Subjects[5], cmdLine.Subjects[6], cmdLine.Subjects[7], cmdLine.Subjects[8], "");
                            }
                            return CalculateReducedListOfLibraries(cmdLine.Subjects[0], cmdLine.Subjects[1], cmdLine.Subjects[2], cmdLine.Subjects[3], cmdLine.Subjects[4], cmdLine.Subjects[5], cmdLine.Subjects[6], cmdLine.Subjects[7], cmdLine.Subjects[8], cmdLine.Subjects[9]);
                        }
                    case Action.CalculateReducedListOfDevices:
                        {
                            if (cmdLine.Subjects.Length != 2)
                            {
                                Error("--calculateReducedListOfDevices requires two parameters.");
                                return 1;
                            }
                            // The original device list comes first and the reduced output file
                            // second.
                            return CalculateReducedListOfDevices(cmdLine.Subjects[0], cmdLine.Subjects[1]);
                        }
                    case Action.CheckLibraryAndDeviceRepository: 
                        {
                            if (cmdLine.Subjects.Length != 1)
                            {
                                Error("--checkLibraryAndDeviceRepository requires one parameter.");
                                return 1;
                            }
                            // The only argument is the file that receives the list of missing
                            // dependencies.
                            return CheckLibraryAndDeviceRepository(cmdLine.Subjects[0]);
                        }
                    case Action.AdaptLibsRecurs:
                        {
                            ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;

                            if (cmdLine.Subjects.Length != 1)
                            {
                                Error("--adaptLibsRecurs requires one parameter.");
                                return 1;
                            }
                            return AdaptLibsRecurs(cmdLine.Subjects[0]);
                        }
                    case Action.UninstallLib:
                        {
                            ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;

                            if (cmdLine.Subjects.Length != 1)
                            {
                                Error("--uninstallLib requires one parameter.");
                                return 1;
                            }
                            return UninstallLib(cmdLine.GetOptionValue("repos"), cmdLine.Subjects[0]);
                        }
                    // Reached when only prompt, or no switch at all, was given.
                    case Action.None:
                        {
                            Error("No action specified.");
                            return 1;
                        }
                    case Action.CreateVisuElemRepos:
                        {
                            //--createVisuElemRepos <reposname> <rootfolder>
                            if (cmdLine.Subjects.Length != 2)
                            {
                                Error("--createVisuElemRepos requires two parameters.");
                                return 1;
                            }
                            // --internal is optional. bool.Parse accepts 'true' or 'false' in any
                            // letter case; a value such as 'yes' throws and gives exit code 1.
                            bool bInternal = false;
                            try
                            {
                                string st = cmdLine.GetOptionValue("internal");
                                if(st != null && st.Length > 0)
                                    bInternal = bool.Parse(st);
                            }
                            catch
                            {
                                Error("--the parameter <internal> must be a boolean value (true/false)");
                                return 1;
                            }
                            
                            return CreateVisuElemRepos(cmdLine.Subjects[0], cmdLine.Subjects[1], bInternal);
                        }
                    case Action.ClearVisuElemRepos:
                        {
                            //--clearVisuElemRepos <reposname> <visuprofilename>
                            if (cmdLine.Subjects.Length != 2)
                            {
                                Error("--clearVisuElemRepos requires two parameters.");
                                return 1;
                            }
                            return ClearVisuElemRepos(cmdLine.Subjects[0], cmdLine.Subjects[1]);
                        }
                    case Action.RemoveVisuElemRepos:
                        {
                            //--removeVisuElemRepos <reposname>
                            if (cmdLine.Subjects.Length != 1)
                            {
                                Error("--removeVisuElemRepos requires one parameter.");
                                return 1;
                            }
                            return RemoveVisuElemRepos(cmdLine.Subjects[0], false);
                        }
                    case Action.DestroyVisuElemRepos:
                        {
                            //--destroyVisuElemRepos <reposname>
                            if (cmdLine.Subjects.Length != 1)
                            {
                                Error("--destroyVisuElemRepos requires one parameter.");
                                return 1;
                            }
                            return RemoveVisuElemRepos(cmdLine.Subjects[0], true);
                        }
                    case Action.MoveVisuElemRepos:
                        {
                            //--moveVisuElemRepos <reposname> <index>
                            if (cmdLine.Subjects.Length != 2)
                            {
                                Error("--moveVisuElemRepos requires two parameters.");
                                return 1;
                            }
                            int iIndex = -1;
                            try
                            {
                                iIndex = int.Parse(cmdLine.Subjects[1]);
                            }
                            catch
                            {
                                Error("--moveVisuElemRepos requires a positive integer as <index> parameter");
                                return 1;
                            }
                            return MoveVisuElemRepos(cmdLine.Subjects[0], iIndex);
                        }
                    case Action.InstallVisuElements:
                        {
                            if (cmdLine.Subjects.Length != 5)
                            {
                                Error("--installVisuElements requires five parameters.");
                                return 1;
                            }
                            // The fifth argument is a comma list such as 'Button, Lamp'; the split
                            // trims each name.
                            String[] elements;
                            SplitVisuElements(cmdLine.Subjects[4], out elements);

                            string st = cmdLine.Subjects[2];
                            // The word 'none', in any letter case, means the elements need no main
                            // library for placeholder resolution, and null is passed on.
                            if (st.Equals("none", StringComparison.OrdinalIgnoreCase)) st = null;

                            // Argument order: repository, library display name, main library or
                            // null, profile, elements.
                            return InstallVisuElements(cmdLine.Subjects[0], cmdLine.Subjects[1], st, cmdLine.Subjects[3], elements);
                        }
                    case Action.UninstallVisuElements:
                        {
                            if (cmdLine.Subjects.Length != 4)
                            {
                                Error("--uninstallVisuElements requires four parameters.");
                                return 1;
                            }
                            String[] elements;
                            // The fourth argument is the comma list of element names to remove.
                            SplitVisuElements(cmdLine.Subjects[3], out elements);
                            return UninstallVisuElements(cmdLine.Subjects[0], cmdLine.Subjects[1], cmdLine.Subjects[2], elements);
                        }
                    case Action.CheckVisualElementInterface:
                        {
                            //--checkVisualElementInterface <reposname> <visuprofilename> <visuPrevprofilename>
                            if (cmdLine.Subjects.Length != 3)
                            {
                                Error("--checkVisualElementInterface requires three parameters.");
                                return 1;
                            }
                            return CheckVisualElementInterface(cmdLine.Subjects[0], cmdLine.Subjects[1], cmdLine.Subjects[2]);
                        }
                    case Action.CreateVisualElementInterface:
                        {
                            //--createVisualElementInterface <reposname> <visuprofilename> <visuPrevprofilename>
                            if (cmdLine.Subjects.Length != 3)
                            {
                                Error("--createVisualElementInterface requires three parameters.");
                                return 1;
                            }
                            return CreateVisualElementInterface(cmdLine.Subjects[0], cmdLine.Subjects[1], cmdLine.Subjects[2]);
                        }
                    case Action.CheckVisualElementProfile:
                        {
                            if (cmdLine.Subjects.Length != 3)
                            {
                                Error("--checkVisualElementProfile requires three parameters");
                                return 1;
                            }
                            // TryParse avoids an exception: the third argument must read 'true' or
                            // 'false' in any letter case, otherwise the exit code is 1.
                            bool bTreatWarningsAsError;
                            if(!bool.TryParse(cmdLine.Subjects[2],out bTreatWarningsAsError))
                            {
                                Error("--checkVisualElementProfile: The third argument must be a boolean value");
                                return 1;
                            }
                            return CheckVisualElementProfile(cmdLine.Subjects[0], cmdLine.Subjects[1], bTreatWarningsAsError);
                        }
                    case Action.InstallDevice:
                        {
                            // Every positional argument is a device description file, and one or
                            // more are accepted.
                            if (cmdLine.Subjects.Length < 1)
                            {
                                Error("--installDevice requires at least one file to install");
                                return 1;
                            }

                            // All positional arguments are passed on as the file list.
                            return InstallDevices(cmdLine.Subjects);
                        }
                    case Action.ImportDevice:
                        {
                            if (cmdLine.Subjects.Length < 1)
                            {
                                Error("--importDevice requires at least one file to install");
                                return 1;
                            }

                            // The converter option is the component GUID of a converter factory.
                            // If it is absent, or its text is rejected by the Guid constructor,
                            // the action fails with 1.
                            string stGuid = cmdLine.GetOptionValue("converter");
                            if (stGuid == null)
                            {
                                Error("--importDevice requires option --converter");
                                return 1;
                            }

                            Guid deviceDescriptionConverterFactoryGuid;

                            try
                            {
                                deviceDescriptionConverterFactoryGuid = new Guid(stGuid);
                            }
                            catch (Exception)
                            {
                                Error("Illegal --converter specification");
                                return 1;
                            }

                            // The whole command line is passed on because ImportDevices also reads
                            // the optional parameters option.
                            return ImportDevices(cmdLine, deviceDescriptionConverterFactoryGuid);
                        }
                    case Action.UninstallDevice:
                        {
                            if (cmdLine.Subjects.Length != 3)
                            {
                                Error("--uninstallDevice requires arguments <type> <id> <version>");
                                return 1;
                            }
                            // Type, id and version identify the device to remove; UninstallDevice
                            // parses the type as an integer.
                            return UninstallDevice(cmdLine.Subjects[0], cmdLine.Subjects[1], cmdLine.Subjects[2]);
                        }
                    case Action.InstallDevicesRecurs:
                        {
                            if (cmdLine.Subjects.Length != 1)
                            {
                                Error("--installDevicesRecurs requires one argument <folder>");
                                return 1;
                            }

                            return InstallDevicesRecurs(cmdLine.Subjects[0]);
                        }
                    case Action.CheckLibAttributesSvn:
                        {
                            // With two arguments no reduced list is given. An empty path is
                            // passed, File.Exists returns false for it, and every library under
                            // the folder is checked.
                            if (cmdLine.Subjects.Length != 2 && cmdLine.Subjects.Length != 3)
                            {
                                Error("--checkLibAttributesSvn requires two <folder>, <outputfile> or three arguments <folder>, <ReducedListOfLibs>, <outputfile>");
                                return 1;
                            }
                            if (cmdLine.Subjects.Length == 2)
                                return CheckLibAttributesSvn(cmdLine.Subjects[0], string.Empty, cmdLine.Subjects[1]);
                            return CheckLibAttributesSvn(cmdLine.Subjects[0], cmdLine.Subjects[1], cmdLine.Subjects[2]);
                        }
                    case Action.CreateVisuStylesRepos:
                        {
                            if (cmdLine.Subjects.Length != 2)
                            {
                                Error("--createVisuStylesRepos requires two parameters.");
                                return 1;
                            }
                            bool bInternal = false;
                            try
                            {
                                string st = cmdLine.GetOptionValue("internal");
                                if (st != null && st.Length > 0)
                                    bInternal = bool.Parse(st);
                            }
                            catch
                            {
                                Error("--the parameter <internal> must be a boolean value (true/false)");
                                return 1;
                            }

                            return CreateVisuStylesRepos(cmdLine.Subjects[0], cmdLine.Subjects[1], bInternal);
                        }
                    case Action.RemoveVisuStylesRepos:
                        {

                            if (cmdLine.Subjects.Length != 1)
                            {
                                Error("--removeVisuStylesRepos requires one parameter.");
                                return 1;
                            }
                            return RemoveVisuStylesRepos(cmdLine.Subjects[0], false);
                        }
                    case Action.DestroyVisuStylesRepos:
                        {
                            if (cmdLine.Subjects.Length != 1)
                            {
                                Error("--destroyVisuStylesRepos requires one parameter.");
                                return 1;
                            }
                            return RemoveVisuStylesRepos(cmdLine.Subjects[0], true);
                        }
                    case Action.MoveVisuStylesRepos:
                        {
                            if (cmdLine.Subjects.Length != 2)
                            {
                                Error("--moveVisuStylesRepos requires two parameters.");
                                return 1;
                            }
                            int iIndex = -1;
                            try
                            {
                                // Parsing as uint rejects negative text such as '-1'. The checked
                                // cast turns values above Int32.MaxValue, such as '3000000000',
                                // into an OverflowException. Both reach the catch and give exit
                                // code 1.
                                iIndex = checked((int)uint.Parse(cmdLine.Subjects[1]));
                            }
                            catch
                            {
                                Error("--moveVisuElemRepos requires a positive integer as <index> parameter");
                                return 1;
                            }
                            return MoveVisuStylesRepos(cmdLine.Subjects[0], iIndex);
                        }
                    case Action.InstallVisuStyle:
                        {
                            if (cmdLine.Subjects.Length != 2)
                            {
                                Error("--installVisuStyle requires two parameters.");
                                return 1;
                            }
                            // The repository name comes first, then the path of the style file.
                            return InstallVisuStyle(cmdLine.Subjects[0], cmdLine.Subjects[1]);
                        }
                    case Action.UninstallVisuStyle:
                        {
                            if (cmdLine.Subjects.Length != 2)
                            {
                                Error("--uninstallVisuStyle requires two parameters.");
                                return 1;
                            }
                            // The repository name comes first, then the style display name.
                            return UninstallVisuStyle(cmdLine.Subjects[0], cmdLine.Subjects[1]);
                        }
                    case Action.ExportImportElementTextLists:
                        {
                            if (cmdLine.Subjects.Length != 2)
                            {
                                Error("--exportImportElementTextLists requires two parameters.");
                                return 1;
                            }
                            // Only the exact lower-case word 'export' exports; any other second
                            // argument runs the import.
                            if(cmdLine.Subjects[1].Equals("export"))
                                return VisualElementTextListExportImportUtilities.ExportElementTextLists(cmdLine.Subjects[0]);
                            else 
                                return VisualElementTextListExportImportUtilities.ImportElementTextLists(cmdLine.Subjects[0]);
                        }
                    case Action.InstallVisuElementsToExtension:
                        {
                            if (cmdLine.Subjects.Length != 7)
                            {
                                Error("--installVisuElementsToExtension requires seven parameters.");
                                return 1;
                            }
                            String[] elements;
                            SplitVisuElements(cmdLine.Subjects[6], out elements);
                            // Argument order: repository, library, profile to link against,
                            // company, version, extension name, then the comma list of elements.
                            return InstallVisuElementsToExtension(cmdLine.Subjects[0], cmdLine.Subjects[1],cmdLine.Subjects[2], cmdLine.Subjects[3], cmdLine.Subjects[4], cmdLine.Subjects[5], elements);
                        }
                    case Action.UninstallVisuElementsFromExtension:
                        {
                            if (cmdLine.Subjects.Length != 7)
                            {
                                Error("--uninstallVisuElementsFromExtension requires seven parameters.");
                                return 1;
                            }
                            string[] elements;
                            SplitVisuElements(cmdLine.Subjects[6], out elements);
                            // Same seven-argument order as the install to an extension.
                            return UninstallVisuElementsFromExtension(cmdLine.Subjects[0], cmdLine.Subjects[1], cmdLine.Subjects[2], cmdLine.Subjects[3], cmdLine.Subjects[4], cmdLine.Subjects[5], elements);
                        }
                    case Action.ExportVisuProfileLocalization:
                        {
                            if (cmdLine.Subjects.Length != 5)
                            {
                                Error("--exportVisuProfileLocalization requires five parameters: <Repository name> <Name of visu profile> <export path> <flag: export localization> <Default language in external translation tool>");
                                return 1;
                            }
                            // The fourth argument stays text here.
                            // ExportLocalizationFromVisuProfile parses it with bool.Parse, so a
                            // non-boolean value ends in its catch with 255. False selects a
                            // profile rather than an extension.
                            return ExportLocalizationFromVisuProfile(cmdLine.Subjects[0], cmdLine.Subjects[1], false, cmdLine.Subjects[2], cmdLine.Subjects[3], cmdLine.Subjects[4]);
                        }
                    case Action.ExportVisuExtensionLocalization:
                        {
                            if (cmdLine.Subjects.Length != 5)
                            {
                                Error("--exportVisuExtensionLocalization requires five parameters: <Repository name> <Name of visu profile extension> <export path> <flag: export localization> <Default language in external translation tool>");
                                return 1;
                            }
                            // True makes DetermineVisuProfile search the repository's extensions
                            // instead of its profiles.
                            return ExportLocalizationFromVisuProfile(cmdLine.Subjects[0], cmdLine.Subjects[1], true, cmdLine.Subjects[2], cmdLine.Subjects[3], cmdLine.Subjects[4]);
                        }
                    case Action.ImportVisuProfileLocalization:
                        {
                            if (cmdLine.Subjects.Length != 3)
                            {
                                Error("--importVisuProfileLocalization requires three parameters: <Repository name> <Name of visu profile> <import path>");
                                return 1;
                            }
                            // False: the second argument names a visualization profile.
                            return ImportLocalizationIntoVisuProfile(cmdLine.Subjects[0], cmdLine.Subjects[1], false, cmdLine.Subjects[2]);
                        }
                    case Action.ImportVisuExtensionLocalization:
                        {
                            if (cmdLine.Subjects.Length != 3)
                            {
                                Error("--importVisuExtensionLocalization requires three parameters: <Repository name> <Name of visu profile> <import path>");
                                return 1;
                            }
                            // True: the second argument names a profile extension.
                            return ImportLocalizationIntoVisuProfile(cmdLine.Subjects[0], cmdLine.Subjects[1], true, cmdLine.Subjects[2]);
                        }
                    default:
                        {
                            // Any Action value that has no case above lands here.
                            Error(string.Format("Unknown action '{0}' specified.", action.ToString()));
                            return 1;
                        }      
                }	

            }
            catch (Exception e)
            {
                // Any exception from initialization, or from a helper that does not catch its own,
                // ends the run with 255; the finally blocks still run afterwards.
                Console.WriteLine(e.Message);
                return 255;
            }
            finally
            {
                try
                {
                    // The constraint is written back only when one was saved, using
                    // ComponentManager.Singleton to reach the profile list. A failure here or in
                    // Shutdown is swallowed, so the return code chosen above stands.
                    if (bRestoreSvnRequirement && profile != null && svnRequirement != null)
                    {
                        profile.SetVersionConstraint(GUID_SOURCECONTROL, svnRequirement);
                        ComponentManager.Singleton.ProfileList.SaveProfile(profileName, profile);
                    }

                    // Engine shutdown runs after the return value has been chosen, on every path
                    // that entered the try block.
                    if (Engine != null)
                        Engine.Shutdown();
                }
                catch
                { }
                finally
                {
                    // Sits in its own finally so the wait still happens if restoring the profile
                    // or shutting down threw.
                    if (bWaitForKeypressOnExit)
                    {
                        Console.WriteLine("Press any key to exit...");
                        Console.ReadKey(true);
                    }
                }
            }

        }

        //###############  RepositorySources Related Functions ###################

        private static int UninstallVisuStyle(string stReposName, string stStyleDisplayName)
        {
            // Returns 2 when no styles source has that exact name. Exceptions from the uninstall
            // are not caught here; RunRepTool turns them into 255.
            VisualStyles.IRepositorySource repoSource = FindVisualStylesRepositorySource(stReposName);
            if (repoSource != null)
            {
                VisualStylesRepository.UninstallVisualizationStyle(repoSource, stStyleDisplayName);
                return 0;
            }
            Console.WriteLine("The specified repository has not been found");
            return 2;
        }

        private static int InstallVisuStyle(string stReposName, string stFilePath)
        {
            // Installs the style file into the named source. Exceptions are not caught here;
            // RunRepTool turns them into 255.
            VisualStyles.IRepositorySource repoSource = FindVisualStylesRepositorySource(stReposName);
            if (repoSource != null)
            {
                VisualStylesRepository.InstallVisualizationStyle(repoSource, stFilePath);
                return 0;
            }
            Console.WriteLine("The specified repository has not been found");
            return 2;
        }

        private static int MoveVisuStylesRepos(string stName, int nIndex)
        {
            // nIndex comes from the checked uint parse, so it is never negative; any upper bound
            // is left to MoveRepositorySource.
            VisualStyles.IRepositorySource repoSource = FindVisualStylesRepositorySource(stName);
            if (repoSource != null)
            {
                VisualStylesRepository.Sources.MoveRepositorySource(repoSource, nIndex);
                return 0;
            }
            Console.WriteLine("The specified repository has not been found");
            return 2;
        }

        private static int RemoveVisuStylesRepos(string stName, bool bDestroy)
        {
            // bDestroy is false for removeVisuStylesRepos and true for destroyVisuStylesRepos, and
            // is passed to RemoveRepositorySource unchanged.
            VisualStyles.IRepositorySource repoSource = FindVisualStylesRepositorySource(stName);
            if (repoSource != null)
            {
                VisualStylesRepository.Sources.RemoveRepositorySource(repoSource, bDestroy);
                return 0;
            }
            Console.WriteLine("The specified repository has not been found");
            return 2;
        }

        private static VisualStyles.IRepositorySource FindVisualStylesRepositorySource(string stName)
        {
            // Linear scan in source order with a case-sensitive name comparison. The first match
            // wins, and null means none matched.
            foreach (VisualStyles.IRepositorySource src in VisualStylesRepository.Sources)
            {
                if (src.Name == stName)
                {
                    return src;
                }
            }
            return null;
        }

        private static int CreateVisuStylesRepos(string stReposName, string stRootFolder, bool bInternal)
        {
            // Always returns 0; a failing AddRepositorySource throws to RunRepTool instead.
            VisualStylesRepository.Sources.AddRepositorySource(stReposName, stRootFolder, bInternal);
            return 0;
        }

        /// <summary>
        /// Writes a report of the libraries marked qualified_only, of the libraries referencing
        /// them, and of skipped entries. It validates the folder, deletes the old output, updates
        /// the working copy and collects *.library files, dropping trunk duplicates. It can filter
        /// by the reduced list, then opens each library to read its project information and
        /// top-level library references before writing the three report sections.
        /// </summary>
        private static int CheckLibAttributesSvn(string stLibraryRootFolder, string stReducedListOfLibraries, string stOutputFile)
        {
            // Stays false when the path is empty or the file does not exist, which makes the
            // reduced-list filter optional.
            bool bReducedListFileProvided = false;
            //check whether the library root folder exists
            if (!Directory.Exists(stLibraryRootFolder))
            {
                Console.WriteLine("Error: Library root folder does not exist.");
                return 1;
            }
            //check whether the file is provided
            if (File.Exists(stReducedListOfLibraries))
                bReducedListFileProvided = true;

            //check whether the output file can be created 
            try
            {
                // Deleting the file up front checks write access early. Only
                // UnauthorizedAccessException becomes exit code 1; other IO errors propagate to
                // RunRepTool.
                if (File.Exists(stOutputFile))
                    File.Delete(stOutputFile);
            }
            catch(UnauthorizedAccessException)
            {
                Console.WriteLine("Error: No write access to file " + stOutputFile);
                return 1;
            }
            //get latest SVN version
            Subversion.Update(stLibraryRootFolder, "");

            // pathList holds full library file paths. ignoredLibs collects reduced-list entries
            // without a match and paths whose display key was already seen.
            List<String> pathList = new List<string>();
            //this dictionary contains the library names using the qualified only attribute as a key and a string array containing the libraries which are referencing this library as values
            Dictionary<String, String[]> dictQuals = new Dictionary<string, string[]>();
            //this dictionary contains the library names as a key and a string array containing the referenced libraries as values
            Dictionary<String, String[]> dictDependencies = new Dictionary<string, string[]>();
            List<String> ignoredLibs = new List<string>();

            // Library files in every subfolder are collected; compiled libraries do not match this
            // pattern.
            pathList.AddRange(Directory.GetFiles(stLibraryRootFolder, "*.library", SearchOption.AllDirectories));
            //remove http duplicate
            for (int i = pathList.Count - 1; i >= 0; i--)
            {
                // Iterating backwards keeps RemoveAt from shifting entries not yet visited. A path
                // under a trunk folder is dropped when another path ends with the part after
                // '\trunk\'. Example: 'R\A\trunk\L\1.0\L.library' gives 'L\1.0\L.library', so if
                // 'R\A\tags\L\1.0\L.library' also exists, the trunk copy is removed.
                string trunk = @"\trunk\";
                if (pathList[i].Contains(trunk))
                {
                    string url = pathList[i];
                    url = url.Substring(url.IndexOf(trunk) + trunk.Length);
                    foreach (string path in pathList)
                    {
                        if (path.EndsWith(url) & (!path.Equals(pathList[i])))
                        {
                            pathList.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

            if (bReducedListFileProvided)
            {
                List<String> reducedList = new List<string>();
                //read the reduced list file
                using (StreamReader sr = File.OpenText(stReducedListOfLibraries))
                {
                    String st = "";
                    while (!sr.EndOfStream)
                    {
                        // Lines are trimmed, and empty lines and lines starting with an apostrophe
                        // are treated as comments. Forward slashes become backslashes so entries
                        // compare with Windows paths.
                        st = sr.ReadLine().Trim();
                        if (!st.StartsWith("'") && !string.IsNullOrEmpty(st))
                        {
                            st = st.Replace("/", "\\");
                            reducedList.Add(st);
                        }
                    }
                }
                //filter off the library pathes which are not contained in the reduced lib list and the ones with no delivery information
                List<String> filteredList = new List<string>();
                // The decrement and the increment cancel out, so i stays 0. Each pass handles the
                // first remaining entry, RemoveAt drops it, and the loop ends when the list is
                // empty.
                for (int i = 0; i < reducedList.Count; i--, i++)
                {
                    bool foundmatch = false;
                    foreach (String path in pathList)
                    {
                        // Matching is by substring, so an entry such as 'L\1.0' keeps every path
                        // that contains it; an entry with no match is recorded as ignored.
                        if (path.Contains(reducedList[i]))
                        {
                            filteredList.Add(path);
                            foundmatch = true;
                        }
                    }
                    if (!foundmatch)
                    {
                        ignoredLibs.Add(reducedList[i]);
                    }
                    //remove line from listofLibs.txt
                    reducedList.RemoveAt(i);
                }
                //now use filteredList as list of libs
                pathList = filteredList;
            }

            // pro is declared outside the loop so the finally block can close whichever project
            // the current iteration opened.
            IProject pro = null;
            foreach (String path in pathList)
            {
                try
                {
                    // The per-library values start at defaults, so a library without project
                    // information still produces an empty title and company.
                    pro = null;
                    IVersion version = null;
                    String title = "";
                    String company = "";
                    String[] dependencies = new string[0];
                    bool hasQuals = false;
                    //open current library
                    pro = Engine.Projects.OpenProject(path);
                    // Debug.Assert checks only in debug builds; in a release build a null here
                    // would surface as an exception caught below.
                    Debug.Assert(pro != null);

                    //search for project info object and library manager object in the pager
                    Guid[] objects = ObjectMgr.GetAllObjects(pro.Handle);
                    Debug.Assert(objects != null);
                    // Each object in the opened library is inspected; only project information
                    // objects and library manager objects contribute data.
                    foreach (Guid objectGuid in objects)
                    {
                        IMetaObjectStub metaObject = ObjectMgr.GetMetaObjectStub(pro.Handle, objectGuid);
                        Debug.Assert(metaObject != null);
                        //Project info object or library
                        if (typeof(IProjectInfoObject).IsAssignableFrom(metaObject.ObjectType))
                        {
                            //get project info object
                            IMetaObject infoObj = ObjectMgr.GetObjectToRead(pro.Handle, objectGuid);
                            Debug.Assert(infoObj != null);
                            // The as-cast yields null for an object that is not a project
                            // information instance, and then nothing is read from it.
                            IProjectInfoObject pio = infoObj.Object as IProjectInfoObject;

                            if (null != pio)
                            {
                                // get version
                                object v = pio.GetValue("Version");
                                if (null != v && v is IVersion)
                                {
                                    version = (IVersion)v;
                                    if (!path.Contains(version.ToString()))
                                    {
                                        String guess = path.Substring(0, path.LastIndexOf("\\"));
                                        guess = guess.Substring(guess.LastIndexOf("\\")+1);
                                        version.FromString(guess);
                                    }
                                }
                                // get title
                                object t = pio.GetValue("Title");
                                if (null != t && t is string)
                                {
                                    title = (string)t;
                                }
                                // get company
                                object c = pio.GetValue("Company");
                                if (null != c && c is string)
                                {
                                    company = (string)c;
                                }

                                foreach (string key in pio.Keys)
                                {
                                    // A library counts as qualified_only when its
                                    // LanguageModelAttribute value prints as exactly that text.
                                    if (key == "LanguageModelAttribute" && pio.GetValue(key).ToString().Equals("qualified_only"))
                                    {
                                        hasQuals = true;
                                    }
                                }
                            }
                        }
                        //library
                        else if (typeof(ILibManObject).IsAssignableFrom(metaObject.ObjectType))
                        {
                            //filter first level library manager
                            if (metaObject.ParentObjectGuid == Guid.Empty)
                            {
                                //get library object
                                IMetaObject libObj = ObjectMgr.GetObjectToRead(pro.Handle, objectGuid);
                                Debug.Assert(libObj != null);
                                // Only the library manager that has no parent object reaches here;
                                // nested managers are skipped.
                                ILibManObject lib = libObj.Object as ILibManObject;

                                if (null != lib)
                                {
                                    // get dependencies
                                    ArrayList deps = new ArrayList();
                                    // false is passed to GetAllLibraries, and each returned item
                                    // becomes one dependency name.
                                    ILibManItem[] libs = lib.GetAllLibraries(false);
                                    Debug.Assert(libs != null);
                                    foreach (ILibManItem libItem in libs)
                                    {
                                        // filter Placeholders
                                        string name = "";
                                        // Names are reduced for comparison with titles. A
                                        // placeholder uses its default resolution up to the first
                                        // comma, and a '*' reference uses its name up to the first
                                        // comma. Example: 'Util, * (Vendor)' becomes 'Util'. Other
                                        // references keep their full trimmed name.
                                        if (typeof(IPlaceholderLibManItem).IsAssignableFrom(libItem.GetType()))
                                        {
                                            IPlaceholderLibManItem ph = (IPlaceholderLibManItem)libItem;
                                            name = ph.DefaultResolution.Substring(0, ph.DefaultResolution.IndexOf(","));
                                        }
                                        else if (libItem.Name.Contains("*"))
                                        {
                                            name = libItem.Name.Substring(0, libItem.Name.IndexOf(","));
                                        }
                                        else
                                        {
                                            name = libItem.Name.Trim();
                                        }
                                        deps.Add(name);

                                    }
                                    // The ArrayList is copied into a string array so it can be
                                    // stored in dictDependencies.
                                    dependencies = new String[deps.Count];
                                    deps.CopyTo(dependencies);
                                }
                            }
                        }
                    }

                    StringBuilder sb = new StringBuilder();
                    sb.Append(title);
                    sb.Append(", ");
                    sb.Append(version.ToString());
                    sb.Append(" (");
                    sb.Append(company);
                    sb.Append(")");

                    // dictQuals maps a title to every distinct display key seen with
                    // qualified_only, so several versions of one library are listed under one
                    // title.
                    if (hasQuals)
                    {
                        if (dictQuals.ContainsKey(title))
                        {
                            ArrayList impLibs = new ArrayList();
                            bool contained = false;
                            impLibs.AddRange(dictQuals[title]);
                            foreach (object o in impLibs)
                            {
                                if (((String)o).Equals(sb.ToString()))
                                {
                                    contained = true; ;
                                    break;
                                }
                            }
                            if (!contained)
                            {
                                impLibs.Add(sb.ToString());
                                string[] ls = new String[impLibs.Count];
                                impLibs.CopyTo(ls);
                                dictQuals[title] = ls;
                            }
                        }
                        else
                        {
                            String[] s = new String[1];
                            s[0] = sb.ToString();
                            dictQuals.Add(title, s);
                        }
                    }

                    // The first library with a given display key wins; a later path with the same
                    // key is listed as ignored.
                    if (dictDependencies.ContainsKey(sb.ToString()))
                    {
                        ignoredLibs.Add(path);
                    }
                    else
                    {
                        dictDependencies.Add(sb.ToString(), dependencies);
                    }
                }
                catch (Exception e)
                {
                    // A failure on one library is printed with its stack trace and the next path
                    // is processed; the finally block still closes the project.
                    System.Console.WriteLine(e.ToString());
                    continue;
                }
                finally
                {
                    if (null != pro)
                        pro.Close();
                }
            }
            //create output file
            using (StreamWriter outputFile = File.CreateText(stOutputFile))
            {
                // Report layout: a header with the current date and time, the qualified_only
                // libraries, the libraries referencing them, then the ignored entries.
                outputFile.Write("Library attribute check ");
                outputFile.Write(DateTime.Now.ToLongDateString());
                outputFile.Write(" ");
                outputFile.Write(DateTime.Now.ToLongTimeString());
                outputFile.WriteLine();
                outputFile.WriteLine("---------------------------------------------------");
                outputFile.WriteLine();
                outputFile.WriteLine("The follow libraries have the attribute qualified_only:");
                foreach (String s in dictQuals.Keys)
                {
                    foreach (String mod in dictQuals[s])
                    {
                        outputFile.WriteLine(mod);
                    }
                }
                outputFile.WriteLine();
                outputFile.WriteLine("---------------------------------------------------");
                outputFile.WriteLine("---------------------------------------------------");
                outputFile.WriteLine();
                outputFile.WriteLine("The following libraries are referencing libraries with the attribute qualified_only:");
                outputFile.WriteLine();
                foreach (String kvp in dictDependencies.Keys)
                {
                    bool referenced = false;
                    foreach (String lib in dictDependencies[kvp])
                    {
                        // A dependency counts as a reference to a qualified_only library when its
                        // reduced name equals a title key in dictQuals. The library's heading is
                        // written once, before its first such dependency.
                        if (dictQuals.ContainsKey(lib))
                        {
                            if (!referenced)
                            {
                                outputFile.Write(kvp);
                                outputFile.Write(" references:");
                                outputFile.WriteLine();
                                referenced = true;
                            }
                            outputFile.Write("      >>> The library \"");
                            outputFile.Write(lib);
                            outputFile.Write("\"");
                            outputFile.WriteLine();
                        }
                    }
                    if (referenced)
                        outputFile.WriteLine();
                }
                outputFile.WriteLine("---------------------------------------------------");
                outputFile.WriteLine("---------------------------------------------------");
                outputFile.WriteLine();
                outputFile.WriteLine("The following libraries are ignored:");
                outputFile.WriteLine();
                foreach(string ignored in ignoredLibs)
                {
                    outputFile.WriteLine(ignored);
                }
                outputFile.WriteLine();
            }
            // Returns 0 once the report is written, even when some libraries failed to open.
            return 0;
        }

        //####################################################################

        #endregion

        #region Private Methods


        static void OnObjectModificationRequested(object sender, ObjectCancelEventArgs e)
        {
            // RunRepTool attaches this handler to ObjectMgr.ObjectModificationRequested for the
            // library actions. Every requested modification of an object other than a project
            // information object is cancelled through e.Cancel with an exception naming the
            // object. Only project information can therefore change, and that is what
            // AdaptLibsRecurs edits.
            IMetaObjectStub metaObject = ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            Debug.Assert(metaObject != null);
            if (!typeof(IProjectInfoObject).IsAssignableFrom(metaObject.ObjectType))
            {
                e.Cancel(new ApplicationException(string.Format("Denied write access to object '{0}'", ObjectMgr.GetFullName(e.ProjectHandle, e.ObjectGuid))));
            }
        }

        static void Usage()
        {
            // Printed by Error after every usage-type message; it only writes text.
            Console.WriteLine("Usage: RepTool --profile=[profile] [action]");
            Console.WriteLine();
            Console.WriteLine("where [action] is one of:");

            Console.WriteLine("   --createLibRepos <rootpath> <name>");
            Console.WriteLine("                    Create a new library repos");

            Console.WriteLine("   --removeLibRepos <rootpath>");  
            Console.WriteLine("                    Remove the specified library repos, but keep its contents");
            Console.WriteLine("   --removeLibRepos <name>");
            Console.WriteLine("                    Remove the specified library repos, but keep its contents");

            Console.WriteLine("   --destroyLibRepos <rootpath>");
            Console.WriteLine("                    Remove the specified library repos and delete its contents");
            Console.WriteLine("   --destroyLibRepos <name>");
            Console.WriteLine("                    Remove the specified library repos and delete its contents");

            Console.WriteLine("   --moveLibRepos --repos=<rootpath> <index>");
            Console.WriteLine("                    Move the specified library repos to another index");
            Console.WriteLine("   --moveLibRepos --repos=<name> <index>");
            Console.WriteLine("                    Move the specified library repos to another index");

            Console.WriteLine("   --installLib <libpath>");
            Console.WriteLine("                    Install library to the system repos");
            Console.WriteLine("   --installLib --repos=<rootpath> <libpath>");
            Console.WriteLine("                    Install library to the specified repos");
            Console.WriteLine("   --installLib --repos=<name> <libpath>");
            Console.WriteLine("                    Install library to the specified repos");

            Console.WriteLine("   --installLibsRecurs <folderpath>");
            Console.WriteLine("                    Install all libraries in a folder to the system repos");
            Console.WriteLine("   --installLibsRecurs --repos=<rootpath> <libpath>");
            Console.WriteLine("                    Install all libraries in a folder to the specified repos");
            Console.WriteLine("   --installLibsRecurs --repos=<name> <libpath>");
            Console.WriteLine("                    Install all libraries in a folder to the specified repos");

            Console.WriteLine("   --compileLib <libpath>");
            Console.WriteLine("                    Compiles the specified library into a .compiled-library");

            Console.WriteLine("   --compileLibsRecurs <folderpath>");
            Console.WriteLine("                    Compiles all libraries in a folder into .compiled-library's");

            Console.WriteLine("   --uninstallLib <libname>");
            Console.WriteLine("                    Uninstall library from the system repos");
            Console.WriteLine("   --uninstallLib --repos=<rootpath> <libname>");
            Console.WriteLine("                    Uninstall library from the specified repos");
            Console.WriteLine("   --uninstallLib --repos=<name> <libname>");
            Console.WriteLine("                    Uninstall library from the specified repos");

            Console.WriteLine("   --createVisuElemRepos <reposname> <rootfolder>");
            Console.WriteLine("                    Create a repository for visuelements at the specified rootfolder.");
            Console.WriteLine("   --createVisuElemRepos --internal=<boolvalue> <reposname> <rootfolder>");
            Console.WriteLine("\t\t\t\t\t   Create a repository for visuelements at the specified rootfolder.");
            Console.WriteLine("   --clearVisuElemRepos <reposname> <visuprofilename>");
            Console.WriteLine("                    Remove all installed elements from the specified profile in the specified repos");
            Console.WriteLine("   --removeVisuElemRepos <reposname>");
            Console.WriteLine("                    Remove a repository for visual elements");
            Console.WriteLine("   --destroyVisuElemRepos <reposname>");
            Console.WriteLine("                    Remove a repository for visual elements");
            Console.WriteLine("   --moveVisuElemRepos <reposname> <index>");
            Console.WriteLine("                    Move the specified visualelement repos to another index");

            Console.WriteLine("   --installVisuElements <reposname> <libname> <mainlibname> <visuprofilename> <element_1,...,element_n>");
            Console.WriteLine("                    Install the specified elements (comma separated list) from the specified library to the specified profile (will be created if not yet existing) in the specified repository.");
            Console.WriteLine("                    The <mainlibname> must be passed to be able to resolve the placeholders within the element libraries correctly. Normally, this is the library VisuElems in its according version.");
            Console.WriteLine("                    If you want to install elements that do not use placeholders, you can pass \"none\" to omit this parameter");
            Console.WriteLine("                    The libraries (<libname> <mainlibname>) must be specified with its displayname consisting of (Title, Vendor, Version).");
            Console.WriteLine("   --uninstallVisuElements <reposname> <libname> <visuprofilename> <element_1,...,element_n>");
            Console.WriteLine("                    Uninstall the specified elements (comma separated list) from the specified library from the specified profile in the specified repository. The library must be specified with its displayname consisting of (Title, Vendor, Version)");

            Console.WriteLine("   --installDevice <deviceName> [<deviceName_2>...<deviceName_n>]");
            Console.WriteLine("                    Install the specified devdesc files");
            Console.WriteLine("   --importDevice --converter=<guid> [--parameters=\"key1=vallue1;...keyn=valluen;\"] <deviceName> [<deviceName_2>...<deviceName_n>]");
            Console.WriteLine("                    Import the specified device description files using the specified converter");
            Console.WriteLine("                    Currently supported:");
            Console.WriteLine("                    EthernetIP  {a9889815-3b0a-4024-9177-73e55bbd6fd7}");
            Console.WriteLine("                    GSD         {bc118cc4-7273-4ba0-ad4c-07eb2b94f315}");
            Console.WriteLine("                    Sercos3     {cdde0374-9efd-401e-93c8-f19443fb60ed}");
            Console.WriteLine("                    Native      {d0f8e825-cb17-4699-ac62-b6878fc5b404}");
            Console.WriteLine("                    EDS         {1ce4a9c1-37d3-496c-9e80-cd99ad3807ee}");
            Console.WriteLine("                    Ethercat    {3992c588-7bdb-4a7c-908d-f444808d8cd2}");
            Console.WriteLine("                    GSDML       {6066aef4-f19a-41ac-a249-721bdae32d40}");
            Console.WriteLine("   --installDevicesRecurs <folderpath>");
            Console.WriteLine("                    Install all devdesc files in a folder to the system repository.");

            Console.WriteLine("   --createVisuStylesRepos <reposname> <rootfolder>");
            Console.WriteLine("                    Create a repository for visualization styles at the specified rootfolder.");
            Console.WriteLine("   --createVisuStylesRepos --internal=<boolvalue> <reposname> <rootfolder>");
            Console.WriteLine("\t\t\t\t\t   Create an optionally internal repository for visualization styles at the specified rootfolder.");
            Console.WriteLine("   --removeVisuStylesRepos <reposname>");
            Console.WriteLine("                    Remove a repository for visualization styles");
            Console.WriteLine("   --destroyVisuStylesRepos <reposname>");
            Console.WriteLine("                    Remove and destroy a repository for visualization styles");
            Console.WriteLine("   --moveVisuStylesRepos <reposname> <index>");
            Console.WriteLine("                    Move the specified repository for visualization styles to another index");

            Console.WriteLine("   --installVisuStyle <reposname> <stylepath>");
            Console.WriteLine("                    Install the style defintion from the specified file path to the specified repostory for visualization styles (will be created if not yet existing).");
            Console.WriteLine("   --uninstallVisuStyle <reposname> <styledisplayname>");
            Console.WriteLine("                    Uninstall the specified visualization style identified by the specified displayname from the specified repository. The style must be specified with its displayname consisting of \"<Name>, <Version> (Vendor)\"");

            Console.WriteLine("   --exportImportElementTextLists <librarypath> <export|imort>");
            Console.WriteLine("                    Export or import all language specific element text of visual element libraries.");

            Console.WriteLine("   --installVisuElementsToExtension <reposname> <libname> <profileToLink> <company> <version> <extensionName> <element_1,...,element_n>");
            Console.WriteLine("                    Install the specified elements (comma separated list) from the specified library <libname> into the specified visualization extension (identified by <company> <version> <extensionName>);");
            Console.WriteLine("                    the extension will be created if it is not yet existing.");
            Console.WriteLine("                    The visualization profile <profileToLink> is used as the base profile the resulting extension is linked against.");
            Console.WriteLine("                    The library <libname> must be specified with its displayname consisting of (Title, Vendor, Version).");
            Console.WriteLine("   --uninstallVisuElementsFromExtension <reposname> <libname> <profileToLink> <company> <version> <extensionName> <element_1,...,element_n>");
            Console.WriteLine("                    Uninstall the specified elements (comma separated list) from the specified library from the specified visualization extenstion (identified by <company> <version> <extensionName>) in the specified repository.");
            Console.WriteLine("                    The visualization profile <profileToLink> is used as the base profile the resulting extension is linked against.");
            Console.WriteLine("                    The library must be specified with its displayname consisting of (Title, Vendor, Version)");
            
            
        }

        static void Error(string stError)
        {
            // Used for command-line errors and device errors: the message, a blank line, then the
            // full usage text.
            Console.WriteLine(stError);
            Console.WriteLine();
            Usage();
        }

        #region Libraries
        static int CreateLibRepos(string stRootPath, string stName)
        {
            try
            {
                // Inserting at index RepositoryCount appends the new repository after all existing
                // ones.
                ManagedLibraryMgr.InsertRepository(ManagedLibraryMgr.RepositoryCount, stRootPath, stName);
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }
        static int RemoveLibRepos(string stRootPathOrName, bool bDestroy)
        {
            try
            {
                // false means a null name would not fall back to the system repository, though the
                // dispatcher always passes a subject here.
                IManagedLibraryRepository repos = FindLibraryRepos(stRootPathOrName, false);
                if (repos == null)
                {
                    Console.WriteLine("The specified library repository does not exist.");
                    return 1;
                }

                // bDestroy decides whether the repository's contents go too: false for
                // removeLibRepos, true for destroyLibRepos.
                ManagedLibraryMgr.RemoveRepository(repos, bDestroy);
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }

        static int MoveLibRepos(string stRootPathOrName, int nIndex)
        {
            try
            {
                IManagedLibraryRepository repos = FindLibraryRepos(stRootPathOrName, false);
                if (repos == null)
                {
                    Console.WriteLine("The specified library repository does not exist.");
                    return 1;
                }
                // The index is passed unchecked; the dispatcher's int.Parse allows any Int32
                // value.
                ManagedLibraryMgr.MoveRepository(repos, nIndex);
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }

        /// <summary>
        /// Prints warnings for the newest version of each library in one repository: references to
        /// a library by '*' version, and references that publish symbols in the container. Returns
        /// 1 for an unknown repository and 255 if reading it fails. Otherwise it returns 0,
        /// whatever warnings were printed.
        /// </summary>
        static int CheckLibRepos(string stRootPathOrName)
        {
            try
            {
                IManagedLibraryRepository repos = FindLibraryRepos(stRootPathOrName, false);
                if (repos == null)
                {
                    Console.WriteLine("The specified library repository does not exist.");
                    return 1;
                }

                // Restrict library set to the newest version of each library
                Dictionary<string, IManagedLibrary> libraries = new Dictionary<string, IManagedLibrary>();
                IManagedLibrary[] allLibraries = ManagedLibraryMgr.GetAllLibraries(repos);

                Debug.Assert(allLibraries != null);
                foreach (IManagedLibrary lib in allLibraries)
                {
                    // Use title and company as unique key
                    string key = string.Format("{0}, {1}", lib.Title, lib.Company);

                    if (libraries.ContainsKey(key))
                    {
                        // Entry for library already exists, check version
                        Version version = libraries[key].Version;
                        if (lib.Version > version)
                        {
                            // Found newer version of library -> replace entry
                            libraries[key] = lib;
                        }
                    }
                    else
                    {
                        // No entry for this library yet
                        libraries[key] = lib;
                    }

                }

                // Iterate all libraries of the repository and display warnings.
                foreach (IManagedLibrary lib in libraries.Values)
                {
                    // Each kept library file is opened as the primary project so its library
                    // manager objects can be read.
                    string path = ManagedLibraryMgr.GetFilePath(lib);
                    IProject pro = null;
                    try
                    {
                        pro = Engine.Projects.OpenProject(path, ProjectAttributes.Primary);
                        Debug.Assert(pro != null);

                        Guid[] objects = ObjectMgr.GetAllObjects(pro.Handle);
                        Debug.Assert(objects != null);
                        foreach (Guid objectGuid in objects)
                        {
                            IMetaObjectStub metaObject = ObjectMgr.GetMetaObjectStub(pro.Handle, objectGuid);
                            Debug.Assert(metaObject != null);
                            if (typeof(ILibManObject).IsAssignableFrom(metaObject.ObjectType))
                            {
                                IMetaObject o = ObjectMgr.GetObjectToRead(pro.Handle, objectGuid); 
                                Debug.Assert(o != null);
                                ILibManObject lmo = o.Object as ILibManObject;
                                if (lmo == null)
                                {
                                    // When the loaded object is not an ILibManObject, the message
                                    // says it came in as UnknownObject and the object is skipped.
                                    Console.WriteLine(">>> {0}: A library manager was loaded as UnknownObject.", lib.DisplayName);
                                }
                                else
                                {
                                    // Iterate all referenced libraries.
                                    ILibManItem[] refLibs = lmo.GetAllLibraries(false);
                                    Debug.Assert(refLibs != null);

                                    foreach (ILibManItem refLib in refLibs)
                                    {
                                        // Check for references on a library with the "*" version metadata
                                        if (refLib.Name.Contains("*"))
                                        {
                                            Console.WriteLine(">>> {0}: Library {1} is referenced as newest version.", lib.DisplayName, refLib.Name);
                                        }
                                        // Check whether there is a reference publishing symbols in container
                                        if (refLib is IExtendedLibManItemAttributes && ((IExtendedLibManItemAttributes)refLib).PublishSymbolsInContainer)
                                        {
                                            Console.WriteLine(">>> {0}: Library {1} publishes symbols in container.", lib.DisplayName, refLib.Name);
                                        }
                                    }
                                } // else library manager
                            } // if lib man obj
                        } // foreach object
                    } // try
                    catch (Exception ex)
                    {
                        // A failure on one library is printed with its display name and the loop
                        // goes on; the project is closed in finally.
                        Console.WriteLine(">>> {0}: {1}", lib.DisplayName, ex.Message);
                    }
                    finally
                    {
                        if (null != pro)
                            pro.Close();
                    }
                } // foreach entry

                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }

        }

        /// <summary>
        /// Writes a semicolon-separated file with one quoted row per library of a repository:
        /// title, version, company, category paths, dependencies, flags and file name. A row that
        /// throws is left out silently. Returns 1 for an unknown repository, 255 if opening or
        /// writing the file fails, and otherwise 0.
        /// </summary>
        static int DumpLibsAsCSV(string stReposPathOrName, string stCSVFile)
        {
            try
            {
                IManagedLibraryRepository repos = FindLibraryRepos(stReposPathOrName, false);
                if (repos == null)
                {
                    Console.WriteLine("The specified library repository does not exist.");
                    return 1;
                }

                // StreamWriter(string) writes UTF-8; the writer is closed explicitly at the end.
                StreamWriter output = new StreamWriter(stCSVFile);
                output.WriteLine(QuoteString("Overview Of Libraries In ElreVia V3.x"));
                output.WriteLine();
                output.WriteLine(QuoteString(string.Format("Automatically generated on {0}", DateTime.Now.ToShortDateString())));
                output.WriteLine();

                // Twelve columns in a fixed order; each data row below passes its values in the
                // same order.
                output.WriteLine("{0};{1};{2};{3};{4};{5};{6};{7};{8};{9};{10};{11}",
                    QuoteString("Name"),
                    QuoteString("Version"),
                    QuoteString("Company"),
                    QuoteString("Categories"),
                    QuoteString("Dependencies"),
                    QuoteString("Depends on RTS"),
                    QuoteString("Depends on PS"),
                    QuoteString("Licensed"),
                    QuoteString("Description"),
                    QuoteString("Documentation/Specification"),
                    QuoteString("Released"),
                    QuoteString("Filename")
                );

                foreach (IManagedLibrary lib in ManagedLibraryMgr.GetAllLibraries(repos))
                {
                    try
                    {
                        // Each project information value is type-tested before use. A missing or
                        // differently typed entry becomes an empty string, a null version or a
                        // false flag.
                        string title = lib.ProjectInfo.GetValue("Title") is string ? (string)lib.ProjectInfo.GetValue("Title") : "";
                        IVersion version = lib.ProjectInfo.GetValue("Version") is IVersion ? (IVersion)lib.ProjectInfo.GetValue("Version") : null;
                        string company = lib.ProjectInfo.GetValue("Company") is string ? (string)lib.ProjectInfo.GetValue("Company") : "";
                        // Only the file name is shown, without its folder or extension.
                        string filename = Path.GetFileNameWithoutExtension(ManagedLibraryMgr.GetFilePath(lib));

                        string[] categories = new string[0];
                        // Category names need both IManagedLibrary2 for the ids and
                        // IManagedLibraryManager2 for the lookup. Without the latter, each
                        // category entry is an empty string.
                        if (lib is IManagedLibrary2)
                        {
                            Guid[] ids = ((IManagedLibrary2)lib).CategoryIds;
                            if (ids != null)
                            {
                                categories = new string[ids.Length];
                                for (int i = 0; i < categories.Length; i++)
                                {
                                    if (!(ManagedLibraryMgr is IManagedLibraryManager2))
                                    {
                                        categories[i] = "";
                                    }
                                    else
                                    {
                                        StringBuilder sb = new StringBuilder();
                                        // Walks from the category up through its parents and
                                        // inserts each localized name at the front, separated by
                                        // '|'. Example: leaf 'Timers' under 'Utilities' under root
                                        // 'Common' yields 'Common|Utilities|Timers'. The walk
                                        // stops at a parent id of Guid.Empty or when a lookup
                                        // returns null.
                                        for (ILibraryCategory tmp = ((IManagedLibraryManager2)ManagedLibraryMgr).GetLibraryCategory(ids[i]); tmp != null; tmp = ((IManagedLibraryManager2)ManagedLibraryMgr).GetLibraryCategory(tmp.ParentCategoryId))
                                        {
                                            if (sb.Length > 0)
                                                sb.Insert(0, "|");
                                            sb.Insert(0, tmp.GetLocalizedName(CultureInfo.CurrentUICulture, true));
                                            if (tmp.ParentCategoryId == Guid.Empty)
                                                break;
                                        }
                                        categories[i] = sb.ToString();
                                    }
                                }
                            }
                        }

                        string[] dependencies = lib.Dependencies;
                        // Flags default to false unless the project information holds a real bool;
                        // true values are shown as 'X'.
                        bool dependsOnRTS = lib.ProjectInfo.GetValue("Depends on RTS") is bool ? (bool)lib.ProjectInfo.GetValue("Depends on RTS") : false;
                        bool dependsOnPS = lib.ProjectInfo.GetValue("Depends on PS") is bool ? (bool)lib.ProjectInfo.GetValue("Depends on PS") : false;
                        bool licensed = lib.ProjectInfo.GetValue("Licensed") is bool ? (bool)lib.ProjectInfo.GetValue("Licensed") : false;
                        bool released = lib.ProjectInfo.GetValue("Released") is bool ? (bool)lib.ProjectInfo.GetValue("Released") : false;

                        string description = lib.ProjectInfo.GetValue("Description") is string ? (string)lib.ProjectInfo.GetValue("Description") : "";
                        string documentation = lib.ProjectInfo.GetValue("Documentation") is string ? (string)lib.ProjectInfo.GetValue("Documentation") : "";

                        output.WriteLine("{0};{1};{2};{3};{4};{5};{6};{7};{8};{9};{10};{11}",
                            QuoteString(title),
                            QuoteString(version != null ? version.ToString() : ""),
                            QuoteString(company),
                            QuoteString(categories),
                            QuoteString(dependencies),
                            QuoteString(dependsOnRTS ? "X" : ""),
                            QuoteString(dependsOnPS ? "X" : ""),
                            QuoteString(licensed ? "X" : ""),
                            QuoteString(description),
                            QuoteString(documentation),
                            QuoteString(released ? "X" : ""),
                            QuoteString(filename)
                        );
                    }
                    catch
                    {
                    }
                }

                output.Close();
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }

        /// <summary>
        /// Wraps a value in double quotes for one CSV cell, and null becomes an empty quoted cell.
        /// The text is placed between the quotes as it is.
        /// </summary>
        static string QuoteString(string st)
        {
            if (st == null)
                return "\"\"";
            return string.Format("\"{0}\"", st);
        }

        /// <summary>
        /// Joins the array with newline characters inside one quoted cell, so several dependencies
        /// or categories appear as lines of the same cell; null gives an empty cell.
        /// </summary>
        static string QuoteString(string[] arr)
        {
            if (arr == null)
                return "\"\"";
            return string.Format("\"{0}\"", string.Join("\n", arr));
        }

        /// <summary>
        /// Installs one library file into the given repository, or into the system repository when
        /// no --repos was given. Returns 1 if that repository cannot be found, 255 with the message
        /// on any exception, and otherwise 0.
        /// </summary>
        static int InstallLib(string stRepositoryRootPathOrName, string stLibPath)
        {
            try
            {
                IManagedLibraryRepository repos = FindLibraryRepos(stRepositoryRootPathOrName, true);
                if (repos == null)
                {
                    Console.WriteLine("The specified library repository does not exist.");
                    return 1;
                }

                TextWriter console = Console.Out;
                // Console output of the install call is discarded; the console is restored even
                // when InstallLibrary throws, so its message is shown.
                Console.SetOut(new StreamWriter(Stream.Null));
                try
                {
                    ManagedLibraryMgr.InstallLibrary(repos, stLibPath, true);
                }
                finally
                {
                    Console.SetOut(console);
                }

                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }
        /// <summary>
        /// Wrapper that resolves the repository once and starts the recursive install. Returns 1
        /// for an unknown repository and 255 for exceptions such as a missing folder.
        /// </summary>
        static int InstallLibsRecurs(string stRepositoryRootPathOrName, string stFolder, bool bCompiled)
        {
            try
            {
                IManagedLibraryRepository repos = FindLibraryRepos(stRepositoryRootPathOrName, true);
                if (repos == null)
                {
                    Console.WriteLine("The specified library repository does not exist.");
                    return 1;
                }

                InstallLibsRecurs(repos, stFolder, bCompiled);
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }
        /// <summary>
        /// Installs every library of the requested kind in the folder, then descends into each
        /// subfolder depth-first. A failing file is reported and skipped, so the caller still sees
        /// success; only exceptions from listing folders escape.
        /// </summary>
        static void InstallLibsRecurs(IManagedLibraryRepository repos, string stFolder, bool bCompiled)
        {
            Debug.Assert(repos != null);

            // Get files and folders
            string[] files = Directory.GetFiles(stFolder, (bCompiled) ? "*.compiled-library" : "*.library");
            string[] dirs = Directory.GetDirectories(stFolder);

            foreach (string lib in files)
            {
                try
                {
                    TextWriter console = Console.Out;
                    // Console output during InstallLibrary is silenced as in InstallLib. The
                    // original writer is restored in finally before the success line is printed.
                    Console.SetOut(new StreamWriter(Stream.Null));
                    try
                    {
                        ManagedLibraryMgr.InstallLibrary(repos, lib, true);
                    }
                    finally
                    {
                        Console.SetOut(console);
                    }
                    Console.WriteLine("Library installed: {0}", lib);

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            //Recursion
            foreach (string dir in dirs)
                InstallLibsRecurs(repos, dir, bCompiled);
        }

        /// <summary>
        /// Exception boundary around DoCompileLib: 0 on success and 255 with the message otherwise,
        /// so recursive compiles can continue past a failure.
        /// </summary>
        static int CompileLib(string stLibPath)
        {
            try
            {
                DoCompileLib(stLibPath);
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }

        }
        /// <summary>
        /// Compiles every *.library in the folder and its subfolders. Any failure in this folder or
        /// below makes the result 255, while all remaining files are still tried.
        /// </summary>
        static int CompileLibsRecurs(string stFolder)
        {
            try
            {
                // Get files and folders
                string[] files = Directory.GetFiles(stFolder, "*.library");
                string[] dirs = Directory.GetDirectories(stFolder);
                int nRet = 0;

                foreach (string lib in files)
                {
                    try
                    {
                        // CompileLib catches its own exceptions and returns 255. A failure is
                        // remembered and returned after the remaining files have been handled.
                        if (CompileLib(lib) != 0)
                            nRet = 255;
                        else
                            Console.WriteLine("{0} compiled.", lib);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
                //Recursion
                foreach (string dir in dirs)
                    if (CompileLibsRecurs(dir) != 0)
                        nRet = 255;

                return nRet;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }


        /// <summary>
        /// Exception boundary for DoCalculateReducedListOfLibraries. That method returns 0 or 1 for
        /// install results and throws, after writing its output, when inputs were inconsistent;
        /// that exception becomes 255 here.
        /// </summary>
        static int CalculateReducedListOfLibraries(string stListOfLibrariesOriginal,
                                                    string stLibraryPath,
                                                    string stPlaceholderXml,
                                                    string stResolverListOfLibraries,
                                                    string stListOfLibrariesReduced,
                                                    string stDeviceRepository,
                                                    string stDependenciesLog,
                                                    string stLibrariesProfile,
                                                    string stVisuRepository,
                                                    string stLibrariesToBeIgnored)
        {
            try
            {
                return DoCalculateReducedListOfLibraries(stListOfLibrariesOriginal, stLibraryPath, stPlaceholderXml, stResolverListOfLibraries, stListOfLibrariesReduced, stDeviceRepository, stDependenciesLog, stLibrariesProfile, stVisuRepository, stLibrariesToBeIgnored);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }

        /// <summary>
        /// Exception boundary for DoCalculateReducedListOfDevices, which throws every error as an
        /// exception: 0 on success, 255 with the message otherwise.
        /// </summary>
        static int CalculateReducedListOfDevices(string stListOfDevicesOriginal, string stListOfDevicesReduced)
        {
            try
            {
                DoCalculateReducedListOfDevices(stListOfDevicesOriginal, stListOfDevicesReduced);
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }

        /// <summary>
        /// DoCheckLibraryAndDeviceRepository catches and prints its own exceptions, so this
        /// normally returns 0; the findings go to the error list file instead.
        /// </summary>
        static int CheckLibraryAndDeviceRepository(string stErrorList)
        {
            try
            {
                DoCheckLibraryAndDeviceRepository(stErrorList);
                return 0;
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }

        }

        #endregion


        #region DoCompileLib
        /// <summary>
        /// Turns one library into a compiled library next to it. The library is opened as a
        /// read-only primary project that provides the language model, and the manager saves that
        /// primary project under the same name with the .compiled-library extension. Example:
        /// 'C:\L\Util.library' produces 'C:\L\Util.compiled-library'. The project is closed even if
        /// saving throws.
        /// </summary>
        static void DoCompileLib(string stLibPath)
        {
            // SavePrimaryProjectAsCompiledLibrary exists only from IManagedLibraryManager3 on, so
            // older managers fail before any project is opened.
            if (!(ManagedLibraryMgr is IManagedLibraryManager3))
                throw new InvalidOperationException("This operation requires at least IManagedLibraryManager3");

            IProject pro = Engine.Projects.OpenProject(stLibPath, 
                                                                ProjectAttributes.Primary, 
                                                                ProjectAttributes.ProvidesLanguageModel,
                                                                ProjectAttributes.ReadOnly
                                                                );

            try
            {
                Debug.Assert(pro != null);
                // ChangeExtension replaces only the last extension of the path.
                string stLibCompiled = Path.ChangeExtension(stLibPath, ".compiled-library");
                ((IManagedLibraryManager3)ManagedLibraryMgr).SavePrimaryProjectAsCompiledLibrary(stLibCompiled); 
            }
            finally
            {
                pro.Close();
            }
        }
        #endregion
        #region AdaptLibs
        /// <summary>
        /// Starts the adaptation with the category files taken from the same folder that is
        /// scanned.
        /// </summary>
        static int AdaptLibsRecurs(string stFolder)
        {
            return AdaptLibsRecurs(stFolder, stFolder);
        }

        /// <summary>
        /// Loads the category definitions and the folder-to-category mapping once, from
        /// LibraryCategoryBase.libcat.xml and LibraryCategoryBase.libcatmap.xml in
        /// stCategoriesFilesFolder, and hands both to the recursive pass. A missing file, malformed
        /// XML or a Category attribute that is not a GUID throws to RunRepTool, giving exit code
        /// 255.
        /// </summary>
        static int AdaptLibsRecurs(string stFolder, string stCategoriesFilesFolder)
        {
            Guid[] rgGuids;
            Array categories = LibraryCategoryUtil.ParseLibraryCategoriesFile(Path.Combine(stCategoriesFilesFolder, "LibraryCategoryBase.libcat.xml"), out rgGuids);
            XmlDocument xd = new XmlDocument();
            string stMappingPath = Path.Combine(stCategoriesFilesFolder, "LibraryCategoryBase.libcatmap.xml");
            xd.Load(stMappingPath);
            Dictionary<string, Guid> mapping = new Dictionary<string,Guid>();
            // Only direct child elements named Mapping count. The Folder attribute is lower-cased
            // so lookups ignore case, and a later mapping for the same folder overwrites an
            // earlier one.
            foreach (XmlNode xn in xd.DocumentElement)
                if ((xn is XmlElement) && (xn.Name == "Mapping"))
                {
                    string key = ((XmlElement)xn).GetAttribute("Folder");
                    Guid id = new Guid(((XmlElement)xn).GetAttribute("Category"));
                    mapping[key.ToLowerInvariant()] = id;
                }
            return AdaptLibsRecurs(stFolder, categories, mapping);
        }
        /// <summary>
        /// For each *.library in the folder, opens it, changes the company entry and category of
        /// its project information when they match the rules below, and saves if anything changed;
        /// then recurses into subfolders. Failures are printed per library, and the result is
        /// always 0.
        /// </summary>
        static int AdaptLibsRecurs(string stFolder, Array categories, Dictionary<string, Guid> mapping)
        {
            string[] libs = Directory.GetFiles(stFolder, "*.library");
            string[] folders = Directory.GetDirectories(stFolder);

            foreach (string lib in libs)
            {
                IProject pro = null;
                try
                {
                    Console.WriteLine(">> {0}", lib);
                    // The mapping key is the folder three levels above the file. Example:
                    // 'C:\Libs\Util\Lib\1.0\X.library' gives 'C:\Libs\Util\Lib\1.0', then
                    // 'C:\Libs\Util\Lib', then 'C:\Libs\Util'. Mapping Folder attributes must
                    // therefore hold full paths in that form.
                    string stParent = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(lib)));
                    
                    pro = Engine.Projects.OpenProject(lib);
                    Debug.Assert(pro != null);

                    Guid[] objects = ObjectMgr.GetAllObjects(pro.Handle);
                    Debug.Assert(objects != null);
                    IMetaObject infoObject = null;
                    foreach (Guid objectGuid in objects)
                    {
                        IMetaObjectStub metaObject = ObjectMgr.GetMetaObjectStub(pro.Handle, objectGuid);
                        Debug.Assert(metaObject != null);
                        if (typeof(IProjectInfoObject).IsAssignableFrom(metaObject.ObjectType))
                        {
                            infoObject = ObjectMgr.GetObjectToRead(pro.Handle, objectGuid);
                            Debug.Assert(infoObject != null);
                            break;
                        }
                    }
                    // A library without project information is skipped; continue inside the try
                    // still runs the finally, which closes the project.
                    if (infoObject == null)
                        continue;
                    IProjectInfoObject pi = infoObject.Object as IProjectInfoObject;
                    Debug.Assert(pi != null);

                    string stCompany = pi.GetValue("Company") as string;
                    // Libraries with no company entry are left untouched, including their
                    // category.
                    if (string.IsNullOrEmpty(stCompany))
                        continue;
                    // A company value that contains the first fragment but not 'systems', compared
                    // in lower case, is replaced with the fixed company name below.
                    if (stCompany.ToLowerInvariant().Contains("3s") && !stCompany.ToLowerInvariant().Contains("systems"))
                    {

                        string stNewCompany = "Example Automation Ltd";
                        // No write happens when the value already equals the fixed name.
                        if (stNewCompany != stCompany)
                        {
                            // A read copy cannot be changed, so the object is fetched again for
                            // modification, edited and committed with SetObject. The handler from
                            // RunRepTool lets this through because the object is project
                            // information.
                            infoObject = ObjectMgr.GetObjectToModify(infoObject.ProjectHandle, infoObject.ObjectGuid);
                            Debug.Assert(infoObject != null);
                            pi = infoObject.Object as IProjectInfoObject;
                            Debug.Assert(pi != null);

                            pi.PutValue("Company", stNewCompany);
                            Console.WriteLine("Company '{0}' -> '{1}'", stCompany, stNewCompany);
                            ObjectMgr.SetObject(infoObject, true);
                        }
                    }



                    Guid newCategory;
                    // When the folder is mapped, the library gets the complete parsed category set
                    // and exactly one category id, replacing any earlier ones.
                    if (mapping.TryGetValue(stParent.ToLowerInvariant(), out newCategory))
                    {
                        infoObject = ObjectMgr.GetObjectToModify(infoObject.ProjectHandle, infoObject.ObjectGuid);
                        Debug.Assert(infoObject != null);
                        pi = infoObject.Object as IProjectInfoObject;
                        Debug.Assert(pi != null);

                        pi.PutValue("LibraryCategories", categories);
                        pi.PutValue("LibraryCategoryIds", new Guid[] { newCategory });
                        Console.WriteLine("Modified category");
                        ObjectMgr.SetObject(infoObject, true);
                    }

                    continue;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                finally
                {
                    if (pro != null)
                    {
                        try
                        {
                            // Only a project reporting Dirty is saved. A save error is printed and
                            // the project is still closed.
                            if (pro.Dirty)
                                pro.Save();
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }

                        pro.Close();
                    }
                }
            }

            //Recursion
            foreach (string folder in folders)
                AdaptLibsRecurs(folder, categories, mapping);

            return 0;
        }
        #endregion

        #region UninstallLib / UninstallLibsRecurs
        /// <summary>
        /// Removes one library from a repository, chosen by --repos, or from the system repository
        /// when none is given. Returns 1 for an unknown repository or library and 255 on
        /// exceptions.
        /// </summary>
        static int UninstallLib(string stRepositoryRootPathOrName, string stLibName)
        {
            try
            {
                IManagedLibraryRepository repos = FindLibraryRepos(stRepositoryRootPathOrName, true);
                if (repos == null)
                {
                    Console.WriteLine("The specified library repository does not exist.");
                    return 1;
                }

                // GetLibrary receives the library name exactly as given on the command line.
                IManagedLibrary lib = ManagedLibraryMgr.GetLibrary(repos, stLibName);
                if (lib == null)
                {
                    Console.WriteLine("The specified library does not exist.");
                    return 1;
                }

                ManagedLibraryMgr.UninstallLibrary(repos, lib);
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }
        #endregion

        #region Libraries common methods

        /// <summary>
        /// Access the singleton instance of the managed library manager.
        /// </summary>
        static IManagedLibraryManager ManagedLibraryMgr
        {
            get
            {
                // Lazy creation on first use with no reset, so later calls get the same instance.
                if (s_managedLibraryMgr == null)
                {
                    s_managedLibraryMgr = ComponentManager.Singleton.CreateInstance<IManagedLibraryManager>(GUID_MANAGEDLIBRARYMANAGER);
                }
                return s_managedLibraryMgr;
            }
        }

        /// <summary>
        /// Finds a library repos by its rootpath or name.
        /// </summary>
        static IManagedLibraryRepository FindLibraryRepos(string stRootPathOrName, bool bReturnSystemReposIfNull)
        {
            // Repositories are checked in the manager's order, and the first hit wins. A null name
            // returns the first non-editable repository only when bReturnSystemReposIfNull is set;
            // otherwise null matches nothing. A name is compared ignoring case against both the
            // repository name and its root folder, so either spelling works.
            foreach (IManagedLibraryRepository repos in ManagedLibraryMgr.GetAllRepositories())
            {
                if (repos.Editable == false && stRootPathOrName == null && bReturnSystemReposIfNull)
                {
                    return repos;
                }

                if (stRootPathOrName != null && string.Compare(repos.Name, stRootPathOrName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return repos;
                }

                if (stRootPathOrName != null && string.Compare(repos.RootFolder, stRootPathOrName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return repos;
                }
            }
            return null;
        }

        #endregion

        #region ETM

        #region VisualElemRepos

        /// <summary>
        /// Adds a visual element repository source, with bInternal taken from --internal. Returns 0
        /// on success and 255 with the message if adding throws.
        /// </summary>
        static int CreateVisuElemRepos(string stName, string stRootfolder, bool bInternal)
        {
            try
            {
                VisualElementRepository.Sources.AddRepositorySource(stName, stRootfolder,bInternal);
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }

        /// <summary>
        /// Uninstalls every element installed in one profile of a source. Returns 1 for an unknown
        /// source, 2 for an unknown profile and 255 on exceptions.
        /// </summary>
        static int ClearVisuElemRepos(string stName, string stProfile)
        {
            try
            {
                IRepositorySource2 result = FindVisualRepositorySource(stName);
                if (result != null)
                {
                    IRepositoryProfile profileResult = FindRepositoryProfile(result, stProfile);
                    if (profileResult != null)
                    {
                        // BeginUpdate and EndUpdate bracket the batch of uninstalls, and the
                        // element list is taken before the loop starts.
                        VisualElementRepository.BeginUpdate();
                        IVisualElementIdentification[] installedElements = profileResult.Content.Elements;
                        foreach (IVisualElementIdentification idElem in installedElements)
                        {
                            VisualElementRepository.UninstallElement(result, profileResult.Profile, idElem);
                        }
                        VisualElementRepository.EndUpdate();

                        return 0;
                    }
                    else
                    {
                        Console.WriteLine("The specified repository profile has not been found");
                        return 2;
                    }
                }
                Console.WriteLine("The specified repository has not been found");
                return 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }

        /// <summary>
        /// bDestroy is false for removeVisuElemRepos and true for destroyVisuElemRepos. Returns 1
        /// for an unknown source and 255 on exceptions.
        /// </summary>
        static int RemoveVisuElemRepos(string stName, bool bDestroy)
        {
            try
            {
                VisualElemRepository.IRepositorySource result = FindVisualRepositorySource(stName);
                if (result != null)
                {
                    VisualElementRepository.Sources.RemoveRepositorySource(result, bDestroy);
                    return 0;
                }
                Console.WriteLine("The specified repository has not been found");
                return 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }
        /// <summary>
        /// Splits a comma list into trimmed names. Example: ' Button, Lamp ,Gauge' gives 'Button',
        /// 'Lamp' and 'Gauge'. Empty items stay: 'A,,B' gives 'A', '' and 'B'.
        /// </summary>
        static void SplitVisuElements(string elementList, out String[] elements)
        {
            elements = elementList.Split(',');
            for (int i = 0; i < elements.Length; ++i) elements[i] = elements[i].Trim();
        }
        /// <summary>
        /// Installs each listed element from a library into a profile of the named source while a
        /// temporary primary project exists. Returns 1 for an unknown source and 255 with the
        /// message when any install throws.
        /// </summary>
        static int InstallVisuElements(string stReposName, string stLibrary, string stMainLibrary, string stProfile, String[] stElems)
        {
            try
            {
                VisualElemRepository.IRepositorySource result = FindVisualRepositorySource(stReposName);
                if (result != null)
                {
                    // The code conversion of the profile's elements builds its application in the
                    // primary project: a temporary one, as for the placeholder resolution.
                    string stTempFolder = Path.GetTempFileName();
                    // GetTempFileName creates a unique empty file. Deleting it and creating a
                    // directory with the same name yields a fresh folder for the temporary
                    // project.
                    File.Delete(stTempFolder);
                    Directory.CreateDirectory(stTempFolder);
                    IProject pro = Engine.Projects.CreateProject(stTempFolder, "Temp.project", ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel);
                    try
                    {
                        VisualElementRepository.BeginUpdate();
                        foreach (String elem in stElems)
                        {
                            // stMainLibrary may be null when 'none' was given on the command line.
                            VisualElementRepository.InstallElement(result, stProfile, stLibrary, stMainLibrary, elem);
                        }
                        VisualElementRepository.EndUpdate();
                    }
                    finally
                    {
                        // The temporary project is closed and its folder deleted even when an
                        // install throws; the exception then reaches the catch below.
                        pro.Close();
                        Directory.Delete(stTempFolder, true);
                    }

                    return 0;
                }
                Console.WriteLine("The specified repository has not been found");
                return 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }
        /// <summary>
        /// Uninstalls named elements from one profile. All names are resolved first, so one unknown
        /// element returns 2 before anything is removed. Returns 1 for an unknown source, 3 for an
        /// unknown profile and 255 on exceptions.
        /// </summary>
        static int UninstallVisuElements(string stReposName, string stLibrary, string stProfile, String[] stElems )
        {
            try
            {
                IRepositorySource2 result = FindVisualRepositorySource(stReposName);
                if (result != null)
                {
                    IRepositoryProfile profileResult = FindRepositoryProfile(result, stProfile);
                    if (profileResult != null)
                    {
                        ArrayList idElemArray = new ArrayList();
                        foreach (String stElem in stElems)
                        {
                            // An element matches when its type name equals the given name ignoring
                            // case and its installation library equals stLibrary exactly.
                            IVisualElementIdentification idElem = FindInstalledElement(profileResult, stLibrary, stElem);
                            if (idElem == null)
                            {
                                Console.WriteLine("An element that should be uninstalled has not been found");
                                return 2;
                            }
                            idElemArray.Add(idElem);
                        }
                        VisualElementRepository.BeginUpdate();
                        foreach (IVisualElementIdentification idElem in idElemArray)
                        {
                            VisualElementRepository.UninstallElement(result, profileResult.Profile, idElem);
                        }
                        VisualElementRepository.EndUpdate();

                        return 0;
                    }
                    else
                    {
                        Console.WriteLine("The specified repository profile has not been found");
                        return 3;
                    }
                }
                Console.WriteLine("The specified repository has not been found");
                return 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }

        /// <summary>
        /// Installs elements into a visualization extension, identified by company, version and
        /// name and linked against profileToLink. BeginUpdate is called first and EndUpdate in
        /// finally, so the update is also closed on early returns (2 for an unknown source, 3 for
        /// an unknown profile) and on exceptions (255).
        /// </summary>
        static int InstallVisuElementsToExtension(string reposname, string libname, string profileToLink, string company, string version, string extensionName, string[] elements)
        {
            try
            {
                VisualElementRepository.BeginUpdate();

                IRepositorySource2 result = FindVisualRepositorySource(reposname);
                if (result == null)
                {
                    Console.WriteLine("The specified repository has not been found");
                    return 2;
                }

                if (FindRepositoryProfile(result, profileToLink) == null)
                {
                    Console.WriteLine("The specified visualization profile has not been found");
                    return 3;
                }
                foreach (string stElem in elements)
                {
                    // No main library is passed (null), and the source is cast to
                    // VisualElemRepository.IRepositorySource for the call.
                    VisualElementRepository.InstallElementInExtension((VisualElemRepository.IRepositorySource)result, profileToLink, company, extensionName, version, libname, null, stElem);
                }
                return 0;
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
            finally
            {
                VisualElementRepository.EndUpdate();
            }
        }
        /// <summary>
        /// Uninstalls elements from an extension. It needs IVisualElementRepository6 (else 2) and a
        /// source implementing IRepositorySource3 (else 3). The extension must exist (else 4), and
        /// the base profile must be an IVisualizationProfile3 (else 5). All element names are
        /// resolved before any removal, and one unknown name returns 6.
        /// </summary>
        static int UninstallVisuElementsFromExtension(string reposname, string libname, string profileToLink, string company, string version, string extensionName, string[] elementNames)
        {
            try
            {
                VisualElementRepository.BeginUpdate();

                IVisualElementRepository6 repo = VisualElementRepository as IVisualElementRepository6;
                if (repo == null)
                {
                    Console.WriteLine("Required interface IVisualElementRepository6 not implemented");
                    return 2;
                }

                IRepositorySource3 src = FindVisualRepositorySource(reposname) as IRepositorySource3;
                if (src == null)
                {
                    Console.WriteLine("The specified repository has not been found");
                    return 3;
                }

                IVisualizationExtension extension = FindVisuExtension(src, company, version, extensionName);
                if (extension == null)
                {
                    Console.WriteLine("The specified visu extension has not been found");
                    return 4;
                }

                IRepositoryProfile profileToLinkResult = FindRepositoryProfile(src, profileToLink);
                // A profile that exists but does not implement IVisualizationProfile3 is reported
                // the same way as a missing one.
                IVisualizationProfile3 baseProfileOfVisuExtension = profileToLinkResult != null ? profileToLinkResult.Profile as IVisualizationProfile3 : null;
                if (baseProfileOfVisuExtension == null)
                {
                    Console.WriteLine("The specified visualization profile to link against has not been found");
                    return 5;
                }

                List<IVisualElementIdentification> idElemList = new List<IVisualElementIdentification>();
                foreach (string elementName in elementNames)
                {
                    // Elements are looked up in the extension's own profile content, not in the
                    // base profile.
                    IVisualElementIdentification idElem = FindInstalledElement(extension.RepositoryProfile, libname, elementName);
                    if (idElem == null)
                    {
                        Console.WriteLine("An element that should be uninstalled has not been found");
                        return 6;
                    }
                    idElemList.Add(idElem);
                }
                foreach (IVisualElementIdentification idElem in idElemList)
                {
                    repo.UninstallElementFromExtension((VisualElemRepository.IRepositorySource)src, baseProfileOfVisuExtension, extension, idElem);
                }

                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
            finally
            {
                VisualElementRepository.EndUpdate();
            }
        }

        /// <summary>
        /// Runs the repository's profile check and prints every message. Returns 2 when any
        /// message's severity is at most Severity.Error, 3 when warnings occurred and
        /// bTreatWarningsAsError is set, and otherwise 0. Codes 4, 5 and 6 report a missing
        /// profile, source or interface, and 255 an exception.
        /// </summary>
        static int CheckVisualElementProfile(string stReposName, string stProfile, bool bTreatWarningsAsError)
        {
            try
            {
                IVisualElementRepository5 rep = VisualElementRepository as IVisualElementRepository5;
                if (rep == null)
                {
                    Console.WriteLine("The interface IVisualElementRepository5 is not implemented");
                    return 6;
                }
                IRepositorySource2 source = FindVisualRepositorySource(stReposName);
                if (source == null)
                {
                    Console.WriteLine("The specified repository has not been found");
                    return 5;
                }
                if (FindRepositoryProfile(source, stProfile) == null)
                {
                    Console.WriteLine("The specified repository profile has not been found");
                    return 4;
                }
                IEnumerable<Core.Messages.IMessage> checkResults = null;
                rep.CheckProfile(source, stProfile, out checkResults);
                bool bErrorOccured = false;
                bool bWarningOccured = false;
                foreach (var message in checkResults)
                {
                    // Every severity value not greater than Severity.Error counts as an error;
                    // Warning is tested only when that comparison fails.
                    if (message.Severity <= Severity.Error)
                        bErrorOccured = true;
                    else if (message.Severity == Severity.Warning)
                        bWarningOccured = true;
                    Console.WriteLine(message.Text);
                }
                if (bErrorOccured)
                    return 2;
                if (bTreatWarningsAsError && bWarningOccured)
                    return 3;
                return 0;
            }
             
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }

        /// <summary>
        /// Compares the public element interface of a profile with that of a previous profile and
        /// maps the result to exit codes 0 to 3. Returns 4 for an unknown profile, 5 for an unknown
        /// source and 255 on exceptions.
        /// </summary>
        static int CheckVisualElementInterface(string stReposName, string stProfile, string stPrevProfile)
        {
            try
            {
                IRepositorySource2 result = FindVisualRepositorySource(stReposName);
                if (result != null)
                {
                    if (FindRepositoryProfile(result, stProfile) != null)
                    {
                        CheckPublicElementInterfaceResult cRslt = VisualElementRepository.CheckPublicElementInterface(result, stProfile, stPrevProfile);
                        switch(cRslt)
                        {
                            case CheckPublicElementInterfaceResult.NoErrors: 
                                return 0;
                            case CheckPublicElementInterfaceResult.IncompatibleVersionInfos: 
                                Console.WriteLine("Incompatible version info.");
                                return 1;
                            case CheckPublicElementInterfaceResult.LibraryElementInterfaceIsNotUpToDate: 
                                Console.WriteLine("The element interface in the library is not up to date");
                                return 2;
                            case CheckPublicElementInterfaceResult.RepositoryElementInterfaceIsNotUpToDate: 
                                Console.WriteLine("The new element interface in the specified repository profile does not contain the previous element interface.");
                                return 3;                        
                        }
                    }
                    Console.WriteLine("The specified repository profile has not been found");
                    return 4;
                }
                Console.WriteLine("The specified repository has not been found");
                return 5;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }
         /// <summary>
         /// Builds the public element interface text of a profile against a previous profile and
         /// places it on the clipboard instead of printing it. Returns 0 on success, 3 for an
         /// unknown profile, 1 for an unknown source and 255 on exceptions.
         /// </summary>
         static int CreateVisualElementInterface(string stReposName, string stProfile, string stPrevProfile)
        {
            try
            {
                IRepositorySource2 result = FindVisualRepositorySource(stReposName);
                if (result != null)
                {
                    if (FindRepositoryProfile(result, stProfile) != null)
                    {
                        Clipboard.SetText(VisualElementRepository.CreatePublicElementInterface(result, stProfile, stPrevProfile));
                        return 0;
                    }
                 Console.WriteLine("The specified repository profile has not been found");
                    return 3; 
                }
                Console.WriteLine("The specified repository has not been found");
                return 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }

        /// <summary>
        /// Moves a visual element source to a new position; the index comes from int.Parse and is
        /// passed unchecked. Returns 1 for an unknown source and 255 on exceptions.
        /// </summary>
        static int MoveVisuElemRepos(string stName, int iIndex)
        {
            try
            {
                VisualElemRepository.IRepositorySource result = FindVisualRepositorySource(stName);
                if (result != null)
                {
                    VisualElementRepository.Sources.MoveRepositorySource(result, iIndex);
                    return 0;
                }
                Console.WriteLine("The specified repository has not been found");
                return 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }

        /// <summary>
        /// Shared check for the localization export and import. It finds the source and requires
        /// IRepositorySource3, then picks extensions or profiles according to bVisuExtension. It
        /// matches the profile by its ToString text and requires stPath to be an existing
        /// directory. Each failure prints a message and returns false, and repos may already be set
        /// when false is returned.
        /// </summary>
        static bool DetermineVisuProfile(string stRepositoryName, string stProfile, bool bVisuExtension, string stPath, out IVisualizationProfile profile, out VisualElemRepository.IRepositorySource repos)
        {
            profile = null;
            repos = null;
            try
            {
                repos = FindVisualRepositorySource(stRepositoryName);
                if (repos == null)
                {
                    Console.WriteLine("The specified repository " + stRepositoryName + " has not been found");
                    return false;
                }

                IRepositorySource3 src = repos as IRepositorySource3;
                if (src == null)
                {
                    Console.WriteLine("Implementation of interface IRepositorySource3 needed");
                    return false;
                }

                IRepositoryProfile[] candidates = bVisuExtension ? src.AvailableExtensions : src.AvailableProfiles;
                // A null candidate list returns false without any message.
                if (candidates == null)
                    return false;

                bool bFound = false;
                foreach (IRepositoryProfile candidate in candidates)
                {
                    // Matching uses Profile.ToString with case-sensitive equality, unlike
                    // FindRepositoryProfile, which compares Profile.Name ignoring case.
                    if (candidate.Profile.ToString().Equals(stProfile))
                    {
                        profile = candidate.Profile;
                        bFound = true;
                        break;
                    }
                }

                if (!bFound)
                {
                    if (bVisuExtension)
                        Console.WriteLine("The specified visu profile extension '" + stProfile + "' has not been found");
                    else
                        Console.WriteLine("The specified visu profile '" + stProfile + "' has not been found");
                    return false;
                }

                if (!Directory.Exists(stPath))
                {
                    Console.WriteLine("The specified path \"" + stPath + "\" does not exist");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Exports the text lists of a profile or extension to stPath through the exporter
        /// component. stExportLocalization must read 'true' or 'false'; otherwise bool.Parse throws
        /// and the catch returns 255. Returns 0 when the exporter reports success and 1 otherwise.
        /// </summary>
        static int ExportLocalizationFromVisuProfile(string stRepositoryName, string stProfile, bool bVisuExtension, string stPath, string stExportLocalization, string stDefaultLanguage)
        {
            try
            {
                IVisualizationProfile profile = null;
                VisualElemRepository.IRepositorySource src = null;
                if (DetermineVisuProfile(stRepositoryName, stProfile, bVisuExtension, stPath, out profile, out src))
                {
                    ITextlistExporter exporter = ComponentManager.Singleton.CreateInstance<ITextlistExporter>(GUID_TEXTLISTEXPORTER);
                    // Messages from the exporter go to the console through
                    // ConsoleWriterMessageConsumer.
                    if (exporter.Export(ConsoleWriterMessageConsumer.Singleton, 
                                        profile,
                                        stPath,
                                        bool.Parse(stExportLocalization),
                                        stDefaultLanguage))
                    {
                        return 0;
                    }
                    return 1;
                }
                return 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }
        
        /// <summary>
        /// Imports localization from stPath into a profile or extension through the importer
        /// component; unlike the export, the source is passed too. Returns 0 on success, 1 when the
        /// profile check or the import fails, and 255 on exceptions.
        /// </summary>
        static int ImportLocalizationIntoVisuProfile(string stRepositoryName, string stProfile, bool bVisuExtension, string stPath)
        {
            try
            {
                IVisualizationProfile profile = null;
                VisualElemRepository.IRepositorySource src = null;

                if (DetermineVisuProfile(stRepositoryName, stProfile, bVisuExtension, stPath, out profile, out src))
                {
                    ILocalizationImporter importer = ComponentManager.Singleton.CreateInstance<ILocalizationImporter>(GUID_LOCALIZATIONIMPORTER);
                    if (importer.Import(ConsoleWriterMessageConsumer.Singleton,
                                        src,
                                        profile,
                                        stPath))
                    {
                        return 0;
                    }
                    return 1;
                }
                return 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 255;
            }
        }

        
        #region Utilities

        /// <summary>
        /// Searches only the source's profiles, not its extensions, comparing Profile.Name ignoring
        /// case; returns the first match or null.
        /// </summary>
        static IRepositoryProfile FindRepositoryProfile(IRepositorySource2 src, string stName)
        {
            foreach (IRepositoryProfile profile in src.AvailableProfiles)
            {
                if (profile.Profile.Name.Equals(stName, StringComparison.OrdinalIgnoreCase))
                {
                    return profile;
                }
            }
            return null;
        }
        static IVisualizationExtension FindVisuExtension(IRepositorySource3 src, string company, string version, string name)
        {
            string displayName = name + ", " + version  + " (" + company + ")";
            foreach (IRepositoryProfile element in src.AvailableExtensions)
            {
                IVisualizationExtension extension = element.Profile as IVisualizationExtension;
                if (extension != null && extension.DisplayName.Equals(displayName, StringComparison.OrdinalIgnoreCase))
                {
                    return extension;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a visual element source by exact, case-sensitive name. The first match is returned
        /// as IRepositorySource2, which is null when that source does not implement the interface.
        /// </summary>
        static IRepositorySource2 FindVisualRepositorySource(string stName)
        {
            foreach(VisualElemRepository.IRepositorySource src in VisualElementRepository.Sources)
            {
                if (src.Name == stName)
                {
                    return src as IRepositorySource2;
                }
            }
            return null;
        }

        /// <summary>
        /// Type names match ignoring case, but the library display name must match exactly.
        /// </summary>
        static IVisualElementIdentification FindInstalledElement(IRepositoryProfile profile, string stLib, string stName)
        {
            foreach (IVisualElementIdentification idElem in profile.Content.Elements)
            {
                if (string.Compare(idElem.TypeName, stName, StringComparison.OrdinalIgnoreCase) == 0 && stLib == idElem.InstallationLibrary)
                {
                    return idElem;
                }
            }
            return null;
        }
        /// <summary>
        /// Looked up from the component manager on every access instead of being cached like
        /// ManagedLibraryMgr.
        /// </summary>
        static IVisualElementRepository4 VisualElementRepository
        {
            get
            {
                return ComponentManager.Singleton.GetSystemInstance<IVisualElementRepository4>();
            }
        }
        /// <summary>
        /// Fetched from the component manager on each access, as VisualElementRepository is.
        /// </summary>
        static IVisualizationStylesRepository VisualStylesRepository
        {
            get
            {
                return ComponentManager.Singleton.GetSystemInstance<IVisualizationStylesRepository>();
            }
        }

        #endregion

        #endregion

        #region Devices
        /// <summary>
        /// Fetched on each access; the device helpers use Sources[0] of this repository.
        /// </summary>
        static IDeviceRepository DeviceRepository
        {
            get
            {
                return ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
            }
        }
        /// <summary>
        /// Imports each device description file into the first device source. A failing file prints
        /// an error with the usage text, and the loop continues. The result is 1 if any file failed
        /// and 0 otherwise, including for an empty array.
        /// </summary>
        private static int InstallDevices(string[] stDeviceFiles)
        {
            int nErrorCount = 0;

            // Sources[0] is the source that every device install, import and removal in this class
            // targets.
            DeviceObject.IRepositorySource src = DeviceRepository.Sources[0]; // get system repository

            foreach (string dev in stDeviceFiles)
            {
                try
                {
                    DeviceRepository.ImportDevice(dev, src);
                    System.Console.WriteLine("Device installed: {0}", dev);
                }
                catch (Exception ex)
                {
                    Error(string.Format("Could not import device {0}: {1}", dev, ex.Message));
                    nErrorCount = 1;
                }
            }

            return nErrorCount;
        }

        /// <summary>
        /// Imports each file through a converter. A new converter is made from the factory for
        /// every file, custom parameters are applied, the file is converted, and each resulting
        /// description is imported into the first device source. A converter that cannot be created
        /// ends the whole run with 1; per-file problems set the result to 1, and processing moves
        /// on to the next file.
        /// </summary>
        private static int ImportDevices(CommandLine cmdLine, Guid deviceDescriptionConverterFactoryGuid)
        {
            string[] stDeviceFiles = cmdLine.Subjects;
            int nErrorCount = 0;

            foreach (string dev in stDeviceFiles)
            {
                IDeviceDescriptionConverter converter = null;
                try
                {
                    // CreateInstance receives the factory GUID from --converter, and the factory
                    // then creates the converter.
                    IDeviceDescriptionConverterFactory factory = ComponentManager.Singleton.CreateInstance<IDeviceDescriptionConverterFactory>(deviceDescriptionConverterFactoryGuid);
                    Debug.Assert(factory != null);
                    converter = factory.Create();
                }
                catch (Exception ex)
                {
                    Error(string.Format("Could not create the device description converter '{0}': {1}", deviceDescriptionConverterFactoryGuid, ex.Message));
                    return 1;
                }
                if (converter == null)
                {
                    Error(string.Format("Could not create the device description converter '{0}'", deviceDescriptionConverterFactoryGuid));
                    return 1;
                }

                string parameters = cmdLine.GetOptionValue("parameters");
                ICustomParametersReceiver customParameterReceiver = converter as ICustomParametersReceiver;
                try
                {
                    // Parameters are optional. When they are given, ApplyCustomParameters returns
                    // false for a converter that is not an ICustomParametersReceiver or that
                    // declines them, and this file is skipped.
                    if (!String.IsNullOrEmpty(parameters) && !ApplyCustomParameters(customParameterReceiver, parameters))
                    {
                        Error("Converter does not accept custom paramters list !");
                        nErrorCount = 1;
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    Error(string.Format("Error when setting custom paramters list : {0}", ex.Message));
                    nErrorCount = 1;
                    continue;
                }
                
                bool bSucceed;
                // The file stays open until the converter has given its descriptions: a converter
                // may read it only then.
                System.IO.FileStream fs = null;

                try
                {
                    fs = System.IO.File.OpenRead(dev);
                    // Import receives both the open stream and the file path.
                    bSucceed = converter.Import(fs, dev);
                }
                catch (Exception ex)
                {
                    // On failure the stream is closed here, because continue skips the close at
                    // the end of the loop body.
                    if (fs != null)
                        fs.Close();
                    Error(string.Format("Could not import device file '{0}': {1}", dev, ex.Message));
                    nErrorCount = 1;
                    continue;
                }

                if (!bSucceed)
                {
                    Error(string.Format("Could not import device file '{0}'", dev));
                    nErrorCount = 1;
                }
                else
                {
                    // Each description is written into a memory stream and rewound to position 0
                    // so ImportDevice reads it from the start. It is imported with the source
                    // file's directory passed along.
                    for (int i = 0; i < converter.DeviceDescriptionCount; i++)
                    {
                        try
                        {
                            System.IO.MemoryStream ms = new System.IO.MemoryStream();
                            converter.GetDeviceDescription(i, ms);
                            ms.Position = 0;

                            string stDirectory = Path.GetDirectoryName(dev);
                            DeviceRepository.ImportDevice(ms, DeviceRepository.Sources[0], stDirectory);
                            ms.Close();
                        }
                        catch (Exception ex)
                        {
                            Error(string.Format("Could not import device file '{0}': {1}", dev, ex.Message));
                            nErrorCount = 1;
                        }
                    }
                    // nErrorCount covers the whole run, so after one earlier failure no later file
                    // prints the success line.
                    if (nErrorCount == 0)
                        System.Console.WriteLine("Device imported: {0}", dev);
                }
                fs.Close();
            }

            return nErrorCount;
        }

        /// <summary>
        /// Turns 'key1=value1;key2=value2' into a dictionary and hands it to the receiver. Example:
        /// 'Mode=1;Speed=fast' gives Mode mapped to 1 and Speed to fast. Every ';' segment,
        /// including an empty one after a trailing ';', must split into exactly two parts on '=';
        /// otherwise an exception is thrown. A repeated key also throws from Dictionary.Add. A null
        /// receiver or empty text returns false.
        /// </summary>
        private static bool ApplyCustomParameters(ICustomParametersReceiver parametersReceiver, string stParameters)
        {
            if(parametersReceiver != null && !String.IsNullOrEmpty(stParameters))
            {
                // Split the complete ';' seperated string up into to a dictionary list
                Dictionary<string,string> parametersList = new Dictionary<string,string>();

                string[] arrParas = stParameters.Split(new char[] {';'});

                foreach(string valuePair in arrParas)
                {
                    string[] paramValue = valuePair.Split(new char[] {'='});

                    if(paramValue != null && paramValue.Length == 2)
                    {
                        string key = paramValue[0];
                        string value = paramValue[1];

                        parametersList.Add(key, value);
                    }
                    else
                    {
                        throw new Exception("Invalid parameter format !");
                    }
                }

                return parametersReceiver.ApplyCustomParameters(parametersList);
            }

            return false;
        }

        /// <summary>
        /// Removes one device from the first device source. The type text must parse as Int32; a
        /// parse or removal failure prints the error with the usage text and returns 1.
        /// </summary>
        static int UninstallDevice(string stType, string stId, string stVersion)
        {
            try
            {
                DeviceObject.IRepositorySource src = DeviceRepository.Sources[0];
                // Int32.Parse throws for non-numeric type text; the catch below reports it like
                // any other failure.
                int nType = Int32.Parse(stType);
                IDeviceIdentification idDevice = DeviceRepository.CreateDeviceIdentification(nType, stId, stVersion);

                DeviceRepository.RemoveDevice(idDevice, src);
                return 0;
            }
            catch (Exception ex)
            {
                Error(string.Format("Could not uninstall device {0}: {1}", stId, ex.Message));
                return 1;
            }
        }

        /// <summary>
        /// Collects every *.devdesc.xml below the folder and installs them through InstallDevices;
        /// a folder that cannot be listed returns 1.
        /// </summary>
        static int InstallDevicesRecurs(string stFolder)
        {
            try
            {
                return InstallDevices(Directory.GetFiles(stFolder, "*.devdesc.xml", SearchOption.AllDirectories));
            }
            catch (Exception ex)
            {
                Error(string.Format("Error during installation of devices: {0}", ex.Message));
                return 1;
            }
        }
        #endregion

        #endregion

        #endregion


        /// <summary>
        /// Computes the smallest set of library folders to deliver. Listed libraries are installed
        /// into a temporary repository. Required libraries are then gathered from the listed ones
        /// and from the placeholder file, resolver list, library profile, visualization profiles
        /// and device descriptions. A depth-first walk adds their dependencies, and the original
        /// list lines of all required libraries are written. Non-fatal problems set
        /// exceptionOccured, which leads to an exception after the output is written and the
        /// temporary repository removed. The return value is 1 when some library failed to install
        /// and 0 otherwise.
        /// </summary>
        private static int DoCalculateReducedListOfLibraries(string stListOfLibrariesOriginal,
                                                            string stLibraryPath,
                                                            string stPlaceholderXml,
                                                            string stResolverListOfLibraries,
                                                            string stListOfLibrariesReduced,
                                                            string stDeviceRepository,
                                                            string stDependenciesLog,
                                                            string stLibrariesProfile,
                                                            string stVisuRepository,
                                                            string stLibrariesToBeIgnored)
        {
            int errorCode = 0;
            bool exceptionOccured = false;
            // The optional inputs arrive as empty strings when not given, and Equals(string.Empty)
            // turns that into the skip decisions.
            bool bcheckDevices = !stDeviceRepository.Equals(string.Empty);
            bool bWriteDependecyLog = !stDependenciesLog.Equals(string.Empty);
            // Same temporary-folder technique as InstallVisuElements: the unique temporary file is
            // replaced by a directory of the same name.
            string stSourceRepoPath = Path.GetTempFileName();
            File.Delete(stSourceRepoPath);
            Directory.CreateDirectory(stSourceRepoPath);
            IManagedLibraryRepository sourceLibRepo = null;
            StreamWriter wrDependencyLog = null;

            // The log is created only when a path was given.
            if (bWriteDependecyLog)
                wrDependencyLog = File.CreateText(stDependenciesLog);

            List<String> ignoredLibs = new List<string>();

            // Ignore-list entries are trimmed lines, skipping blank lines and apostrophe comments.
            // An entry is either a library title such as 'Util' or a placeholder in brackets such
            // as '[MyPlaceholder]'. A missing file is flagged, but the run continues.
            if (!stLibrariesToBeIgnored.Equals(string.Empty))
            {
                if (File.Exists(stLibrariesToBeIgnored))
                {
                    foreach (string line in File.ReadAllLines(stLibrariesToBeIgnored))
                    {
                        if (!line.StartsWith("'") && !line.Trim().Length.Equals(0))
                            ignoredLibs.Add(line.Trim());
                    }
                }
                else
                {
                    Console.WriteLine(string.Format("{0}: The file for the libraries to be ignored was not found: {1}", DateTime.Now, stLibrariesToBeIgnored));
                    exceptionOccured = true;
                }
            }

            try
            {
                //First create a temporary library repo to work on
                sourceLibRepo = ManagedLibraryMgr.InsertRepository(0, stSourceRepoPath, "Temporary repository");

                // The temporary repository, inserted at index 0 just above, skips browser cache
                // updates when it supports IManagedLibraryRepository5. It is removed together with
                // its contents in the finally block.
                if (sourceLibRepo is IManagedLibraryRepository5)
                    ((IManagedLibraryRepository5)sourceLibRepo).OmitUpdateLibraryBrowserCache = true;

                //Install all libraries from the list and keeping track which library maps to which path
                Console.WriteLine(string.Format("{0} Install all libraries", DateTime.Now));

                // When the library folder has tags, branches and trunk subfolders, each list line
                // is looked up under tags, then branches\CurrentDeliveryVersion, then trunk, and
                // the first root holding library files wins. Otherwise only the folder itself is
                // searched.
                bool bTags = Directory.Exists(Path.Combine(stLibraryPath, "tags")) && Directory.Exists(Path.Combine(stLibraryPath, "branches")) && Directory.Exists(Path.Combine(stLibraryPath, "trunk"));
                Dictionary<string, string> mapLibVersionToPath = new Dictionary<string, string>();
                Dictionary<string, object> mapInstalledLibraries = new Dictionary<string, object>();
                string[] arrayListOfLibs = File.ReadAllLines(stListOfLibrariesOriginal);
                string[] paths = null;
                if (bTags)
                    paths = new string[] { Path.Combine(stLibraryPath, "tags"), Path.Combine(stLibraryPath, "branches\\CurrentDeliveryVersion"), Path.Combine(stLibraryPath, "trunk") };
                else
                    paths = new string[] { stLibraryPath };

                //First install all libraries from the given input list
                //and save a mapping from the library name to the corresponding path
                foreach (string line in arrayListOfLibs)
                {
                    if (!(line.StartsWith("'") || line.Trim().Length.Equals(0)))
                    {
                        string[] libDirectories = FindLibraryInDirectories(line.Trim(), paths);
                        if (libDirectories == null || libDirectories.Length == 0)
                        {
                            exceptionOccured = true;
                        }
                        else
                        {
                            foreach (string libPath in libDirectories)
                            {
                                try
                                {
                                    IManagedLibrary newLib = ManagedLibraryMgr.InstallLibrary(sourceLibRepo, libPath, true);
                                    Console.WriteLine("Installing library '{0}'", libPath);
                                    //Set mapping from lib name to path
                                    mapLibVersionToPath[newLib.DisplayName.ToUpperInvariant()] = line;
                                    mapInstalledLibraries[String.Format("{0}, * ({1})", newLib.Title, newLib.Company)] = null;
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine("Exception message: {0}", ex.Message);
                                    Console.WriteLine("The following library was not installed: {0}", libPath);
                                    // Install failures set the return value to 1 and do not stop
                                    // the loop.
                                    errorCode = 1;
                                }
                            }
                        }
                    }
                }

                //Clear cached newest library attribute values, otherwise all newest versions are evaluated by install library
                IDictionary<string, Version> dict = sourceLibRepo.GetType().BaseType.GetField("_cachedNewestVersions", System.Reflection.BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sourceLibRepo) as IDictionary<string, Version>;
                // The cache is a private instance field of the repository's base type, read
                // through reflection just above and emptied here.
                dict.Clear();

                Console.WriteLine(String.Format("{0} Evaluate new versions of installed libraries", DateTime.Now));
                
                
                //List of libraries to be checked it resolves the newest versions
                Dictionary<string, object> requirlibVersionNumbers = new Dictionary<string, object>();
                // Each 'Title, * (Company)' key is resolved to the newest installed version, which
                // seeds the required set unless the title is on the ignore list. The title is the
                // display name up to its first comma.
                foreach (string libDisplayName in mapInstalledLibraries.Keys)
                {
                    IManagedLibrary lib = ManagedLibraryMgr.GetLibrary(sourceLibRepo, libDisplayName);
                    if (lib != null)
                    {
                        if (!ignoredLibs.Contains(lib.DisplayName.Substring(0, lib.DisplayName.IndexOf(","))))
                            requirlibVersionNumbers[lib.DisplayName] = null;
                    }
                }

                Console.WriteLine(String.Format("{0} Parse placeholder.xml", DateTime.Now));
                // Each setting under the placeholder-libraries section gives a placeholder name
                // (the setting's name attribute) and its library (the value text). Leading or
                // trailing spaces in either are reported and flagged, but the entry is still
                // processed.
                if (!string.IsNullOrEmpty(stPlaceholderXml))
                {
                    if (File.Exists(stPlaceholderXml))
                    {
                        try
                        {
                            XmlDocument xdpx = new XmlDocument();
                            xdpx.Load(stPlaceholderXml);
                            XmlNamespaceManager nsmgrpx = new XmlNamespaceManager(xdpx.NameTable);
                            nsmgrpx.AddNamespace("ts", "http://www.vendor.example/schemas/Placeholders-0.1.xsd");
                            foreach (XmlElement xeCategory in xdpx.DocumentElement.SelectNodes("ts:section[@name='library-management']/ts:section[@name='placeholder-libraries']/ts:setting/ts:value", nsmgrpx))
                            {
                                string stPlaceholder = xeCategory.ParentNode.Attributes["name"].Value;
                                string stLibrary = xeCategory.InnerText;
                                if (stLibrary.StartsWith(" "))
                                {
                                    Console.WriteLine(string.Format("The resolution of the placeholder \"{0}\" defined in the placeholder.xml starts with a space: \"{1}\".", stPlaceholder, stLibrary));
                                    exceptionOccured = true;
                                }
                                else if (stLibrary.EndsWith(" "))
                                {
                                    Console.WriteLine(string.Format("The resolution of the placeholder \"{0}\" defined in the placeholder.xml ends with a space: \"{1}\".", stPlaceholder, stLibrary));
                                    exceptionOccured = true;
                                }

                                if (stPlaceholder.StartsWith(" "))
                                {
                                    Console.WriteLine(string.Format("The placeholder \"{0}\" defined by the placeholder.xml starts with a space.",stPlaceholder));
                                    exceptionOccured = true;
                                }
                                else if (stPlaceholder.EndsWith(" "))
                                {
                                    Console.WriteLine(string.Format("The placeholder \"{0}\" defined by the placeholder.xml ends with a space.", stPlaceholder));
                                    exceptionOccured = true;
                                }
                                
                                

                                // The placeholder is skipped when '[name]' is on the ignore list,
                                // and so is the library when its title up to the first comma is.
                                // Otherwise the library must exist in the temporary repository. A
                                // resolution without a comma makes Substring throw, and the catch
                                // below reports it as a parse error of the whole file.
                                if (ignoredLibs.Contains("[" + stPlaceholder + "]"))
                                {
                                    if (bWriteDependecyLog)
                                        wrDependencyLog.WriteLine("The Placeholder.xml files requires the library " + stLibrary + ". The dependecy is not checked because the placeholder is in the libraries to be ignored list.");
                                }
                                else if (ignoredLibs.Contains(stLibrary.Substring(0, stLibrary.IndexOf(','))))
                                {
                                    if (bWriteDependecyLog)
                                        wrDependencyLog.WriteLine("The Placeholder.xml files requires the library " + stLibrary + ". The dependecy is not checked because the library name is in the libraries to be ignored list.");
                                }
                                else
                                {
                                    // GetLibrary looks the text up in the temporary repository
                                    // only.
                                    IManagedLibrary lib = ManagedLibraryMgr.GetLibrary(sourceLibRepo, stLibrary);
                                    if (lib != null)
                                    {
                                        if (bWriteDependecyLog)
                                            wrDependencyLog.WriteLine("The Placeholder.xml files requires the library " + lib.DisplayName);
                                        requirlibVersionNumbers[lib.DisplayName] = null;
                                    }
                                    else
                                    {
                                        Console.WriteLine("The following library required by the placeholder list was not found : " + stLibrary);
                                        exceptionOccured = true;
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Error while parsing placeholder file " + e.ToString());
                            exceptionOccured = true;
                        }
                    }
                    else
                    {
                        Console.WriteLine("The file " + stPlaceholderXml + " for the placeholder list was not found.");
                        exceptionOccured = true;
                    }
                }

                Console.WriteLine(String.Format("{0} Parse libraries.xml from RepositoryElementsResovler", DateTime.Now));
                if (!string.IsNullOrEmpty(stResolverListOfLibraries))
                {
                    if (File.Exists(stResolverListOfLibraries))
                    {
                        try
                        {
                            XmlDocument xdlib = new XmlDocument();
                            xdlib.Load(stResolverListOfLibraries);
                            // Each Library element of the resolver list names a library through
                            // its libname, version and vendor attributes, combined as 'libname,
                            // version (vendor)'. Every one must be found; no ignore list applies
                            // here.
                            foreach (XmlElement xeLibrary in xdlib.DocumentElement.SelectNodes("Library"))
                            {
                                StringBuilder sb = new StringBuilder();
                                sb.Append(xeLibrary.GetAttribute("libname"));
                                sb.Append(", ");
                                sb.Append(xeLibrary.GetAttribute("version"));
                                sb.Append(" (");
                                sb.Append(xeLibrary.GetAttribute("vendor"));
                                sb.Append(")");
                                IManagedLibrary lib = ManagedLibraryMgr.GetLibrary(sourceLibRepo, sb.ToString());
                                if (lib != null)
                                {
                                    if (bWriteDependecyLog)
                                        wrDependencyLog.WriteLine("Libraries.xml file requires the library " + lib.DisplayName);
                                    requirlibVersionNumbers[lib.DisplayName] = null;
                                }
                                else
                                {
                                    Console.WriteLine("The following library required by the Repository Element Resolver library list was not found : " + sb.ToString());
                                    exceptionOccured = true;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Error while parsing Repository Element Resolver library list " + e.ToString());
                            exceptionOccured = true;
                        }
                    }
                    else
                    {
                        Console.WriteLine("The file " + stResolverListOfLibraries + " for the Repository Element Resolver library list was not found.");
                        exceptionOccured = true;
                    }
                }

                Console.WriteLine(String.Format("{0} Parse library profile", DateTime.Now));
                if (!string.IsNullOrEmpty(stLibrariesProfile))
                {
                    if (File.Exists(stLibrariesProfile))
                    {
                        try
                        {
                            XmlDocument xdliblispro = new XmlDocument();
                            xdliblispro.Load(stLibrariesProfile);

                            // Each Resolution element's text is a library name. A missing library
                            // is excused when its PlaceholderName attribute in brackets, or its
                            // title, is on the ignore list; otherwise it is flagged.
                            foreach (XmlElement xeResolution in xdliblispro.DocumentElement.SelectNodes("Resolution"))
                            {
                                IManagedLibrary lib = ManagedLibraryMgr.GetLibrary(sourceLibRepo, xeResolution.InnerText);
                                if (lib != null)
                                {
                                    if (bWriteDependecyLog)
                                        wrDependencyLog.WriteLine("The libraryprofile file requires the library " + lib.DisplayName);
                                    requirlibVersionNumbers[lib.DisplayName] = null;
                                }
                                else
                                {
                                    string placeholderName = xeResolution.GetAttribute("PlaceholderName");

                                    StringBuilder sb = new StringBuilder();
                                    sb.Append("The libraryprofile file requires the library \"");
                                    sb.Append(xeResolution.InnerText);
                                    if (ignoredLibs.Contains("[" + placeholderName + "]"))
                                    {
                                        if (bWriteDependecyLog)
                                        {
                                            sb.Append("\". The dependecy is not checked because the placeholder is in the libraries to be ignored list.");
                                            wrDependencyLog.WriteLine(sb.ToString());
                                        }

                                    }
                                    else if (ignoredLibs.Contains(xeResolution.InnerText.Substring(0, xeResolution.InnerText.IndexOf(','))))
                                    {
                                        if (bWriteDependecyLog)
                                        {
                                            sb.Append("\". The dependecy is not checked because the library is in the libraries to be ignored list.");
                                            wrDependencyLog.WriteLine(sb.ToString());
                                        }
                                    }
                                    else
                                    {
                                        Console.WriteLine("The following library required by the library profile was not found : " + xeResolution.InnerText);
                                        exceptionOccured = true;
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Error while parsing library profile list " + e.ToString());
                            exceptionOccured = true;
                        }
                    }
                    else
                    {
                        Console.WriteLine("The file " + stLibrariesProfile + " for the library profile was not found.");
                        exceptionOccured = true;
                    }
                }

                Console.WriteLine(String.Format("{0} Parse visu profiles", DateTime.Now));
                if (!string.IsNullOrEmpty(stVisuRepository))
                {
                    // A visual element source with a fixed name is pointed at the given folder to
                    // read its profiles. Any earlier source with that name is removed first, and
                    // this one is removed again afterwards, both times with the destroy flag
                    // false.
                    if (Directory.Exists(stVisuRepository))
                    {
                        //remove old visu repo if exists
                        for (int i = 0; i < VisualElementRepository.Sources.Count; i++)
                        {
                            if (VisualElementRepository.Sources[i].Name.Equals("Reptool_CreateReducedList"))
                            {
                                VisualElementRepository.Sources.RemoveRepositorySource(VisualElementRepository.Sources[i], false);
                                break;
                            }
                        }
                        //create new visu repo
                        VisualElementRepository.Sources.AddRepositorySource("Reptool_CreateReducedList", stVisuRepository, false);
                        IRepositorySource2 reposSrc = FindVisualRepositorySource("Reptool_CreateReducedList");
                        // An empty profile list is flagged but does not stop the run.
                        if (reposSrc.AvailableProfiles.Length == 0)
                        {
                            Console.WriteLine("No visual elements were found in the repository, might be the format info file is missing in the repository.");
                            exceptionOccured = true;
                        }
                        //iterate throw the profiles
                        foreach (IRepositoryProfile reposProfile in reposSrc.AvailableProfiles)
                        {
                            // Every library a profile uses is rebuilt as 'Title, Version
                            // (Company)' and must exist in the temporary repository.
                            foreach (IVisualizationLibrary vislib in reposProfile.Profile.Libraries)
                            {
                                StringBuilder sb = new StringBuilder();
                                sb.Append(vislib.Title);
                                sb.Append(", ");
                                sb.Append(vislib.Version);
                                sb.Append(" (");
                                sb.Append(vislib.Company);
                                sb.Append(")");
                                IManagedLibrary lib = ManagedLibraryMgr.GetLibrary(sourceLibRepo, sb.ToString());
                                if (lib != null)
                                {
                                    if (bWriteDependecyLog)
                                        wrDependencyLog.WriteLine("The visu profile " + reposProfile.Profile.Name + " requires the library " + lib.DisplayName);
                                    requirlibVersionNumbers[lib.DisplayName] = null;
                                }
                                else
                                {
                                    Console.WriteLine("The following library required by the visu profile " + reposProfile.Profile.Name + " was not found : " + sb.ToString());
                                    exceptionOccured = true;
                                }
                            }
                        }
                        //remove the temporary visu repo again
                        VisualElementRepository.Sources.RemoveRepositorySource(reposSrc, false);
                    }
                    else
                    {
                        Console.WriteLine("The directory " + stVisuRepository + " for the visu element repository was not found.");
                        exceptionOccured = true;
                    }
                }

                if (bcheckDevices)
                {
                    Console.WriteLine(String.Format("{0} Check devices for required libraries", DateTime.Now));

                    if (Directory.Exists(stDeviceRepository))
                    {
                        try
                        {
                            // Every device.xml below the folder is read. Name, version and vendor
                            // found so far are used in the messages, while RequiredLib elements
                            // and the placeholder-libraries section add requirements.
                            foreach (string libPath in System.IO.Directory.GetFiles(stDeviceRepository, "device.xml", System.IO.SearchOption.AllDirectories))
                            {
                                string str = libPath.Replace('/', '\\');
                                XmlReaderSettings zeroSettings = new XmlReaderSettings();
                                zeroSettings.ValidationType = ValidationType.None;
                                // Validation is switched off, and the reader is closed at the end
                                // of each file.
                                XmlReader xxx = XmlReader.Create(str, zeroSettings);
                                string sDeviceId;
                                string sDeviceVersion = "";
                                string stDeviceName = "";
                                string stVendor = "";

                                while (xxx.Read())
                                {
                                    if (xxx.NodeType == XmlNodeType.Element && xxx.Name == "DeviceIdentification")
                                    {
                                        // The reads follow document order: after
                                        // DeviceIdentification the next Version element gives the
                                        // device version, and after DeviceInfo the next Name and
                                        // Vendor give the name and vendor.
                                        if (xxx.ReadToDescendant("Type"))
                                            sDeviceId = xxx.ReadString();
                                        if (xxx.ReadToFollowing("Id"))
                                            sDeviceId = xxx.ReadString();
                                        if (xxx.ReadToFollowing("Version"))
                                            sDeviceVersion = xxx.ReadString();
                                    }
                                    else if (xxx.NodeType == XmlNodeType.Element && xxx.Name == "DeviceInfo")
                                    {
                                        if (xxx.ReadToDescendant("Name"))
                                            stDeviceName = xxx.ReadString();
                                        if (xxx.ReadToFollowing("Vendor"))
                                            stVendor = xxx.ReadString();
                                    }
                                    else if (xxx.NodeType == XmlNodeType.Element && xxx.Name == "RequiredLib")
                                    {
                                        string stRequiredVersion = "";
                                        string stRequiredLibrary = "";
                                        string stRequiredVendor = "";
                                        string stPlaceholderLib = "";
                                        // Attributes are read by name in any order, and missing
                                        // ones stay empty.
                                        while (xxx.MoveToNextAttribute())
                                        {
                                            if (xxx.Name == "identifier")
                                            { string stRequiredIdentifier = xxx.Value; }
                                            else if (xxx.Name == "libname")
                                            { stRequiredLibrary = xxx.Value; }
                                            else if (xxx.Name == "vendor")
                                            { stRequiredVendor = xxx.Value; }
                                            else if (xxx.Name == "version")
                                            { stRequiredVersion = xxx.Value; }
                                            else if (xxx.Name == "placeholderlib")
                                            { stPlaceholderLib = xxx.Value; }
                                        }
                                        string stRequiredLibraryText = stRequiredLibrary + ", " + stRequiredVersion + " (" + stRequiredVendor + ")";
                                        if (!stPlaceholderLib.Equals(string.Empty))
                                        {
                                            StringBuilder sb = new StringBuilder();
                                            sb.Append("The device \"");
                                            sb.Append(stDeviceName);
                                            sb.Append(", ");
                                            sb.Append(sDeviceVersion);
                                            sb.Append(" (");
                                            sb.Append(stVendor);
                                            sb.Append(")\" requires as default resolution the library \"");
                                            sb.Append(stRequiredLibraryText);
                                            sb.Append("\". The default resolution is ignored.");
                                            wrDependencyLog.WriteLine(sb.ToString());
                                        }
                                        else
                                        {
                                            requirlibVersionNumbers[stRequiredLibraryText] = null;
                                            if (bWriteDependecyLog)
                                            {
                                                StringBuilder sb = new StringBuilder();
                                                sb.Append("The device \"");
                                                sb.Append(stDeviceName);
                                                sb.Append(", ");
                                                sb.Append(sDeviceVersion);
                                                sb.Append(" (");
                                                sb.Append(stVendor);
                                                sb.Append(")\" requires the library \"");
                                                sb.Append(stRequiredLibraryText);
                                                sb.Append("\"");
                                                wrDependencyLog.WriteLine(sb.ToString());
                                            }
                                        }
                                    }
                                    else if (xxx.NodeType == XmlNodeType.Element && xxx.Name == "ts:section" && xxx.GetAttribute("name") == "placeholder-libraries")
                                    {
                                        // Inside the placeholder section, each setting's name and
                                        // value text form a placeholder resolution, checked
                                        // against the ignore list as for the placeholder file. An
                                        // empty value is flagged as an error.
                                        XmlReader xrPlaceholder = xxx.ReadSubtree();
                                        string stPlaceholderName = "";
                                        string stPlaceholderResolution = "";

                                        while (xrPlaceholder.ReadToFollowing("ts:setting"))
                                        {
                                            stPlaceholderName = xrPlaceholder.GetAttribute("name");
                                            xrPlaceholder.ReadToDescendant("ts:value");
                                            stPlaceholderResolution = xrPlaceholder.ReadString();
                                            if (stPlaceholderResolution.Equals(string.Empty))
                                            {
                                                Console.WriteLine("Error: The device " + stDeviceName + " version " + sDeviceVersion + " with the path " + str + " has an empty placeholder section for the placeholder " + stPlaceholderName + ".");
                                                exceptionOccured = true;
                                            }
                                            else
                                            {
                                                StringBuilder sb1 = new StringBuilder();
                                                sb1.Append("The device \"");
                                                sb1.Append(stDeviceName);
                                                sb1.Append(", ");
                                                sb1.Append(sDeviceVersion);
                                                sb1.Append(" (");
                                                sb1.Append(stVendor);
                                                sb1.Append(")\" ");
                                                if (ignoredLibs.Contains("[" + stPlaceholderName + "]"))
                                                {
                                                    if (bWriteDependecyLog)
                                                    {
                                                        sb1.Append("requires the library \"");
                                                        sb1.Append(stPlaceholderResolution);
                                                        sb1.Append("\". The dependecy is not checked because the placeholder is in the libraries to be ignored list.");
                                                        wrDependencyLog.WriteLine(sb1.ToString());
                                                    }

                                                }
                                                else if (ignoredLibs.Contains(stPlaceholderResolution.Substring(0, stPlaceholderResolution.IndexOf(','))))
                                                {
                                                    if (bWriteDependecyLog)
                                                    {
                                                        sb1.Append("requires the library \"");
                                                        sb1.Append(stPlaceholderResolution);
                                                        sb1.Append("\". The dependecy is not checked because the library is in the libraries to be ignored list.");
                                                        wrDependencyLog.WriteLine(sb1.ToString());
                                                    }
                                                }
                                                else
                                                {
                                                    requirlibVersionNumbers[stPlaceholderResolution] = null;
                                                    if (bWriteDependecyLog)
                                                    {
                                                        sb1.Append("requires the library \"");
                                                        sb1.Append(stPlaceholderResolution);
                                                        sb1.Append("\"");
                                                        wrDependencyLog.WriteLine(sb1.ToString());
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                xxx.Close();
                            }
                        }

                        catch (Exception ex)
                        {
                            Console.WriteLine("Exception while parsing device repository: " + ex.Message);
                            exceptionOccured = true;
                        }
                    }
                    else
                    {
                        Console.WriteLine("The directory " + stDeviceRepository + " for the device repository was not found.");
                        exceptionOccured = true;
                    }

                }


                Console.WriteLine(String.Format("{0} Determine default resolution with temporary project", DateTime.Now));
                //Determine all placeholder default resolutions
                string resolverProjRepoPath = Path.GetTempFileName();
                string resolverProjPath = "Temp.project";
                File.Delete(resolverProjRepoPath);
                Directory.CreateDirectory(resolverProjRepoPath);
                // The temporary primary project hosts a library manager object so libraries can be
                // loaded and their dependencies, including placeholder default resolutions,
                // listed.
                IProject pro = Engine.Projects.CreateProject (resolverProjRepoPath,
                                                    resolverProjPath,
                                                    ProjectAttributes.Primary,
                                                    ProjectAttributes.ProvidesLanguageModel);

                try
                {
                    //First prepare Lib Man
                    ILibManObject libMan = ComponentManager.Singleton.CreateInstance<ILibManObject>(GUID_LIBMANOBJECT);
                    // The library manager is added at the top level of the project, with
                    // Guid.Empty as parent.
                    ObjectMgr.AddObject(pro.Handle, Guid.Empty, GUID_LIBMANOBJECT, libMan, "Library Manager", -1);

                    // Depth-first walk: the stack starts with every required name, and the visited
                    // set makes each name load at most once, so dependency cycles end. Example:
                    // required 'A, 1.0 (V)' depends on 'B, * (V)'; B's newest version is loaded
                    // next, and its dependencies are pushed in turn.
                    Stack<string> accessQueue = new Stack<string>(requirlibVersionNumbers.Keys);
                    Dictionary<string, object> visited = new Dictionary<string, object>();

                    //Do a depth-first search starting at the current requirments to find all necessary libs determine dependecies
                    while (accessQueue.Count > 0)
                    {
                        string nextReq = accessQueue.Pop();
                        if (visited.ContainsKey(nextReq))
                            continue;
                        visited[nextReq] = null;

                        // Names containing '*' are resolved here to the newest version in the
                        // temporary repository.
                        IManagedLibrary reqLib = ManagedLibraryMgr.GetLibrary(sourceLibRepo, nextReq);
                        if (reqLib == null)
                        {
                            Console.WriteLine("The following library required by another library was not found : " + nextReq);
                            exceptionOccured = true;
                        }
                        else
                        {
                            // Each library is added to the manager only while its dependencies are
                            // read, then released and removed, so the manager holds one item at a
                            // time.
                            int index = libMan.Add(libMan.CreateManagedLibManItem(reqLib));
                            IManagedLibManItem libMgrItem = (IManagedLibManItem)libMan[index];
                            libMgrItem.Load();
                            foreach (ILibManItem dependency in libMgrItem.GetDependencies())
                            {
                                string stResolution;
                                if (dependency is IPlaceholderLibManItem)
                                {
                                    stResolution = ((IPlaceholderLibManItem)dependency).DefaultResolution;
                                }
                                else
                                {
                                    stResolution = dependency.Name;
                                }

                                // Dependencies whose title is ignored are neither followed nor
                                // recorded. A resolution without a comma makes Substring throw,
                                // which ends the walk through the catch below and sets the error
                                // flag.
                                if (ignoredLibs.Contains(stResolution.Substring(0, stResolution.IndexOf(","))))
                                {
                                    Console.WriteLine(String.Format("The library \"{0}\" requires the library \"{1}\", this lib is listed on the list of libraries to be ignored and therefore not checked.", nextReq, stResolution));
                                    continue;
                                }

                                accessQueue.Push(stResolution);
                                // Every followed dependency joins the required set, including '*'
                                // names, which the output step checks but does not write.
                                requirlibVersionNumbers[stResolution] = null;
                                if (bWriteDependecyLog)
                                {
                                    StringBuilder sb = new StringBuilder();
                                    sb.Append("The library \"");
                                    sb.Append(nextReq);
                                    sb.Append("\" requires the library \"");
                                    sb.Append(stResolution);
                                    sb.Append("\"");
                                    if (dependency is IPlaceholderLibManItem)
                                    {
                                        sb.Append(" as default resolution of the placeholder \"");
                                        sb.Append(((IPlaceholderLibManItem)dependency).PlaceholderName);
                                        sb.Append("\"");
                                    }
                                    wrDependencyLog.WriteLine(sb.ToString());
                                }
                            }
                            libMgrItem.Release();
                            libMan.RemoveAt(index);
                        }
                    }
                }
                catch (Exception ex)
                {
                    exceptionOccured = true;
                    Console.WriteLine("Error: Exception during determining default resolution of placeholder libs.");
                    Console.WriteLine(ex.Message);
                }
                finally
                {
                    if (pro != null)
                    pro.Close();
                }

                //According to R_D by default the temp folder is cleared on system start,
                //so deleting the files should not be necessary
                try
                {
                    // A failed delete of the temporary project folder is only a warning.
                    Directory.Delete(resolverProjRepoPath, true);
                }
                catch(Exception ex)
                {
                    Console.WriteLine("Warning: Deleting temporary folder " + resolverProjRepoPath + " failed. " + ex.Message);
                }
                // The output is written even when problems were flagged. Its header lines start
                // with an apostrophe, the comment marker that the list readers skip.
                using (StreamWriter sw = File.CreateText(stListOfLibrariesReduced))
                {
                    sw.WriteLine("' This list has been automatically generated by RepTool.");
                    sw.WriteLine("' It contains the minimal set of libraries to be delivered to the customer.");
                    sw.WriteLine("' Original ListOfLibraries.txt was: " + stListOfLibrariesOriginal);
                    sw.WriteLine("' Original Placeholder.xml was: " + stPlaceholderXml);
                    sw.WriteLine("'");

                    //Write output paths        
                    List<string> outputPaths = new List<string>();
                    foreach (string lib in requirlibVersionNumbers.Keys)
                    {
                        // For a '*' name, the output step only checks that a newest version
                        // resolves; no line is written for it.
                        if (lib.Contains("*"))
                        {
                            if (ManagedLibraryMgr.GetLibrary(sourceLibRepo, lib) == null)
                            {
                                Console.WriteLine("Error: No newest version for library " + lib + " was found.");
                                exceptionOccured = true;
                            }
                            continue;
                        }

                        string s;
                        // Concrete names are mapped back through the upper-cased display name to
                        // the list line they were installed from; a name that was not installed
                        // from the list is flagged.
                        if (mapLibVersionToPath.TryGetValue(lib.ToUpperInvariant(), out s))
                            outputPaths.Add(s);
                        else
                        {
                            exceptionOccured = true;
                            Console.WriteLine("Internal Error: Path to library " + lib + " not avaible.");
                        }
                    }
                    // Several libraries installed from one list line give the same path, so the
                    // paths are sorted ignoring case and equal neighbours removed. Example:
                    // 'Util\1.0', 'Base\2.0', 'Util\1.0' is written as 'Base\2.0', 'Util\1.0'.
                    StringComparer comparer = StringComparer.InvariantCultureIgnoreCase;
                    outputPaths.Sort(comparer);
                    for (int i = outputPaths.Count - 1; i > 0; i--)
                    {
                        if (outputPaths[i].Equals(outputPaths[i - 1]))
                            outputPaths.RemoveAt(i);
                    }
                    foreach (string st in outputPaths)
                    {
                        sw.WriteLine(st);
                    }
                }

            }
            finally
            {
                // Cleanup also runs when an exception escapes: the log is closed and the temporary
                // repository removed together with its contents, and a failed removal is only a
                // warning.
                if (bWriteDependecyLog && wrDependencyLog != null)
                    wrDependencyLog.Close();

                try
                {
                    if (sourceLibRepo != null)
                        ManagedLibraryMgr.RemoveRepository(sourceLibRepo, true);
                }
                catch (Exception)
                {
                    Console.WriteLine("Warning: Deleting temporary library repository \"" + stSourceRepoPath +  "\" failed.");

                }
            }
            // Flagged problems surface only here, after the reduced list has been written, as an
            // exception that CalculateReducedListOfLibraries turns into 255.
            if(exceptionOccured)
                throw new Exception("One or more required libraries can not be found");
            Console.Write(String.Format("{0} Finished CalculateReducedListOfLibraries", DateTime.Now));
            return errorCode;
        }

        /// <summary>
        /// Looks for a list line under each search root in turn. For each root it tries the folder
        /// 'root\line', then 'root\line draft'. It returns all compiled libraries there, or, if
        /// there are none, all *.library files. Example: roots tags and trunk with line 'Util\1.0'
        /// try 'tags\Util\1.0' and 'tags\Util\1.0 draft', then the trunk pair. Exceptions are
        /// printed and the next root is tried; if nothing is found, an error is printed and null
        /// returned.
        /// </summary>
        static private string[] FindLibraryInDirectories(string stLine, string[] astDirectories)
        {
            string stDir = "";
            foreach (string str in astDirectories)
            {
                stDir = Path.Combine(str, stLine.Trim());
                try
                {
                    if (!Directory.Exists(stDir))
                    {
                        stDir = stDir + " draft";
                        if (!Directory.Exists(stDir))
                            continue;
                    }
                    string[] filesComp = Directory.GetFiles(stDir, "*.compiled-library");
                    if (filesComp != null && filesComp.Length != 0)
                    {
                        return filesComp;
                    }
                    else
                    {
                        string[] files = Directory.GetFiles(stDir, "*.library");
                        if (files != null && files.Length != 0)
                            return files;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
            }
            Console.WriteLine("Error: The library '{0}' was not found.", stLine);
            return null;
        }



        static void DoCalculateReducedListOfDevices(string stListOfDevicesOriginal, string stListOfDevicesReduced)
        {
            // First validate input stuff:
            if (stListOfDevicesOriginal.Length == 0 || !File.Exists(stListOfDevicesOriginal))
                throw new System.Exception("File " + stListOfDevicesOriginal + " not found");

            // Now state our Dictionary for reduced list:
            Dictionary<string, ListOfDevicesEntry> redList = new Dictionary<string, ListOfDevicesEntry>();

            // Now read all entries from stListOfDevicesOriginal:
            try
            {
                foreach (string line in File.ReadAllLines(stListOfDevicesOriginal))
                {
                    string tmp = line.Trim();            // Avoid trailing/leading whitespaces
                    // Lines are trimmed first, and comment lines start with ';', unlike the
                    // apostrophe used by the library lists.
                    if (tmp.StartsWith(";") || tmp.Length == 0)
                        continue;
                    ListOfDevicesEntry newLine = new ListOfDevicesEntry(tmp);
                    if (redList.ContainsKey(newLine.DeviceName))
                    {
                        // A CompareTo result of zero or less keeps the entry already stored, so
                        // the first of two equal versions wins.
                        if (newLine.DeviceVersion.CompareTo(redList[newLine.DeviceName].DeviceVersion) <= 0)
                            continue;
                    }
                    redList[newLine.DeviceName] = newLine;
                }
            }
            catch (Exception e)
            {
                // Any parse failure, such as a line without '/' or with an invalid version, aborts
                // the whole run, with the file name added to the message.
                throw new System.Exception("Error parsing file \"" + stListOfDevicesOriginal + "\": " + e.Message);
            }

            // Now write reduced list out:
            try
            {
                // FileMode.Create replaces an existing output file.
                using (System.IO.StreamWriter outputFile = new System.IO.StreamWriter(new FileStream(stListOfDevicesReduced, FileMode.Create, FileAccess.Write), Encoding.Default))
                {
                    // The keys are copied and sorted so the output order does not depend on
                    // dictionary order.
                    List<string> allKeys = new List<string>(redList.Keys);
                    allKeys.Sort();
                    foreach (string key in allKeys)
                    {
                        ListOfDevicesEntry entry = redList[key];
                        // DeviceName already ends with '/', so appending the version restores the
                        // 'name/version' form.
                        string outputLine = entry.DeviceName;
                        outputLine += entry.DeviceVersion.ToString();
                        outputFile.WriteLine(outputLine);
                    }
                }
            }
            catch (Exception e)
            {
                throw new System.Exception("Error writing file " + stListOfDevicesReduced + ": " + e.Message);
            }
        }

        /// <summary>
        /// Checks the installed repositories against themselves and against the device repository,
        /// and writes every missing dependency to stErrorList. Devices contribute required
        /// libraries and known placeholder names. Every plain dependency of a library must then be
        /// findable, and every placeholder dependency must be either known from a device or
        /// resolvable by its named resolver. All exceptions are caught and printed here.
        /// </summary>
        static void DoCheckLibraryAndDeviceRepository(string stErrorList)
        {
            try
            {
                // First get all loaded ElreVia libraries:
                List<IManagedLibrary> listOfLibraries = new List<IManagedLibrary>();
                foreach (IManagedLibraryRepository libRepo in ManagedLibraryMgr.GetAllRepositories())
                {
                    listOfLibraries.AddRange(ManagedLibraryMgr.GetAllLibraries(libRepo));
                }
                List<string> errorsFound = new List<string>();
                // Now find all devices in device repository and collect dependency information on placeholder libs:
                List<string> placeholders = new List<string>();
                // The device source's location URL becomes a folder by dropping its first eight
                // characters. Every device.xml below that folder is read with external resolution
                // disabled.
                foreach (string fileName in Directory.GetFiles(DeviceRepository.Sources[0].LocationUrl.Substring(8), "device.xml", SearchOption.AllDirectories))
                {
                    XmlTextReader deviceFile = new XmlTextReader(fileName.Replace('/', '\\'));
                    deviceFile.XmlResolver = null;
                    string sDeviceId;
                    string sDeviceVersion = "";
                    string deviceName = "";
                    string deviceVendor = "";
                    while (deviceFile.Read())
                    {
                        if (deviceFile.NodeType == XmlNodeType.Element && deviceFile.Name == "DeviceIdentification")
                        {
                            if (deviceFile.ReadToDescendant("Type"))
                                sDeviceId = deviceFile.ReadString();
                            if (deviceFile.ReadToFollowing("Id"))
                                sDeviceId = deviceFile.ReadString();
                            if (deviceFile.ReadToFollowing("Version"))
                                sDeviceVersion = deviceFile.ReadString();
                        }
                        else if (deviceFile.NodeType == XmlNodeType.Element && deviceFile.Name == "DeviceInfo")
                        {
                            if (deviceFile.ReadToDescendant("Name"))
                                deviceName = deviceFile.ReadString();
                            if (deviceFile.ReadToFollowing("Vendor"))
                                deviceVendor = deviceFile.ReadString();
                        }
                        else if (deviceFile.NodeType == XmlNodeType.Element && deviceFile.Name == "RequiredLib")
                        {
                            string sRequiredVersion = "";
                            string sRequiredLibrary = "";
                            string sRequiredVendor = "";
                            string placeholderLib = "";
                            while (deviceFile.MoveToNextAttribute())
                            {
                                if (deviceFile.Name == "identifier")
                                { string sRequiredIdentifier = deviceFile.Value; }
                                else if (deviceFile.Name == "libname")
                                { sRequiredLibrary = deviceFile.Value; }
                                else if (deviceFile.Name == "vendor")
                                { sRequiredVendor = deviceFile.Value; }
                                else if (deviceFile.Name == "version")
                                { sRequiredVersion = deviceFile.Value; }
                                else if (deviceFile.Name == "placeholderlib")
                                { placeholderLib = deviceFile.Value; }
                            }
                            // A required library without placeholderlib must be findable under the
                            // text 'libname,version(vendor)'. One with placeholderlib only records
                            // that placeholder name as provided.
                            if (placeholderLib.Equals(string.Empty))
                            {
                                IManagedLibraryRepository repo;
                                if (ManagedLibraryMgr.FindLibrary(sRequiredLibrary + "," + sRequiredVersion + "(" + sRequiredVendor + ")", out repo) == null)
                                {
                                    errorsFound.Add("The device " + deviceName + " " + sDeviceVersion + " (" + deviceVendor + ") requires as dependancy " + sRequiredLibrary + " " + sRequiredVersion);
                                }
                            }
                            else if (!placeholders.Contains(placeholderLib))
                            {
                                placeholders.Add(placeholderLib);
                            }
                        }
                        else if (deviceFile.NodeType == XmlNodeType.Element && deviceFile.Name == "ts:section" && deviceFile.GetAttribute("name") == "placeholder-libraries")
                        {
                            XmlReader placeholderReader = deviceFile.ReadSubtree();
                            string stPlaceholderName = "";
                            string stPlaceholderResolution = "";
                            // Each placeholder setting's resolution must be findable; when it is,
                            // the placeholder's name is recorded as provided.
                            while (placeholderReader.ReadToFollowing("ts:setting"))
                            {
                                stPlaceholderName = placeholderReader.GetAttribute("name");
                                placeholderReader.ReadToDescendant("ts:value");
                                stPlaceholderResolution = placeholderReader.ReadString();
                                IManagedLibraryRepository repo;
                                if (ManagedLibraryMgr.FindLibrary(stPlaceholderResolution, out repo) == null)
                                {
                                    errorsFound.Add("The device " + deviceName + " " + sDeviceVersion + " (" + deviceVendor + ") requires as dependancy " + stPlaceholderResolution);
                                }
                                else if (!placeholders.Contains(stPlaceholderName))
                                {
                                    placeholders.Add(stPlaceholderName);
                                }
                            }
                        }
                    }
                }

                //Create temp project
                string resolverProjRepoPath = Path.GetTempFileName();
                string resolverProjPath = "Temp.project";
                File.Delete(resolverProjRepoPath);
                Directory.CreateDirectory(resolverProjRepoPath);
                // A temporary primary project that provides a language model exists while the
                // dependency checks below run; it is closed and its folder deleted in finally.
                IProject pro = Engine.Projects.CreateProject(resolverProjRepoPath,
                                                    resolverProjPath,
                                                    ProjectAttributes.Primary,
                                                    ProjectAttributes.ProvidesLanguageModel);

                try
                {
                    foreach (IManagedLibrary currentLib in listOfLibraries)
                    {
                        // First pass: plain dependencies, those not starting with '#', must be
                        // found by FindLibrary in some repository.
                        foreach (String libDependency in currentLib.Dependencies)
                        {
                            // Skip placeholders for now, because we need to get into the language model for resolution.
                            if (libDependency.StartsWith("#"))
                                continue;
                            IManagedLibraryRepository parentRepo;
                            ManagedLibraryMgr.FindLibrary(libDependency, out parentRepo);
                            if (parentRepo == null)
                            {
                                errorsFound.Add("The library " + currentLib.DisplayName + " " + currentLib.Version.ToString() + " requires as dependancy " + libDependency);
                            }
                        }
                    }
                    // Check all placeholders using the resolver:
                    foreach (IManagedLibrary currentLib in listOfLibraries)
                    {
                        // Second pass: placeholder dependencies have the form '#name' or
                        // '#name#resolverGuid'. Example: '#Util' needs 'Util' among the
                        // placeholders collected from devices, while '#Util#{guid}' creates the
                        // resolver with that GUID and asks it for a default resolution.
                        foreach (String libDependency in currentLib.Dependencies)
                        {
                            // Skip normal libraries, because we have already checked these.
                            if (!libDependency.StartsWith("#"))
                                continue;

                            // Now split the meta information up into the placeholdername and the resolver guid
                            string name = libDependency.Substring(1);
                            if (name.IndexOf("#") == -1)
                            {
                                if (!placeholders.Contains(name))
                                { errorsFound.Add("The library " + currentLib.DisplayName + " " + currentLib.Version.ToString() + " requires as dependancy the placeholder #" + name); }
                                continue;
                            }

                            // The text after the second '#' must be a GUID. Otherwise the
                            // constructor throws outside the inner try; the catch after both
                            // passes prints the message and ends the checks, and the error list is
                            // still written.
                            Guid resolverGuid = new Guid(name.Substring(name.IndexOf("#") + 1));
                            name = name.Substring(0, name.IndexOf("#"));

                            string customParameters = "";

                            // Now try to load the resolver through the ComponentManager and try to resolve the placeholder
                            try
                            {
                                // The resolver is created untyped and tried against the two
                                // resolution interfaces; an object implementing neither counts as
                                // unable to resolve.
                                object tempResolver = ComponentManager.Singleton.CreateInstance<object>(resolverGuid);
                                string resolvedPlaceholder;
                                if (tempResolver is ILibraryPlaceholderResolution)
                                {
                                    // The resolver is called with null or Guid.Empty, the
                                    // placeholder name and an empty string; only a null result
                                    // counts as a failure.
                                    resolvedPlaceholder = ((ILibraryPlaceholderResolution)tempResolver).ResolvePlaceholder(null, name, "", out customParameters);
                                }
                                else if (tempResolver is ILibraryPlaceholderResolutionEx)
                                {
                                    resolvedPlaceholder = ((ILibraryPlaceholderResolutionEx)tempResolver).ResolvePlaceholder(Guid.Empty, name, "", out customParameters);
                                }
                                else { resolvedPlaceholder = null; }

                                // if the resolver was not able to make the default resolution for the #Placeholder, it seems to be an illegal resolver
                                if (resolvedPlaceholder == null)
                                { errorsFound.Add("The library " + currentLib.DisplayName + " " + currentLib.Version.ToString() + " requires as dependancy the placeholder #" + name + ". It's not possible to resolve this placeholder with the given plugin guid."); }
                            }
                            catch
                            {
                                // if we are not able to load the resolver via the guid we have in the svn db, something is wrong
                                errorsFound.Add("The library " + currentLib.DisplayName + " " + currentLib.Version.ToString() + " requires as dependancy the placeholder #" + name + ". It's not possible to load the resolver for the placeholder.");
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                finally
                {
                    if (pro != null)
                        pro.Close();
                    Directory.Delete(resolverProjRepoPath, true);
                }
                // The error list is written after the checks, with apostrophe comment headers and
                // one line per finding; an empty list still gets the headers.
                using (StreamWriter sw = File.CreateText(stErrorList))
                {
                    sw.WriteLine("' Check from " + DateTime.Now.ToLongTimeString());
                    sw.WriteLine("' The following library dependencies were not found");
                    sw.WriteLine("'");
                    foreach (string line in errorsFound)
                        sw.WriteLine(line);
                    sw.Close();
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// One line of a device list, split into the device name and its version.
        /// DoCalculateReducedListOfDevices keys its dictionary by DeviceName and compares
        /// DeviceVersion.
        /// </summary>
        class ListOfDevicesEntry : IComparable
        {
            private string _strDeviceName = "";
            private Version _verDeviceVersion = new Version("0.0.0.0");

            public ListOfDevicesEntry(string strInputString)
            {
                char[] chSeperators = { '/' };

                try
                {
                    string[] stringParts = strInputString.Split(chSeperators);
                    int nPartsCount = stringParts.Length;
                    if (nPartsCount > 1)
                    {
                        // Last section should be a device version string
                        try
                        {
                            _verDeviceVersion = Version.Parse(stringParts[nPartsCount - 1]);
                        }
                        catch
                        {
                            throw new System.Exception("Last part of line is no valid version number");
                        }
                    }
                    else
                        throw new System.Exception("Format <Devicename>/<Version> required");
                    // Everything left must be a part of _strDeviceName
                    for (int i = 0; i < nPartsCount - 1; i++)
                    {
                        _strDeviceName += stringParts[i] + "/";
                    }
                }
                catch (Exception e)
                {
                    throw new System.Exception("Error parsing line \"" + strInputString + "\": " + e.Message);
                }
            }

            /// <summary>
            /// Non-generic IComparable entry; an argument of any other type makes the cast throw.
            /// </summary>
            public int CompareTo(object objectToCompare)
            {
                return CompareTo((ListOfDevicesEntry)objectToCompare);
            }

            /// <summary>
            /// Orders by name first, using the culture-sensitive string comparison, then by
            /// version.
            /// </summary>
            public int CompareTo(ListOfDevicesEntry listOfDevicesEntry)
            {
                int result = -2;
                if ((result = _strDeviceName.CompareTo(listOfDevicesEntry._strDeviceName)) != 0)
                    return result;
                if ((result = _verDeviceVersion.CompareTo(listOfDevicesEntry._verDeviceVersion)) != 0)
                    return result;
                return 0;
            }

            public Version DeviceVersion
            {
                get
                {
                    return _verDeviceVersion;
                }
                set
                {
                    _verDeviceVersion = value;
                }
            }

            public string DeviceName
            {
                get
                {
                    return _strDeviceName;
                }
                set
                {
                    _strDeviceName = value;
                }
            }
        }

        /// <summary>
        /// The export gathers the text list of every *.library directly in a folder into
        /// AllElementTextLists.csv. The file has one row per text ID with its default text, one
        /// column per language, and the libraries using it. The import reads that file back and
        /// writes changed texts into the same libraries.
        /// </summary>
        public class VisualElementTextListExportImportUtilities
        {
            #region Import
            /// <summary>
            /// Reads AllElementTextLists.csv from the folder and updates each top-level library
            /// there. For each row that lists this library's path, missing languages are appended
            /// and the default and language texts are overwritten where they differ. IDs that are
            /// not already in the text list are not added. A failure in one library is swallowed
            /// and that library skipped. Returns 1 only for an empty folder argument.
            /// </summary>
            public static int ImportElementTextLists(string stLibraryDir)
            {
                if (string.IsNullOrEmpty(stLibraryDir))
                    return 1;
                List<string> allLanguages = new List<string>();
                SortedDictionary<string, TextListLibrariesItem> textListItems = new SortedDictionary<string, TextListLibrariesItem>();
                // A missing CSV file throws here, outside the per-library handling, and RunRepTool
                // returns 255.
                FileStream csvFileStream = new FileStream(stLibraryDir + "\\AllElementTextLists.csv", FileMode.Open, FileAccess.Read);
                StreamReader csvReader = new StreamReader(csvFileStream);

                FillTextListItemsImport(csvReader.ReadToEnd(), allLanguages, textListItems);

                csvReader.Close();
                csvFileStream.Close();

                IUserManagement usrmgrImport = ComponentManager.Singleton.GetSystemInstance<IUserManagement>();

                string[] libfilesImport = System.IO.Directory.GetFiles(stLibraryDir, "*.library", SearchOption.TopDirectoryOnly);

                foreach (string libpathImport in libfilesImport)
                {
                    IProject proImport = null;
                    bool bReadOnlyImport = false;
                    bool bCheckedOutImport = false;
                    IMetaObject libImport = null;
                    bool bModifiedImport = false;
                    try
                    {
                        // Libraries ending in visudialogs.library are left out, as in the export;
                        // continue still runs the finally, which has nothing to undo yet.
                        if (libpathImport.ToLowerInvariant().EndsWith("visudialogs.library")) continue;
                        // A read-only file is made writable so the project can be saved, and the
                        // flag is set back in finally.
                        bReadOnlyImport = (File.GetAttributes(libpathImport) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
                        if (bReadOnlyImport)
                        {
                            File.SetAttributes(libpathImport, File.GetAttributes(libpathImport) & ~FileAttributes.ReadOnly);
                        }

                        proImport = Engine.Projects.OpenProject(libpathImport,
                                                                                ProjectAttributes.Primary,
                                                                                ProjectAttributes.ProvidesLanguageModel);
                        Debug.Assert(proImport != null, "pro != null");

                        IMetaObjectStub textListmeta = null;
                        bModifiedImport = false;
                        foreach (Guid guid in ObjectMgr.GetAllObjects(proImport.Handle))
                        {
                            IMetaObjectStub meta = ObjectMgr.GetMetaObjectStub(proImport.Handle, guid);
                            // The first top-level text list that is not a global text list is
                            // used. Without one, textListmeta stays null, and the access below
                            // throws into the empty catch, which skips the library.
                            if (meta.ParentObjectGuid == Guid.Empty && typeof(ITextListObject).IsAssignableFrom(meta.ObjectType) && !typeof(IGlobalTextListObject).IsAssignableFrom(meta.ObjectType))
                            {
                                textListmeta = meta;
                                break;
                            }
                        }

                        //------------
                        // modify
                        //------------
                        {
                            libImport = ObjectMgr.GetObjectToModify(proImport.Handle, textListmeta.ObjectGuid);
                            if (libImport != null)
                            {
                                int matchindex = (-1);
                                ITextListObject textlist = (ITextListObject)libImport.Object;
                                foreach (TextListLibrariesItem item in textListItems.Values)
                                {
                                    // Rows are matched to libraries by full file path, as the
                                    // export wrote them, so the import must be given the folder
                                    // spelled the same way as for the export.
                                    if (item._libraries.Contains(libpathImport))
                                    {
                                        // Languages are appended by position: the library receives
                                        // the CSV languages from its own current count onward, so
                                        // a library with two languages gets CSV languages three
                                        // and up.
                                        while(textlist.Languages.Count < allLanguages.Count)
                                        {
                                            textlist.Languages.Add(allLanguages[textlist.Languages.Count]);
                                        }
                                        if (textlist.ContainsText(item._stID,0,out matchindex))
                                        {
                                            ITextListRow row = textlist.GetTextListRowAt(matchindex);
                                            // A changed default is written both to Default and to
                                            // language position 0. Positions from 1 on are
                                            // compared with the CSV text at the same position and
                                            // then overwritten or appended.
                                            if (!row.Default.Equals(item._stDefault))
                                            {
                                                row.Default = item._stDefault;
                                                row.LanguageTexts[0] = item._stDefault;
                                                bModifiedImport = true;
                                            }
                                            for (int i = 1; i < textlist.Languages.Count; i++)
                                            {
                                                if(row.LanguageTexts.Count > i)
                                                {
                                                    if(!row.LanguageTexts[i].Equals(item._languageTexts[i]))
                                                    {
                                                        row.LanguageTexts[i] = item._languageTexts[i];
                                                        bModifiedImport = true;
                                                    }
                                                }
                                                else
                                                {
                                                    row.LanguageTexts.Add(item._languageTexts[i]);
                                                    bModifiedImport = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch(Exception)
                    { 
                    }
                    finally
                    {
                        // Changes are committed and the project saved only when something
                        // differed; then the project is closed and the read-only flag restored.
                        if (libImport != null && bModifiedImport)
                            ObjectMgr.SetObject(libImport, true);
                        if (proImport != null)
                        {
                            //------------
                            // save
                            //------------
                            {
                                if (bModifiedImport)
                                {
                                    proImport.Save();
                                }
                            }

                            //------------
                            // close
                            //------------
                            proImport.Close();
                        }
                        // re-set the arttributes
                        if (bReadOnlyImport && !bCheckedOutImport)
                            File.SetAttributes(libpathImport, File.GetAttributes(libpathImport) | FileAttributes.ReadOnly);
                    }
                }
                return 0;
            }
            #endregion
            #region Export
            /// <summary>
            /// Public entry point: starts with empty language and item collections and asks the
            /// worker to write the CSV.
            /// </summary>
            public static int ExportElementTextLists(string stLibraryDir)
            {
                List<string> allLanguages = new List<string>();
                SortedDictionary<string, TextListLibrariesItem> textListItems = new SortedDictionary<string, TextListLibrariesItem>();
                return ExportElementTextLists(stLibraryDir, allLanguages, textListItems, false);
            }

            /// <summary>
            /// Decides whether the separator after tokens[nIndex] was escaped by counting the '$'
            /// characters that end that token; an odd count means escaped. Example: 'a$' has one
            /// and is escaped, while 'a$$' has two, a literal pair, and is not. nIndex is only
            /// read.
            /// </summary>
            private static bool IsMaskedSeparator(string[] tokens, ref int nIndex)
            {
                string st = tokens[nIndex];
                int nSeps = st.Length;
                int nDollars = 0;
                while (nSeps > 0)
                {
                    if (st[nSeps - 1] != '$')
                        break;
                    --nSeps;
                    ++nDollars;
                }
                if ((nDollars % 2) == 1) 	// odd $s in front of separator => separator is masked
                    return true;
                return false;
            }

            /// <summary>
            /// Returns the token at nIndex and moves past it. With bWithSeparator, tokens that were
            /// split at escaped separators are joined back with the separator. Example: tokens
            /// 'x$', 'y' and 'z' with a tab separator give 'x$', a tab and 'y', leaving nIndex at
            /// 2; the '$' stays in the result. An empty token is returned without joining.
            /// </summary>
            private static string GetNextToken(string[] tokens, ref int nIndex, bool bWithSeparator, char cSeparator)
            {
                string parseString = tokens[nIndex];
                if (bWithSeparator && (parseString.Length > 0))
                {
                    // Joining goes on while the current token ends in an odd number of '$'. At the
                    // last token nothing is left to join and the loop stops.
                    while ((tokens.Length > nIndex) && IsMaskedSeparator(tokens, ref nIndex))
                    {
                        // Because we're looking for a separator and found
                        // only masked ones we have to undo the masking,
                        // i.e. take the next token and append it
                        // delimited by accordingly masked separator.
                        if (tokens.Length <= (nIndex + 1))
                            break;
                        ++nIndex;
                        parseString += cSeparator;
                        parseString += tokens[nIndex];
                    }
                }
                ++nIndex;
                return parseString;
            }

            /// <summary>
            /// A cell counts as quoted when it is longer than two characters and starts and ends
            /// with a double quote; two quote characters alone do not count.
            /// </summary>
            private static bool ExcelUtilitiesIsMasked(string st)
            {
                return ((st != null) && (st.Length > 2) && st.StartsWith("\"") && st.EndsWith("\""));
            }

            /// <summary>
            /// Removes the outer quotes and turns doubled quotes into single ones. Example: '"say
            /// ""hi"""' becomes 'say "hi"'.
            /// </summary>
            private static string ExcelUtilitiesUnMask(string st)
            {
                Debug.Assert(st != null);
                st = st.Remove(0, 1);
                st = st.Remove(st.Length - 1, 1);
                st = st.Replace("\"\"", "\"");
                return st;
            }

            /// <summary>
            /// Unquotes only cells that look quoted, and leaves other cells, as well as empty or
            /// null ones, unchanged.
            /// </summary>
            private static string ExcelUtilitiesUnMaskIfNecessary(string st)
            {
                if (string.IsNullOrEmpty(st))
                    return st;
                if (!ExcelUtilitiesIsMasked(st))
                    return st;
                return ExcelUtilitiesUnMask(st);
            }

            /// <summary>
            /// One text ID across libraries. _languageTexts follows the order of the collected
            /// language list, _libraries holds full library paths, and _conflicts holds
            /// 'first|other' pairs when libraries disagree.
            /// </summary>
            private class TextListLibrariesItem
            {
                public bool _bConflicts = false;
                public string _stID = string.Empty;
                public string _stDefault = string.Empty;
                public List<string> _languageTexts = new List<string>();
                public List<string> _libraries = new List<string>();
                public List<string> _conflicts = new List<string>();
            }

            /// <summary>
            /// Parses the CSV text, which must start with 'Id' or 'ID'. The third character is
            /// taken as the column separator, which is a tab for files written by the export. Text
            /// that does not start this way leaves both collections empty.
            /// </summary>
            private static int FillTextListItemsImport(string stText, List<string> allLanguages, SortedDictionary<string, TextListLibrariesItem> textListItems)
            {
                if (stText.StartsWith("Id") || stText.StartsWith("ID"))
                {
                    // Splitting on both '\r' and '\n' leaves an empty string between them. Such
                    // lines have a single column and are skipped by the row test below.
                    string[] stElements = stText.Split(new char[] {'\r', '\n'});
                    char delimiterSign = stText[2];
                    char[] delimiter = new char[] { delimiterSign };
                    for (int i = 0; i < stElements.Length; i++)
                    {
                        string[] st = stElements[i].Split(delimiter);
                        if (i == 0)
                        {
                            if (st.Length > 2)
                            {
                                // Language names are the header columns from the third one on, up
                                // to the column named 'Libraries'. Example: columns Id, Default,
                                // en, de, Libraries yield en and de.
                                for (int li = 2; li < st.Length; li++)
                                {
                                    if (st[li] == "Libraries") break;
                                    else allLanguages.Add(st[li]);
                                }
                            }
                        }
                        else if (st.Length > 1 && st[0].Length > 0)
                        {
                            TextListLibrariesItem item = new TextListLibrariesItem();
                            item._stID = st[0];
                            int stindex = 1;
                            // Every cell after the ID is unquoted first and then read in order:
                            // the default text, one text per language, the empty column the export
                            // writes before the library list, and the library list.
                            for (int stiterator = stindex; stiterator < st.Length; stiterator++)
                            {
                                st[stiterator] = ExcelUtilitiesUnMaskIfNecessary(st[stiterator]);
                            }
                            item._stDefault = GetNextToken(st, ref stindex, true, delimiter[0]);
                            for (int li = 0; li < allLanguages.Count; li++)
                            {
                                item._languageTexts.Add(GetNextToken(st, ref stindex, true, delimiter[0]));
                            }
                            GetNextToken(st, ref stindex, true, delimiter[0]);
                            string libToken = GetNextToken(st, ref stindex, true, delimiter[0]);
                            item._libraries = new List<string>();
                            // Library paths are separated by '|', and the empty entry after the
                            // trailing '|' is dropped.
                            string[] libstr = libToken.Split(new char[] { '|' });
                            foreach (string loc in libstr)
                            {
                                if(!string.IsNullOrEmpty(loc))
                                    item._libraries.Add(loc);
                            }
                            // A duplicate ID makes Add throw, which leaves ImportElementTextLists
                            // and ends the run with 255.
                            textListItems.Add(item._stID, item);
                        }
                    }
                }
                return 0;
            }

            /// <summary>
            /// Collects the text lists of all *.library files directly in the folder, except
            /// visudialogs.library, into textListItems keyed by ID. It then writes the
            /// tab-separated CSV, unless bOnlyFillDictionary is set or a file ending in
            /// alarmmanager.library was among them. An exception in one library is not caught and
            /// ends the run, but the finally still closes the project and restores the read-only
            /// flag.
            /// </summary>
            private static int ExportElementTextLists(string stLibraryDir, List<string> allLanguages, SortedDictionary<string, TextListLibrariesItem> textListItems, bool bOnlyFillDictionary)
            {
                if (string.IsNullOrEmpty(stLibraryDir))
                    return 1;
                string[] libfiles = System.IO.Directory.GetFiles(stLibraryDir, "*.library", SearchOption.TopDirectoryOnly);
                bool bAlarmManagerNotReleased = false;
                int nConflicts = 0;
                foreach (string libpath in libfiles)
                {
                    IProject pro = null;
                    bool bReadOnly = false;
                    bool bCheckedOut = false;
                    try
                    {
                        if (libpath.ToLowerInvariant().EndsWith("visudialogs.library")) continue;
                        if (libpath.ToLowerInvariant().EndsWith("alarmmanager.library")) bAlarmManagerNotReleased = true;
                        bReadOnly = (File.GetAttributes(libpath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
                        if (bReadOnly)
                        {
                            File.SetAttributes(libpath, File.GetAttributes(libpath) & ~FileAttributes.ReadOnly);
                        }

                        pro = Engine.Projects.OpenProject(libpath,
                                                                                ProjectAttributes.Primary,
                                                                                ProjectAttributes.ProvidesLanguageModel);
                        Debug.Assert(pro != null, "pro != null");

                        IMetaObjectStub libMan = null;
                        foreach (Guid guid in ObjectMgr.GetAllObjects(pro.Handle))
                        {
                            IMetaObjectStub meta = ObjectMgr.GetMetaObjectStub(pro.Handle, guid);
                            if (meta.ParentObjectGuid == Guid.Empty && typeof(ITextListObject).IsAssignableFrom(meta.ObjectType) && !typeof(IGlobalTextListObject).IsAssignableFrom(meta.ObjectType))  
                            {
                                libMan = meta;
                                break;
                            }
                        }

                        if (libMan != null)
                        {
                            ITextListObject textlist = (ITextListObject)ObjectMgr.GetObjectToRead(pro.Handle, libMan.ObjectGuid).Object;
                            // The language list is the union over all libraries, in first-seen
                            // order.
                            foreach (string lang in textlist.Languages)
                            {
                                if (!allLanguages.Contains(lang))
                                    allLanguages.Add(lang);
                            }
                            for (int i = 0; i < textlist.Count; i++)
                            {
                                ITextListRow row = textlist.GetTextListRowAt(i);
                                // An ID seen before adds this library's path. Each of its texts is
                                // compared with the stored text at the same position; a difference
                                // counts as a conflict, and the first library's text is kept.
                                if(textListItems.ContainsKey(row.ID))
                                {
                                    TextListLibrariesItem item = textListItems[row.ID];
                                    item._libraries.Add(libpath);
                                    for(int j = 0; j < row.LanguageTexts.Count; j++)
                                    {
                                        if(!item._languageTexts[j].Equals((string)row.LanguageTexts[j]))
                                        {
                                            item._bConflicts = true;
                                            nConflicts++;
                                            item._conflicts.Add(item._languageTexts[j] + "|" + (string)row.LanguageTexts[j]);
                                        }
                                    }
                                }
                                else
                                {
                                    // The first library with an ID supplies its default and
                                    // language texts.
                                    TextListLibrariesItem item = new TextListLibrariesItem();
                                    item._stID = row.ID;
                                    item._stDefault = row.Default;
                                    for (int j = 0; j < row.LanguageTexts.Count; j++)
                                    {
                                        item._languageTexts.Add((string)row.LanguageTexts[j]);
                                    }
                                    item._libraries.Add(libpath);
                                    textListItems.Add(item._stID, item);
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (pro != null)
                            pro.Close();
                        // re-set the arttributes
                        if (bReadOnly && !bCheckedOut)
                            File.SetAttributes(libpath, File.GetAttributes(libpath) | FileAttributes.ReadOnly);
                    }
                }
                if (bOnlyFillDictionary)
                    return 0;
                if (bAlarmManagerNotReleased)
                    return 0;

                // FileMode.Create overwrites any earlier CSV. The writer uses UTF-16
                // (Encoding.Unicode), whose byte order mark lets the import's StreamReader detect
                // the encoding.
                FileStream csvFileStream = new FileStream(stLibraryDir + "\\AllElementTextLists.csv", FileMode.Create);
                StreamWriter csvWriter = null;
                if (csvFileStream != null) csvWriter = new StreamWriter(csvFileStream, Encoding.Unicode);

                // Fixed to false here, so the conflict columns are never written and the header
                // ends with 'Libraries'.
                bool bWriteConflicts = false;

                // Header: Id, Default, each language, then Libraries, all separated by tabs; the
                // import reads the language names from this line.
                string stRow = "Id\tDefault\t";
                csvWriter.Write(stRow);

                for (int i = 0; i < allLanguages.Count; ++i)
                {
                    string stLanguageName = allLanguages[i];
                    stRow = string.Format("{0}\t", stLanguageName);
                    csvWriter.Write(stRow);
                }

                if (bWriteConflicts)
                    stRow = "Conflict\tConflicts\tLibraries\r\n";
                else stRow = "Libraries\r\n";
                csvWriter.Write(stRow);
                // Rows come in ID order from the sorted dictionary, and rows with an empty ID are
                // skipped. Texts are written as they are, each followed by a tab, and every
                // library path is followed by '|'.
                foreach (var item in textListItems.Values)
                {
                    if (item._stID.Length == 0)
                        continue;

                    stRow = string.Format("{0}\t", item._stID);
                    csvWriter.Write(stRow);

                    stRow = string.Format("{0}\t", item._stDefault);
                    csvWriter.Write(stRow);

                    foreach (string text in item._languageTexts)
                    {
                        stRow = string.Format("{0}\t", text);
                        csvWriter.Write(stRow);
                    }
                    if (bWriteConflicts)
                    {
                        stRow = string.Format("{0}\t", (item._bConflicts ? "true" : ""));
                        csvWriter.Write(stRow);
                        foreach (string text in item._conflicts)
                        {
                            stRow = string.Format("{0}|", text);
                            csvWriter.Write(stRow);
                        }

                    }
                    // This extra tab produces the empty column that the import skips before
                    // reading the library list.
                    csvWriter.Write("\t");
                    foreach (string text in item._libraries)
                    {
                        stRow = string.Format("{0}|", text);
                        csvWriter.Write(stRow);
                    }
                    csvWriter.Write("\r\n");
                }

                // Flushing the writer pushes its buffer into the file stream before both are
                // closed.
                csvWriter.Flush();
                csvFileStream.Flush();

                csvWriter.Close();
                csvFileStream.Close();

                return 0;
            }
            #endregion
        }

    }
}
