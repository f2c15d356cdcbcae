/*
 * Starts the desktop tool. It first refuses a second copy launched from the same executable, then
 * shows a splash screen while the component manager initializes on a worker thread. It rebuilds
 * the plug-in cache when needed, loads a fixed profile and initializes the engine. The engine's
 * Initialized handler builds the main form and runs the message loop until that form closes, then
 * shuts the engine down. Closing the form may prompt to save a non-default project, with
 * GetDirtyState committing pending view edits first.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using System.Diagnostics;

namespace EvreZo.Inverter.BrilaVia
{
    static class Program
    {
        #region Fields

        static readonly Guid GUID_FILESAVEASCOMMAND = new Guid("{6D0D9CC5-67A2-46fd-9D29-FDFA326321E5}");
        /// <summary>
        /// Main extends this with the core library version, and the result becomes the caption of
        /// both the splash screen and the main form.
        /// </summary>
        static private string productTitle = "Seldelio Drive Quicktool " + Application.ProductVersion.ToString();
        /// <summary>
        /// Shared by Main, which shows it and finally hides it, and by Engine_Initialized, which
        /// closes it once the main view is in place.
        /// </summary>
        static private SplashScreen splash = null;

        #endregion

        #region Public methods

        [STAThread]
        static void Main()
        {

            // Registers a runtime license key with a licensing library before any other startup
            // work.
            Abt.Licensing.Core.Credentials.SetRuntimeLicenseKey(@"<LicenseContract>
              <Customer>Example Customer Ltd</Customer>
              <OrderId>ORDER-ID-PLACEHOLDER</OrderId>
              <LicenseCount>1</LicenseCount>
              <IsTrialLicense>false</IsTrialLicense>
              <SupportExpires>03/14/2017 00:00:00</SupportExpires>
              <ProductCode>SC-WPF-2D-PRO</ProductCode>
              <KeyCode>LICENSE-KEY-PLACEHOLDER</KeyCode>
            </LicenseContract>");

            // Runs first, so a duplicate launch exits before any splash screen, thread or plug-in
            // work is started.
            CheckForAppAlreadyRunning();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Ensures a WPF Application object exists in this WinForms process. OnExplicitShutdown
            // keeps it from shutting down just because its windows close.
            if (System.Windows.Application.Current == null)
            {
                new System.Windows.Application() { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown };
            }

            try
            {
                splash = new SplashScreen();
                splash.Text = productTitle;

                // The splash form may cause messages to be sent to form1's window handle,
                // eg. the WM_SETTEXT message. If we just show and close the form, the
                // messages may arrive at form1's window after it has already closed,
                // leading to an access violation in the users process. Therefore, we
                // force the splash form to process all messages before proceeding.
                splash.Show();

                // Component manager setup runs on a worker thread. Meanwhile the loop below pumps
                // messages so the splash stays responsive, and the code after it touches
                // ComponentManager.Singleton only once that thread has ended.
                Thread th = new Thread(new ThreadStart(InitializeComponentManager));
                th.Name = "Initialize Component Manager";
                th.Start();

                while (th.IsAlive)
                    Application.DoEvents();

            }
            catch (Exception)
            {
            }

            // If the core version cannot be read, the title keeps its plain form and startup
            // continues.
            try
            {
                productTitle = productTitle + "  (Based on ElreVia V" + GetCoreVersion() + ")";
                splash.Text = productTitle;
            }
            catch
            {

            }

            try
            {
                // Explicitely set the UI culture of the main thread to the operating system's culture.
                // We want to make sure that our UI culture (used for resource lookup) is independend from the
                // CLR version used.

                if (!ComponentManager.Singleton.SameStartupCultureAsOS)
                    Thread.CurrentThread.CurrentUICulture = ComponentManager.Singleton.SpecificStartupCulture;

                // Short-circuit evaluation means VersionChanged, which also records the current
                // version, runs only when Firstrun is already false. NoPlugins and NoManagedLibs
                // are checked only if the earlier tests are false.
                if (Properties.Settings.Default.Firstrun || VersionChanged() || NoPlugins() || NoManagedLibs())
                {
                    // Reset plugincache
                    ComponentManager.Singleton.ResetPlugInCache();
                    ComponentManager.Singleton.InitializePlugInCache(null);

                    Properties.Settings.Default.Firstrun = false;    
                }

                // Set our profile, i.e. decide which plugins to load
                using (FileStream fs = new FileStream(Path.Combine(ComponentManager.Singleton.ProfilesFolder, "QuickTool.profile"), FileMode.Open, FileAccess.Read))
                {
                    // The profile file must exist in the profiles folder. FileMode.Open throws
                    // otherwise, which reaches the message box below and skips engine
                    // initialization.
                    Profile profile = Profile.FromStream(fs);
                    ComponentManager.Singleton.SetActiveProfile("QuickTool", profile);
                }

                // Create system instances and initialize
                ComponentManager.Singleton.CreateSystemInstances(splash.ShowProgress);
                // The handler is subscribed before Initialize is called so the event cannot be
                // missed.
                SystemInstances.Engine.Initialized += new EngineStateHandler(Engine_Initialized);
                SystemInstances.Engine.Initialize();
            }
            catch (Exception e)
            {
                // Only the exception message is shown, not its type or stack trace.
                string printe = e.Message;
                MessageBox.Show(printe, "Seldelio Drive Quicktool 2", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
              
            }
            finally
            {
                // Hides the splash whether or not startup succeeded, so a failure before the main
                // form appears does not leave it on screen.
                if (splash != null) splash.Hide();
            }
        }


        #endregion

        /// <summary>
        /// Looks up processes by a fixed executable name and checks further only when more than one
        /// is found. Another process counts as a duplicate only when its main module path equals
        /// this assembly's location, ignoring case. The same program installed in a different
        /// folder may therefore run alongside. Processes whose MainModule cannot be read are
        /// skipped by the empty catch.
        /// </summary>
        private static void CheckForAppAlreadyRunning()
        {
           
            //we are allowed to have multiple versions of PDQII open
            //just not multiple opens of the same version...
            Process[] localByName = Process.GetProcessesByName("PDDRIVEQUICK2");

            bool isOpen = false;

            //more than one instance of our app is running...
            if (localByName.Length > 1)
            {
                int currentId = Process.GetCurrentProcess().Id;
                foreach (Process p in localByName)
                {
                    if (p.Id == currentId)
                        continue;

                    try
                    {
                        if (string.Equals(p.MainModule.FileName, System.Reflection.Assembly.GetExecutingAssembly().Location, StringComparison.OrdinalIgnoreCase))
                        {
                            isOpen = true;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            if (isOpen)
            {
                MessageBox.Show("An instance of PDD QUICK2 is already open...\n Can't open multiple copies...\n Please close PDD QUICK2 and try again\n PDD QUICK2 will now Close", "Another Instance of PDD QUICK2 Is Running", MessageBoxButtons.OK, MessageBoxIcon.Error);
         
                // Ends the process with exit code 0 after the user acknowledges the message.
                Environment.Exit(0);
            }
            
        }

        /// <summary>
        /// Writes repository locations under the common ElreVia data folder. It appends a
        /// [QuickTool] section to an existing ini that lacks one (matched case-insensitively), or
        /// creates the file with [Default] and [QuickTool] sections. Errors go to the trace only.
        /// </summary>
        static void CreateOrAmmendIniFile()
        {
            try
            {
                string iniFilePath;
                string elreviaAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\ElreVia";
                if (Environment.Is64BitOperatingSystem)
                {
                    iniFilePath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\Seldelio Fennotor Manufacturing Ltd\PDQ\3S ElreVia\QuickTool\Settings\RepositoryLocations.ini";
                }
                else
                {
                    iniFilePath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Seldelio Fennotor Manufacturing Ltd\PDQ\3S ElreVia\QuickTool\Settings\RepositoryLocations.ini";
                }

                StringBuilder sb = new StringBuilder();

                if (File.Exists(iniFilePath))
                {
                    StreamReader sr = new StreamReader(iniFilePath);
                    sb.Append(sr.ReadToEnd());
                    sr.Close();

                    if (!sb.ToString().ToUpperInvariant().Contains("[QUICKTOOL]"))
                    {
                        sb.Clear();

                        sb.AppendLine(@"[QuickTool]");
                        MakePathBlock(elreviaAppDataFolder, sb);

                        FileStream fs = new FileStream(iniFilePath, FileMode.Append);
                        byte[] bytes = Encoding.ASCII.GetBytes(sb.ToString());
                        fs.Write(bytes, 0, bytes.Length);
                        fs.Flush();
                        fs.Close();
                    }
                }
                else
                {
                    sb.AppendLine(@"[Default]");
                    MakePathBlock(elreviaAppDataFolder, sb);
                    sb.AppendLine("DummyForUTF-8=a_special_char_ä_for_UTF-8_format");
                    sb.AppendLine(@"[QuickTool]");
                    MakePathBlock(elreviaAppDataFolder, sb);

                    FileStream fs = new FileStream(iniFilePath, FileMode.Create);
                    byte[] bytes = Encoding.ASCII.GetBytes(sb.ToString());
                    fs.Write(bytes, 0, bytes.Length);
                    fs.Flush();
                    fs.Close();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// Appends five key=path lines, each naming a subfolder of commonPath and ending with a
        /// line break. For a commonPath of X, the first line is Devices=X\Devices.
        /// </summary>
        static void MakePathBlock(string commonPath, StringBuilder sb)
        {
                sb.Append("Devices=");
                sb.Append(commonPath);
                sb.AppendLine(@"\Devices");

                sb.Append("Managed Libraries=");
                sb.Append(commonPath);
                sb.AppendLine(@"\Managed Libraries");

                sb.Append("Visual Elements=");
                sb.Append(commonPath);
                sb.AppendLine(@"\Visual Elements");

                sb.Append("Visualization Styles=");
                sb.Append(commonPath);
                sb.AppendLine(@"\Visualization Styles");

                sb.Append("J1939 Databases=");
                sb.Append(commonPath);
                sb.AppendLine(@"\J1939 Databases");


        }

        #region Private methods

        /// <summary>
        /// Builds the main form and registers it as the engine's frame. It then fills the first
        /// split panel with a view from a fixed factory and closes the splash. Any exception shows
        /// its message and skips every remaining step, including engine shutdown.
        /// </summary>
        static void Engine_Initialized()
        {

            try
            {
                Trace.WriteLine("@PDQ:Engine 1");
                MainForm main = new MainForm();
                main.Text = productTitle;

                Trace.WriteLine("@PDQ:Engine 2");
                // GetDirtyState later enumerates the open views through this frame.
                SystemInstances.Engine.Frame = main;

                Trace.WriteLine("@PDQ:Engine 3");
                
                Trace.WriteLine("@PDQ:Engine 5");
              
                // The view is cast to a WinForms control and to a UserControl, so a view of any
                // other kind makes these casts throw.
                IView newView = main.OpenView(MainForm.AC3xxViewFactory, "");
                main.splitContainer1.Panel1.Controls.Add((System.Windows.Forms.Control)(object)newView);
                ((System.Windows.Forms.UserControl)(object)newView).Dock = DockStyle.Fill; 


                Trace.WriteLine("@PDQ:Engine 4");

                splash.Close();
                

                Trace.WriteLine("@PDQ:Engine 6");
                // Hooked before Application.Run so the save prompt runs whenever the user closes
                // the form.
                main.FormClosing += main_FormClosing;

                // Blocks until the main form closes, so the engine shutdown below always comes
                // after the message loop has ended.
                Application.Run(main);

                Trace.WriteLine("@PDQ:Engine 7");

                main.Close();
               
                Trace.WriteLine("@PDQ:Engine 8");
                SystemInstances.Engine.Shutdown();

                Trace.WriteLine("@PDQ:Engine 9");
            }
            catch (Exception e)
            {
                string printe = e.Message;
                MessageBox.Show(printe, "Seldelio Drive Quicktool 3", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                
            }
        }
        /// <summary>
        /// Projects whose file name starts with defaultprojectpdq, in any case, are never checked,
        /// and the primary project's Id is read as a file path. If the project is dirty, Cancel
        /// keeps the form open, Yes saves and then runs save-as, and No closes without saving. An
        /// exception outside the inner blocks is swallowed, and the form then closes.
        /// </summary>
        static void main_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            //Prompt to save changes, unless the project is the default project
            try
            {
                EvreZo.Common.ISeldelioSystemInstance instance;
                IProject p = SystemInstances.Engine.Projects.PrimaryProject;
                System.IO.FileInfo f = new System.IO.FileInfo(p.Id);

                if (!f.Name.ToLowerInvariant().StartsWith("defaultprojectpdq"))
                {
                    // allowCancel is false here, so GetDirtyState returns only Dirty or Clean.
                    DirtyState newDirtyState = GetDirtyState(SystemInstances.Engine.Projects.PrimaryProject, true, false);
                    if (newDirtyState == DirtyState.Dirty)
                    {
                        //Ask if user wants to save changes, then show SaveAs dialog...
                        DialogResult result = MessageBox.Show("Project closing, changes have been made, do you wish to save?",
                        "Project Changes. Save?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Error);

                        if (result == DialogResult.Cancel)
                        {
                            e.Cancel = true;
                        }

                        if (result == DialogResult.Yes)
                        {
                            try
                            {
                                instance = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<EvreZo.Common.ISeldelioSystemInstance>();
                                // Failures of the parameter-set save are ignored, so the save-as
                                // step still runs.
                                var prov = instance.GetAC30Common().CreateParameterSetProvider(false);
                                prov.Save();
                            }
                            catch { }

                            try
                            {
                                // The command is found by its batch name. If none is found,
                                // save-as is skipped and the close goes ahead.
                                string[] args = new string[] { "file", "saveas" };
                                IStandardCommand fileSaveASs = (IStandardCommand)SystemInstances.Engine.CommandManager.GetBatchCommand(args);

                                if (fileSaveASs != null)
                                {
                                    string[] batchArguments = fileSaveASs.CreateBatchArguments();
                                    fileSaveASs.ExecuteBatch(batchArguments);
                                }
                            }
                            catch
                            {
                                // A failing save-as keeps the form open instead of discarding the
                                // changes.
                                e.Cancel = true;
                            }
                        }
                    }

                }
            }
            catch { }
        
        }

        /// <summary>
        /// A null project is reported as Clean. Otherwise every frame view that implements
        /// IHasCommittableChanges commits its changes for the project's handle, and all views are
        /// visited even after one declines. Example: with two views, one returning false,
        /// allowCancel true yields Cancelled. With allowCancel false, the same case falls through
        /// to project.Dirty and yields Dirty or Clean.
        /// </summary>
        internal static DirtyState GetDirtyState(IProject project, bool duringProjectClose, bool allowCancel)
        {
            if (project != null)
            {
                bool cancelled = false;

                if (SystemInstances.Engine.Frame != null)
                {
                    foreach (IView view in SystemInstances.Engine.Frame.GetViews())
                    {
                        IHasCommittableChanges hasChanges = view as IHasCommittableChanges;
                        if (hasChanges != null)
                        {
                            if (!hasChanges.CommitChanges(project.Handle, duringProjectClose,
                                                          allowCancel))
                                cancelled = true;
                        }
                    }
                }

                if (cancelled && allowCancel)
                    return DirtyState.Cancelled;

                if (project.Dirty)
                    return DirtyState.Dirty;
            }

            return DirtyState.Clean;
        }

        /// <summary>
        /// Creates the component manager and builds its plug-in cache on the worker thread started
        /// by Main, while the UI thread keeps pumping messages.
        /// </summary>
        static void InitializeComponentManager()
        {
            new ComponentManager();

            bool bComManInitializedSucessfully;
            ComponentManager.Singleton.InitializePlugInCache(null, out bComManInitializedSucessfully);
        }

        /// <summary>
        /// Reads the file version of Core.dll in the common folder. A missing file throws, which
        /// Main catches, and the title then has no version suffix.
        /// </summary>
        static private string GetCoreVersion()
        {
            return System.Diagnostics.FileVersionInfo.GetVersionInfo(Path.Combine(ComponentManager.Singleton.CommonFolder, "Core.dll")).FileVersion;

        }

        /// <summary>
        /// Returns true when a fixed GUID-named subfolder of the plug-ins folder is absent, which
        /// Main treats as a reason to rebuild the plug-in cache.
        /// </summary>
        public static bool NoPlugins()
        {
            if (Directory.Exists(ComponentManager.Singleton.PlugInsFolder + "\\37934b95-2361-4dd2-b0b8-b21552d57497"))
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Returns true when the vendor folder under Managed Libraries in common application data
        /// is absent, which also triggers a cache rebuild in Main.
        /// </summary>
        public static bool NoManagedLibs()
        {
            if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\ElreVia\\Managed Libraries\\Seldelio Fennotor"))
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Compares the running product version with the stored LastVersion. If they are equal, it
        /// returns false. Otherwise it saves the new version at once and returns true, so only the
        /// first launch after a change reports it. A settings error is traced and leaves the result
        /// true, which causes a cache reset.
        /// </summary>
        public static bool VersionChanged()
        {
            bool bElreViaNeedsReset = true;

            try
            {
                if (Application.ProductVersion.CompareTo(Properties.Settings.Default.LastVersion) == 0)
                {
                    bElreViaNeedsReset = false;
                }
                else
                {
                    Properties.Settings.Default.LastVersion = Application.ProductVersion.ToString();
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }

            return bElreViaNeedsReset;
        }
        #endregion
    }

    class Utilities
    {
        /// <summary>
        /// Matches process names by case-insensitive substring and returns at the first hit. For
        /// example, a name of "note" also matches a process named notepad.
        /// </summary>
        public static bool IsProcessOpen(string name)
        {

            //check whether any running process name contains the given name
            //(pass the name without .exe)
            foreach (Process clsProcess in Process.GetProcesses())
            {
                if (clsProcess.ProcessName.ToLowerInvariant().Contains(name.ToLowerInvariant()))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
