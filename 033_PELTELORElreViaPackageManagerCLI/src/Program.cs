/*
 * Parses command-line switches and runs one package action: install a package, uninstall one or
 * all installed packages, or build a package archive. Exit codes are 0 for success, 1 for failure
 * and 255 for a usage error. It first rebuilds the plug-in cache in a child copy of itself, then
 * sets up the component manager and engine, checks the profile, runs the action and shuts the
 * engine down. Engine events pass through static handlers into a shared Output, which writes
 * prefixed records to a progress file or text to the console. An optional cancel file lets another
 * process stop the work.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PackageManagerCLI.Properties;
using System;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.PackageManagerCLI
{
    internal class Program
    {
        /// <summary>
        /// Component id passed to CreateInstance&lt;IFrame&gt; to build the frame that is assigned
        /// to the engine before any package action runs.
        /// </summary>
        private static readonly Guid GUID_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        /// <summary>
        /// Last exception reported through OnLogItemException. RunPackageManager compares a caught
        /// exception against it by reference, so an error already written as an X record is not
        /// printed a second time.
        /// </summary>
        private static Exception s_loggedException;
        /// <summary>
        /// Created in RunPackageManager from the progress, log and verbose options after the
        /// plug-in cache branch has returned, so the actions and event handlers may use it only
        /// after that point.
        /// </summary>
        private static Output s_output;
        /// <summary>
        /// Path of the optional cancel file polled by ShouldCancel. Null means cancellation is
        /// never requested and item errors never block.
        /// </summary>
        private static string s_cancelFile;

        /// <summary>
        /// Returns the handle of this process's console window, which is then passed to ShowWindow
        /// to hide it.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr GetConsoleWindow();

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Standard nCmdShow values for ShowWindow; 0 hides the window.
        /// </summary>
        private const int SW_HIDE = 0;
        private const int SW_SHOW = 5;

        /// <summary>
        /// Runs Main on a single-threaded COM apartment.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // Enable shadow copy to prevent loading very many external assemblies from the application directory.
            AppDomain.CurrentDomain.SetShadowCopyFiles();

            // The result becomes the process exit code: 0 for success, 1 for a failure or an
            // inconsistent profile, and 255 for a usage error.
            return RunPackageManager();
        }

        /// <summary>
        /// Parses and cross-checks every option before touching the component manager, so a bad
        /// command line fails with 255 without loading plug-ins. Only then does it run exactly one
        /// action.
        /// </summary>
        private static int RunPackageManager()
        {
            CommandLine commandLine = new CommandLine();

            // Make sure the plugin cache exists. 
            // Must be repeated since package installation or uninstallation could add or remove plugins.
            if (commandLine.ContainsSwitch("makeSurePlugInCacheExists"))
            {
                // Always use command line mode.
                ShowWindow(GetConsoleWindow(), SW_HIDE);

                // This branch runs in the child process started by MakeSurePlugInCacheExists. It
                // only builds the component manager and its plug-in cache, then exits with 0
                // before any options are parsed. The constructed instance is not kept; later calls
                // reach it through ComponentManager.Singleton.
                new ComponentManager();
                ComponentManager.Singleton.InitializePlugInCache(null);
                return 0;
            }

            // Setup output.
            string progressFile = commandLine.GetOptionValue("progressFile");
            string logFile = commandLine.GetOptionValue("logFile");
            bool verbose = commandLine.ContainsSwitch("verbose");
            s_output = new Output(progressFile, logFile, verbose);
            // Read once here; ShouldCancel consults it on every engine event.
            s_cancelFile = commandLine.GetOptionValue("cancelFile");

            if (commandLine.ContainsSwitch("noConsole"))
            {
                // Hides only the console window; output still goes to stdout, stderr or the files.
                ShowWindow(GetConsoleWindow(), SW_HIDE);
            }

            s_output.WriteInfo();
            s_output.WriteInfo("Package Manager");
            s_output.WriteInfo("Copyright © 1994-2015 by Northwind Tools Ltd. All rights reserved.");
            s_output.WriteInfo();

            // Get command line options.
            string profile = commandLine.GetOptionValue("profile");
            string culture = commandLine.GetOptionValue("culture");
            string install = commandLine.GetOptionValue("install");
            string uninstall = commandLine.GetOptionValue("uninstall");
            bool uninstallAll = commandLine.ContainsSwitch("uninstallAll");
            string components = commandLine.GetOptionValue("components");
            string targetProfiles = commandLine.GetOptionValue("targetProfiles");
            string targetDirectories = commandLine.GetOptionValue("targetDirectories");
            string packArchive = commandLine.GetOptionValue("createPackageArchive");
            string productPathComponent = commandLine.GetOptionValue("productPathComponent");
            bool bHideInUI = commandLine.ContainsSwitch("hideInUI");
            bool bInternalMode = commandLine.ContainsSwitch("internalMode");

            // Check command line options.
            if (culture != null)
            {
                try
                {
                    // Sets only the UI culture, which selects the language of the resource strings
                    // used by Usage and by later messages. The banner above has already been
                    // written by this point.
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
                }
                catch (Exception exception)
                {
                    // CultureInfo throws for an unknown culture name; its message is inserted into
                    // the localized usage error.
                    return Usage(string.Format(Properties.Resources.InvalidCommandLineOptionCulture, exception.Message));
                }
            }

            if (profile == null) 
            {
                // The profile is mandatory for every action because it becomes the component
                // manager's active profile.
                return Usage(Properties.Resources.MissingCommandLineOptionProfile);
            }

            // At least one action is required. The checks that follow reject every pairing of
            // actions, so exactly one of the four remains.
            if (install == null && uninstall == null && !uninstallAll && packArchive == null) 
            {
                return Usage(Properties.Resources.AtLeastOneOfInstallUninstallUninstallAllRequired);
            }

            if (install != null
                // Check for "install && other action".
                && (uninstall != null || uninstallAll || packArchive != null))
            {
                return Usage(Properties.Resources.InstallAndAnotherActionSpecified);
            }

            // These keep Guid.Empty and null unless --uninstall is given and parses.
            Guid uninstallGuid = Guid.Empty;
            Version uninstallVersion = null;
            if (uninstall != null)
            {
                // Check for "uninstall && other action".
                if (install != null || uninstallAll || packArchive != null)
                {
                    return Usage(Properties.Resources.UninstallAndAnotherActionSpecified);
                }

                // err starts as true and is cleared only when both parts parse, so a missing
                // separator or any parse exception leads to the usage error.
                bool err = true;
                // The value has the form guid;version and is split at the first semicolon. The
                // test pos + 1 < Length rejects an empty version. For example, <guid>;2.1 yields
                // the Guid and Version 2.1, while <guid>; or a value without ';' fails.
                int pos = uninstall.IndexOf(';');
                if (pos >= 0 && (pos + 1) < uninstall.Length)
                {
                    string uninstallGuidString = uninstall.Substring(0, pos);
                    string uninstallVersionString = uninstall.Substring(pos + 1);
                    try
                    {
                        // Both constructors throw on a malformed string; the empty catch below
                        // leaves err set to true.
                        uninstallGuid = new Guid(uninstallGuidString);
                        uninstallVersion = new Version(uninstallVersionString);
                        err = false;
                    }
                    catch
                    {
                        // Ignore.
                    }
                }

                if (err)
                {
                    return Usage(Properties.Resources.InvalidCommandLineOptionUninstall);
                }
            }

            if (uninstallAll)
            {
                // Check for "uninstallAll && other action".
                if (install != null || uninstall != null || packArchive != null)
                {
                    return Usage(Properties.Resources.UninstallAllAndAnotherActionSpecified);
                }
            }

            if (packArchive != null)
            {
                // Check for "packArchive && other action".
                if (install != null || uninstallAll || uninstall != null)
                {
                    return Usage(Properties.Resources.CreatePackageArchiveAndAnotherActionSpecified);
                }
            }

            // complete becomes {-1} and typical becomes {-2}; Install maps these to SelectComplete
            // and SelectTypical. Any other value is read as a semicolon-separated list of
            // component ids.
            int[] components_ = null;
            if (components != null)
            {
                // Component selection applies only to installation, and the same holds for target
                // profiles and target directories below.
                if (install == null)
                {
                    return Usage(Properties.Resources.CannotUseCommandLineOptionComponents);
                }

                if (components == "complete")
                {
                    components_ = new int[] { -1 };
                }
                else if (components == "typical")
                {
                    components_ = new int[] { -2 };
                }
                else
                {
                    // Each part must be an integer; for example, 3;7 gives {3, 7}. An empty part,
                    // as in 3;, fails TryParse and yields the usage error.
                    string[] strings = components.Split(';');
                    components_ = new int[strings.Length];
                    for (int i = 0; i < strings.Length; i++)
                    {
                        if (!int.TryParse(strings[i], out components_[i]))
                        {
                            return Usage(Properties.Resources.InvalidCommandLineOptionComponents);
                        }
                    }
                }
            }

            string[] targetProfiles_ = null;
            if (targetProfiles != null)
            {
                if (install == null)
                {
                    return Usage(Properties.Resources.CannotUseCommandLineOptionTargetProfiles);
                }

                // Names are kept as given; Install checks each one against the profiles the
                // package can target.
                targetProfiles_ = targetProfiles.Split(';');
            }

            IDictionary<int, string> targetDirectories_ = null;
            if (targetDirectories != null)
            {
                if (install == null)
                {
                    return Usage(Properties.Resources.CannotUseCommandLineOptionTargetDirectories);
                }

                // Each entry is id=path, split at the first '='. For example, 1=C:\Apps;2=D:\Data
                // gives {1: C:\Apps, 2: D:\Data}. The id must parse as an int and the path must
                // not be empty. A repeated id keeps the later path.
                foreach (string directory in targetDirectories.Split(';'))
                {
                    bool err = true;
                    int pos = directory.IndexOf('=');
                    if (pos >= 0 && (pos + 1) < directory.Length)
                    {
                        string targetDirectoryReference = directory.Substring(0, pos);
                        string targetDirectory = directory.Substring(pos + 1);
                        try
                        {
                            if (targetDirectories_ == null)
                            {
                                // Created lazily, so the dictionary stays null until an entry is
                                // read.
                                targetDirectories_ = new Dictionary<int, string>();
                            }

                            // int.Parse throws for a non-numeric id; the catch below then leaves
                            // err set to true.
                            targetDirectories_[int.Parse(targetDirectoryReference)] = targetDirectory;
                            err = false;
                        }
                        catch
                        {
                            // Ignore.
                        }
                    }

                    if (err)
                    {
                        return Usage(Properties.Resources.InvalidCommandLineOptionTargetDirectories);
                    }
                }
            }

            // Both stay null unless --createPackageArchive passes validation.
            string packArchiveDir = null;
            string packArchiveFile = null;
            if (packArchive != null) 
            {                
                // Check packArchive string: "<package directory>";"<destination package archive>"
                string[] packStrings = packArchive.Split(';');
                var error = true;
                if (packStrings != null && packStrings.Length == 2)
                {
                    try
                    {
                        packArchiveDir = packStrings[0];
                        if (!Directory.Exists(packArchiveDir))
                        {
                            // Thrown only to reach the catch below, which leaves error set to
                            // true.
                            throw new DirectoryNotFoundException(packArchiveDir);
                        }

                        packArchiveFile = packStrings[1];
                        error = false;
                    }
                    catch
                    {
                    }

                    if (error)
                    {
                        return Usage(Properties.Resources.InvalidCommandLineOptionCreatePackageArchive);
                    }
                }
                else
                {
                    return Usage(Properties.Resources.InvalidCommandLineOptionCreatePackageArchive);
                }

            }

            // Without the option, the product path component defaults to "ELREVIA".
            if (productPathComponent == null)
            {
                productPathComponent = "ELREVIA";
            }

            // Run Package Manager.
            try
            {
                // Initializing is the first P record of a run that has passed validation.
                s_output.WriteProgress(Properties.Resources.Initializing);
                // Rebuilds the plug-in cache in a separate process and waits for it to finish
                // before this process initializes its own component manager over that cache.
                MakeSurePlugInCacheExists();

                // Order matters: the plug-in cache, the active profile and the system instances
                // must all be in place before the engine can be checked and initialized.
                new ComponentManager();
                ComponentManager.Singleton.InitializePlugInCache(null);
                ComponentManager.Singleton.ActiveProfileName = profile;
                ComponentManager.Singleton.CreateSystemInstances(null);

                // Initialize(productPathComponent) exists only on IEngine6, so an older engine
                // ends the run as a usage error with 255. The finally block below still shuts it
                // down.
                if (!(SystemInstances.Engine is IEngine6))
                {
                    return Usage(Properties.Resources.IEngine6Required);
                }

                // Run CheckProfile, but proceed even if the profile is inconsistent.
                var reporter = new CheckProfileReporter();
                // The check result is converted to 0 or 1. A value of 1 overrides the action's
                // result, so a successful install on an inconsistent profile still exits with 1.
                // The reporter only records the findings.
                int bInvalidProfile = ComponentManager.Singleton.CheckProfile(ComponentManager.Singleton.ActiveProfile, reporter) ? 0 : 1;


                ((IEngine6)SystemInstances.Engine).Initialize(productPathComponent);
                // The frame is attached after Initialize and before any package engine call.
                SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(GUID_FRAME);

                var packageEngine = ComponentManager.Singleton.GetSystemInstance<IPackageEngine>();
                if (install != null)
                {
                    var rc = Install(
                        packageEngine,
                        install,
                        components_,
                        targetProfiles_,
                        targetDirectories_,
                        bHideInUI,
                        bInternalMode);
                        
                    // rc is 0 or 1 here; a failed profile check forces 1 even when rc is 0. The
                    // branches below follow the same rule.
                    return bInvalidProfile == 1 ? bInvalidProfile : rc;
                }
                else if (uninstall != null)
                {
                    var rc = Uninstall(
                        packageEngine,
                        uninstallGuid,
                        uninstallVersion);

                    return bInvalidProfile == 1 ? bInvalidProfile : rc;
                }
                else if (uninstallAll)
                {
                    var rc = UninstallAll(
                        packageEngine);

                    return bInvalidProfile == 1 ? bInvalidProfile : rc;
                }
                else if (packArchive != null)
                {
                    var rc = CreatePackageArchive(
                        packageEngine,
                        packArchiveDir,
                        packArchiveFile);

                    return bInvalidProfile == 1 ? bInvalidProfile : rc;
                }

                return bInvalidProfile;
            }
            catch (Exception e)
            {
                // An exception already shown by OnLogItemException arrives here as the same object
                // and is not repeated. Anything else becomes an E record or a console line.
                if (!ReferenceEquals(e, s_loggedException))
                {
                    s_output.WriteError(e.Message);
                }

                return 1;
            }
            finally
            {
                try
                {
                    // Runs after every return inside the try block, including the usage return for
                    // a missing IEngine6. Any exception from Shutdown is swallowed so that it
                    // cannot replace the exit code.
                    SystemInstances.Engine.Shutdown();
                }
                catch
                {
                }
            }
        }

        private static void MakeSurePlugInCacheExists()
        {
            // Starts this same executable with --makeSurePlugInCacheExists, which takes the early
            // branch of RunPackageManager, and blocks until it exits. The child's exit code is not
            // inspected.
            Process p = Process.Start(Process.GetCurrentProcess().MainModule.FileName, "--makeSurePlugInCacheExists");
            p.WaitForExit();
        }

        /// <summary>
        /// Packs a package directory into an archive file through IPackageEngine4. Errors go
        /// straight to stderr rather than through Output, so they reach neither the progress file
        /// nor the log.
        /// </summary>
        static int CreatePackageArchive(
            IPackageEngine packageEngine,
            string packageDirectory,
            string targetFilename)
        {
            if (packageEngine is IPackageEngine4)
            {
                try
                {
                    var ret = ((IPackageEngine4)packageEngine).CreatePackageArchive(packageDirectory, targetFilename);
                    // The engine's boolean result is mapped to exit code 0 or 1.
                    return ret ? 0 : 1;
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.Message);
                    return 1;
                }
            }
            else
            {
                Console.Error.WriteLine(Properties.Resources.PackageEngineDoesNotSupportPackingPackages);
                return 1;
            }
        }

        /// <summary>
        /// Prints the error, a blank line and the localized usage text to stderr, bypassing Output.
        /// It returns 255, which RunPackageManager passes back unchanged as the exit code.
        /// </summary>
        static int Usage(string error)
        {
            Console.Error.WriteLine(error);
            Console.Error.WriteLine();
            Console.Error.WriteLine(Properties.Resources.Usage);
            return 255;
        }

        /// <summary>
        /// Loads the package file and builds an installation context. It then applies the
        /// component, target profile and target directory choices in that order, checks
        /// prerequisites, and installs with progress events routed to the handlers. Each failed
        /// step before installation prints to stderr and returns 1.
        /// </summary>
        static int Install(
            IPackageEngine packageEngine,
            string install,
            int[] components,
            string[] targetProfiles,
            IDictionary<int, string> targetDirectories,
            bool bHideInUI,
            bool bInternalMode)
        {
            // File.OpenRead throws for a missing file; the exception propagates to
            // RunPackageManager, which writes it and returns 1. The stream is disposed only when
            // Install returns, after installation has finished.
            using (Stream s = System.IO.File.OpenRead(install))
            {
                IPackage package;
                try
                {
                    // The extension test ignores case, so Foo.PACKAGE loads as a compressed
                    // package. Any other name is treated as an extracted package, resolved
                    // relative to the file's own directory.
                    if (Path.GetExtension(install).ToLowerInvariant() == ".package")
                    {
                        package = packageEngine.LoadCompressedPackage(s);
                    }
                    else
                    {
                        package = packageEngine.LoadExtractedPackage(s, Path.GetDirectoryName(install));
                    }
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.Message);
                    return 1;
                }

                // An installed package with the same Id and Version blocks installation. A
                // different version of the same package is not rejected here.
                if (packageEngine.GetInstalledPackage(package.Id, package.Version) != null)
                {
                    Console.Error.WriteLine(Properties.Resources.PackageAlreadyInstalled);
                    return 1;
                }

                IPackageInstallationContext context;
                // IPackageEngine7 also receives the installation mode, the hide-in-UI flag and the
                // source path. Older engines get only the package, so hideInUI and internalMode
                // have no effect there.
                if (packageEngine is IPackageEngine7)
                {
                    InstallationMode internalInstall = bInternalMode ? InstallationMode.Internal : InstallationMode.Normal;
                    context = ((IPackageEngine7)packageEngine).CreateContext(package, internalInstall, bHideInUI, install);
                }
                else
                {
                    context = packageEngine.CreateContext(package);
                }

                // Selection rules: no list, an empty list or {-1} selects everything, and {-2}
                // selects the typical set. Anything else is an explicit id list, so {3, -1} is
                // treated as ids, not as complete.
                if (components == null || components.Length == 0 || (components.Length == 1 && components[0] == -1))
                {
                    context.SelectComplete();
                }
                else if (components != null && components.Length == 1 && components[0] == -2)
                {
                    context.SelectTypical();
                }
                else if (components != null)
                {
                    if (context is IPackageInstallationContext4)
                    {
                        ((IPackageInstallationContext4)context).SetSelectedComponents(components);
                    }
                    else
                    {
                        // Fallback when SetSelectedComponents is unavailable. It first selects
                        // each requested id, then deselects every selected id that is not in the
                        // list. For example, if {1, 2} were already selected and the request is
                        // {2, 5}, component 1 is cleared in the second loop.
                        foreach (var componentId in components)
                        {
                            context.SelectComponent(componentId, true);
                        }

                        foreach (var componentId in context.GetSelectedComponents())
                        {
                            if (Array.IndexOf(components, componentId) < 0)
                            {
                                context.SelectComponent(componentId, false);
                            }
                        }
                    }
                }

                // Catches an explicit list that left nothing selected, as well as a complete or
                // typical selection that turned out empty.
                if (context.GetSelectedComponents().Length == 0)
                {
                    Console.Error.WriteLine(Properties.Resources.NoComponentSelected);
                    return 1;
                }

                int componentId_1;
                Exception ex;
                // On failure the context reports the component id and the exception. The error
                // message combines the component's localized name with the exception message.
                if (!context.AssertEnvironmentPrerequisites(out componentId_1, out ex))
                {
                    IComponent component = context.Package.FindComponent(componentId_1);
                    string str = string.Format(Properties.Resources.AssertPrerequisitesFailed, (object)component.Name.LocalizedString, (object)ex.Message);
                    Console.Error.WriteLine(str);
                    return 1;
                }

                if (context.RequiresTargetProfile())
                {
                    // When the context hides the profile selection list, every possible target
                    // profile is selected and --targetProfiles is ignored.
                    if ((context is IPackageInstallationContext3) && ((IPackageInstallationContext3)context).HideProfileSelectionList)
                    {
                        foreach (var targetProfileName in context.CalculatePossibleTargetProfiles())
                        {
                            context.SelectTargetProfile(targetProfileName, true);
                        }

                    }
                    else if (targetProfiles == null || targetProfiles.Length == 0)
                    {
                        // Without a list on the command line, every possible target profile is
                        // selected as well.
                        foreach (var targetProfileName in context.CalculatePossibleTargetProfiles())
                        {
                            context.SelectTargetProfile(targetProfileName, true);
                        }
                    }
                    else
                    {
                        // Each requested name must be one of the possible profiles. The first name
                        // that is not ends the installation with 1, even though earlier names are
                        // already selected in the context.
                        var possibleTargetProfiles = new HashSet<string>();
                        foreach (var targetProfileName in context.CalculatePossibleTargetProfiles())
                        {
                            possibleTargetProfiles.Add(targetProfileName);
                        }

                        foreach (var targetProfileName in targetProfiles)
                        {
                            if (possibleTargetProfiles.Contains(targetProfileName))
                            {
                                context.SelectTargetProfile(targetProfileName, true);
                            }
                            else
                            {
                                var error = string.Format(Properties.Resources.TargetProfileNotAvailable, targetProfileName);
                                Console.Error.WriteLine(error);
                                return 1;
                            }
                        }
                    }

                    // Zero profiles can remain here, for example when the package has no possible
                    // target profile.
                    if (context.GetSelectedTargetProfiles().Length == 0)
                    {
                        Console.Error.WriteLine(Properties.Resources.NoTargetProfileSelected);
                        return 1;
                    }
                }

                // For each required directory id, the command-line value wins, then the package
                // definition's default; with neither, installation stops with 1. For example, with
                // 2=D:\Data and required ids {1, 2}, id 2 gets D:\Data and id 1 gets its default
                // if one is defined.
                int[] configureTargetDirectoryIds = context.GetRequiredTargetDirectoryIdsToConfigure();
                if (configureTargetDirectoryIds != null && configureTargetDirectoryIds.Length != 0)
                {
                    foreach (int targetDirectoryId in configureTargetDirectoryIds)
                    {
                        string targetDirectory = null;
                        if (targetDirectories != null)
                        {
                            targetDirectories.TryGetValue(targetDirectoryId, out targetDirectory);
                        }

                        if (targetDirectory == null)
                        {
                            var targetDirectoryDefinition = context.Package.FindTargetDirectoryDefinition(targetDirectoryId);
                            if (targetDirectoryDefinition != null && targetDirectoryDefinition.DefaultValue != null)
                            {
                                targetDirectory = targetDirectoryDefinition.DefaultValue;
                            }
                        }

                        if (targetDirectory == null)
                        {
                            string error = string.Format(Properties.Resources.TargetDirectoryNotSpecified, targetDirectoryId);
                            Console.Error.WriteLine(error);
                            return 1;
                        }

                        context.SetTargetDirectory(targetDirectoryId, targetDirectory);
                    }
                }

                try
                {
                    // Handlers are attached just before installation and removed in finally, so
                    // the handlers see this context's events only during this call.
                    context.ComponentProgress += OnComponentProgress;
                    context.ItemProgress += OnItemProgress;
                    context.LogItemException += OnLogItemException;
                    if (context is IPackageInstallationContext4)
                    {
                        ((IPackageInstallationContext4)context).PostInstallActionProgress += OnPostInstallActionProgress;
                    }

                    // Allowed only for the duration of Install, and reset in finally even when
                    // installation throws.
                    ComponentManager.Singleton.PermitUnresolvedAssembliesIfPresentInGAC = true;
                    return packageEngine.Install(context) ? 0 : 1;
                }
                finally
                {
                    ComponentManager.Singleton.PermitUnresolvedAssembliesIfPresentInGAC = false;
                    context.ComponentProgress -= OnComponentProgress;
                    context.ItemProgress -= OnItemProgress;
                    context.LogItemException -= OnLogItemException;
                    if (context is IPackageInstallationContext4)
                    {
                        ((IPackageInstallationContext4)context).PostInstallActionProgress -= OnPostInstallActionProgress;
                    }

                    // Both flags are read after installation and written as R and O records,
                    // whether installation succeeded, failed or threw.
                    if (context.NeedRestart) s_output.FlagRestart();
                    if (context is IPackageInstallationContext4 && ((IPackageInstallationContext4)context).NeedOptionProtection)
                    {
                        s_output.FlagOptionProtection();
                    }
                }
            }
        }

        /// <summary>
        /// Uninstalls the package with exactly this Guid and Version; the installed package object
        /// is also the event source. The result is 0 whenever Uninstall returns. An exception
        /// propagates to RunPackageManager, which returns 1.
        /// </summary>
        static int Uninstall(IPackageEngine packageEngine, Guid packageGuid, Version packageVersion)
        {
            var context = packageEngine.GetInstalledPackage(packageGuid, packageVersion);
            if (context == null)
            {
                Console.Error.WriteLine(Properties.Resources.PackageNotInstalled);
                return 1;
            }

            try
            {
                context.ComponentProgress += OnComponentProgress;
                context.ItemProgress += OnItemProgress;
                context.LogItemException += OnLogItemException;
                packageEngine.Uninstall(context);
                return 0;
            }
            finally
            {
                context.ComponentProgress -= OnComponentProgress;
                context.ItemProgress -= OnItemProgress;
                context.LogItemException -= OnLogItemException;
                // Read after removal, so a restart request is recorded as an R record even when
                // Uninstall throws.
                if (context.NeedRestart) s_output.FlagRestart();
            }
        }

        /// <summary>
        /// Uninstalls every package the engine lists, one after another, fetching each by Id and
        /// Version to get an object that raises events. An exception from any package stops the
        /// loop and propagates, leaving the later packages installed. A null list returns 0.
        /// </summary>
        static int UninstallAll(IPackageEngine packageEngine)
        {
            var installedPackages = packageEngine.GetInstalledPackages();
            if (installedPackages != null)
            {
                foreach (var installedPackage in installedPackages)
                {
                    var context = packageEngine.GetInstalledPackage(installedPackage.Id, installedPackage.Version);

                    // The per-package progress line appears only in verbose mode.
                    if (s_output.Verbose)
                    {
                        string text = string.Format(
                            Properties.Resources.UninstallingPackage,
                            installedPackage.Name.LocalizedString,
                            installedPackage.Version);

                        s_output.WriteProgress(text);
                    }

                    try
                    {
                        context.ComponentProgress += OnComponentProgress;
                        context.ItemProgress += OnItemProgress;
                        context.LogItemException += OnLogItemException;
                        packageEngine.Uninstall(context);
                    }
                    finally
                    {
                        context.ComponentProgress -= OnComponentProgress;
                        context.ItemProgress -= OnItemProgress;
                        context.LogItemException -= OnLogItemException;
                        if (context.NeedRestart) s_output.FlagRestart();
                    }
                }
            }

            return 0;
        }

        #region Event Handlers

        /// <summary>
        /// Writes the item error. When a cancel file is set, it then blocks until another process
        /// answers CANCEL or CONTINUE; without a cancel file the error never cancels. The exception
        /// is remembered so RunPackageManager does not print it again if it escapes.
        /// </summary>
        static void OnLogItemException(object sender, LogItemExceptionEventArgs e)
        {
            s_output.WriteLogItemException(e);

            e.Cancel = ShouldCancel(wait: true);
            s_loggedException = e.Exception;
        }

        /// <summary>
        /// Each progress handler writes its event, then makes a non-blocking check of the cancel
        /// file. It only ever sets Cancel to true and never clears it.
        /// </summary>
        static void OnPostInstallActionProgress(object sender, PostInstallActionProgressEventArgs e)
        {
            s_output.WritePostInstallActionProgress(e);

            if (ShouldCancel(wait: false))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Same pattern as OnPostInstallActionProgress, for single items.
        /// </summary>
        static void OnItemProgress(object sender, ItemProgressEventArgs e)
        {
            s_output.WriteItemProgress(e);

            if (ShouldCancel(wait: false))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Same pattern again, for whole components.
        /// </summary>
        static void OnComponentProgress(object sender, ComponentProgressEventArgs e)
        {
            s_output.WriteComponentProgress(e);

            if (ShouldCancel(wait: false))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Reports whether another process asked to cancel. With wait false it is one non-blocking
        /// check that returns true only when the file's entire content is exactly CANCEL. With wait
        /// true it blocks for an answer and then empties the file for the next question.
        /// </summary>
        static bool ShouldCancel(bool wait)
        {
            if (s_cancelFile == null)
            {
                return false;
            }

            if (wait)
            {
                // Waits with no time limit, polling every 100 ms, for the file to appear.
                while (!File.Exists(s_cancelFile))
                {
                    Thread.Sleep(100);
                }

                bool? cancel = null;
                while (cancel == null)
                {
                    // A read that fails with IOException, for example while the other process
                    // holds the file, leaves content empty, and the loop retries after 100 ms.
                    string content = string.Empty;
                    try
                    {
                        content = File.ReadAllText(s_cancelFile);
                    }
                    catch (IOException)
                    {
                    }

                    // Only the end of the content counts; for example, text ending in ...CONTINUE
                    // yields false. A line break after the word matches neither branch, so polling
                    // continues.
                    if (content.EndsWith("CANCEL"))
                    {
                        cancel = true;
                    }
                    else if (content.EndsWith("CONTINUE"))
                    {
                        cancel = false;
                    }

                    Thread.Sleep(100);
                }

                // Empties the file so the next item error waits for a fresh answer. It makes up to
                // 100 attempts 100 ms apart, about 10 s in total, after which the answer is
                // returned anyway.
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        File.WriteAllText(s_cancelFile, "");
                    }
                    catch
                    {
                        Thread.Sleep(100);
                        continue;
                    }

                    break;
                }

                return cancel.Value;
            }
            else
            {
                // Unlike the waiting branch, this requires exact equality, so CANCEL followed by a
                // line break does not cancel here. Read errors count as no cancel.
                if (File.Exists(s_cancelFile))
                {
                    try
                    {
                        if (File.ReadAllText(s_cancelFile) == "CANCEL")
                        {
                            return true;
                        }
                    }
                    catch (IOException)
                    {
                    }
                }

                return false;
            }
        }

        #endregion
    }

    /// <summary>
    /// Turns each message into a one-line record made of a type letter plus text. The record goes
    /// to the progress file if one is set, otherwise readable text goes to the console; it is also
    /// appended to the log file if one is set.
    /// </summary>
    internal class Output
    {
        /// <summary>
        /// Set once from --verbose. It gates component, item and post-install progress, as well as
        /// the per-package line in UninstallAll.
        /// </summary>
        internal bool Verbose { get; private set; }

        private string _progressFile;
        private string _logFile;

        internal Output(string progressFile, string logFile, bool verbose)
        {
            _progressFile = progressFile;
            _logFile = logFile;
            Verbose = verbose;
        }

        internal void WriteInfo()
        {
            WriteInfo(string.Empty);
        }

        /// <summary>
        /// Info, progress and error messages use the same text for the file record and the console.
        /// </summary>
        internal void WriteInfo(string text)
        {
            Write("I", text, text);
        }

        internal void WriteProgress(string text)
        {
            Write("P", text, text);
        }

        internal void WriteError(string text)
        {
            Write("E", text, text);
        }

        /// <summary>
        /// Restart and option-protection flags pass null as console text, so they appear only as R
        /// and O records in the progress and log files.
        /// </summary>
        internal void FlagRestart()
        {
            Write("R", string.Empty, null);
        }

        internal void FlagOptionProtection()
        {
            Write("O", string.Empty, null);
        }

        /// <summary>
        /// Item errors are written whatever Verbose is. The file record is X kind;data;message,
        /// with CR and LF in the message escaped by EscapeHelper. The whole record is passed as the
        /// prefix, and Write replaces line breaks only in its second argument.
        /// </summary>
        internal void WriteLogItemException(LogItemExceptionEventArgs e)
        {
            string progressFileText = string.Format(
                "X{0};{1};{2}",
                e.Item.GetKindText(),
                e.Item.GetDataText(),
                EscapeHelper.Escape(e.Exception.Message, '\r', '\n'));

            string itemText = string.Format("{0}: {1}", e.Item.GetKindText(), e.Item.GetDataText());
            string consoleText = string.Format(Resources.LogItemException, itemText, e.Exception.Message);
            Write(progressFileText, string.Empty, consoleText);
        }

        internal void WritePostInstallActionProgress(PostInstallActionProgressEventArgs e)
        {
            if (Verbose)
            {
                // Record layout: A, then current component;finished components;total
                // components;current action;finished actions;total actions. The console shows only
                // the indented action.
                string progressFileText = string.Format(
                    "A{0};{1};{2};{3};{4};{5}",
                    e.CurrentComponent,
                    e.FinishedComponents,
                    e.TotalComponents,
                    e.CurrentAction,
                    e.FinishedActions,
                    e.TotalActions);

                string consoleText = "    " + e.CurrentAction;
                Write(progressFileText, string.Empty, consoleText);
            }
        }

        internal void WriteItemProgress(ItemProgressEventArgs e)
        {
            if (Verbose)
            {
                // Record layout: M, then current component;current item;finished items;total
                // items. The console shows the indented item.
                string progressFileText = string.Format(
                    "M{0};{1};{2};{3}",
                    e.CurrentComponent,
                    e.CurrentItem,
                    e.FinishedItems,
                    e.TotalItems);

                string consoleText = "    " + e.CurrentItem;
                Write(progressFileText, string.Empty, consoleText);
            }
        }

        internal void WriteComponentProgress(ComponentProgressEventArgs e)
        {
            if (Verbose)
            {
                // Record layout: C, then current component;finished;total. The console shows the
                // component name.
                string progressFileText = string.Format(
                    "C{0};{1};{2}",
                    e.CurrentComponent,
                    e.FinishedComponents,
                    e.TotalComponents);

                Write(progressFileText, string.Empty, e.CurrentComponent);
            }
        }

        private void Write(string progressFilePrefix, string progressFileText, string consoleText)
        {
            // CR and LF in progressFileText become spaces so each record stays on one line; the
            // prefix is used as is. For example, Write("E", "a\nb", "a\nb") produces the record Ea
            // b, while the console still prints the line break.
            string line = string.Format("{0}{1}{2}", progressFilePrefix, progressFileText.Replace('\r', ' ').Replace('\n', ' '), Environment.NewLine);
            if (_progressFile != null)
            {
                // A failed append, for example while another process holds the file, is retried up
                // to 100 times, 100 ms apart. After that the record is dropped without an error.
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        File.AppendAllText(_progressFile, line);
                    }
                    catch
                    {
                        Thread.Sleep(100);
                        continue;
                    }

                    break;
                }
            }
            else
            {
                // Without a progress file, the console gets the readable text; null console text
                // writes nothing.
                if (consoleText != null)
                {
                    Console.Out.WriteLine(consoleText);
                }
            }

            if (_logFile != null)
            {
                // The log receives the same record as the progress file, but with a single
                // attempt, so an I/O failure here propagates to the caller.
                File.AppendAllText(_logFile, line);
            }
        }
    }

    /// <summary>
    /// Turns on all three profile checks. Each finding clears Successful, and every callback
    /// returns true. RunPackageManager takes the exit code from CheckProfile's own return value,
    /// not from this field.
    /// </summary>
    internal class CheckProfileReporter : ICheckProfileReporter
    {
        public bool Successful;

        public bool CheckMissingPlugInVersions
        {
            get { return true; }
        }
        public bool CheckMissingPlugInKeys
        {
            get { return true; }
        }
        public bool CheckInvalidPlugInKeys
        {
            get { return true; }
        }

        public bool OnPlugInVersionIsMissing(Guid plugInGuid)
        {
            Successful = false;
            return true;
        }
        public bool OnPlugInKeyIsMissing(PlugInInformation plugInInfo)
        {
            Successful = false;
            return true;
        }
        public bool OnPlugInKeyIsInvalid(PlugInInformation plugInInfo)
        {
            Successful = false;
            return true;
        }
    }
}
