/*
 * Collects the files attached to a crash report: the primary project file, if one is open, and a
 * generated text file listing the runtime environment and the version chosen for each plug-in.
 * GetExtraFiles is an iterator, so both files are built only when the caller first enumerates it,
 * and it then yields everything gathered in the shared _files list. ComponentManager has to be set
 * beforehand, because CreateVersionsFile uses the manager without a null check.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Crash;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;


namespace Utility
{
    public class MasterToolExtraFiles : ICrashExtraFiles
    {
        /// <summary>
        /// Filled by CreateProjectFile and CreateVersionsFile with pairs of display name and path;
        /// entries are only appended here.
        /// </summary>
        private List<CrashExtraFile> _files = new List<CrashExtraFile>();
        
        private PELTELOR.ElreVia.Core.Components.ComponentManager5 _componentManager = null;
        public PELTELOR.ElreVia.Core.Components.ComponentManager5 ComponentManager
        {
            get { return _componentManager; }
            set { _componentManager = value; }
        }

        #region ICrashExtraFiles Members

        /// <summary>
        /// The project file is added first, so when both files exist it is yielded before
        /// Versions.txt.
        /// </summary>
        public IEnumerable<CrashExtraFile> GetExtraFiles()
        {
            CreateProjectFile();
            CreateVersionsFile(this.ComponentManager);

            foreach (CrashExtraFile n in _files)
            {
                yield return n;
            }

        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exception catching is appropriate here")]
        public void CreateVersionsFile(PELTELOR.ElreVia.Core.Components.ComponentManager componentMgr)
        {
            StreamWriter sw = null;

            try
            {
                // GetTempFileName creates an empty file with a unique name; the writer overwrites
                // it, and the path is later registered under the name Versions.txt.
                string tmpFile = Path.GetTempFileName();
                sw = File.CreateText(tmpFile);

                sw.WriteLine("--------------------------------------------------------------------------------");
                sw.WriteLine(" " + componentMgr.ActiveProfileName + " Versions File ");
                sw.WriteLine(" Created at: {0} ", DateTime.Now.ToLongDateString());
                sw.WriteLine("--------------------------------------------------------------------------------");

                sw.WriteLine(TabbedOutput("Startup Profile:", componentMgr.ActiveProfileName ));
                sw.WriteLine(TabbedOutput("OS Version:", Environment.OSVersion.ToString()));
                sw.WriteLine(TabbedOutput(".NET Version:", Environment.Version.ToString()));

                sw.WriteLine("- - - - - - - - - -");

                // Each plug-in id is resolved to a single version: with no active profile, the
                // first version the cache lists is used, or 0.0 if it lists none; with a profile,
                // that profile's version constraint chooses the version.
                var versions = componentMgr.PlugInCache.GetPlugInsFast();
                foreach (Guid id in versions)
                {
                    try
                    {
                        PlugInName plugInVersion = null;
                        Version version = null;
                        IEnumerable<Version> availableVersions = componentMgr.PlugInCache.GetPlugInVersionsFast(id);
                        if (componentMgr.ActiveProfile == null)
                        {
                            version = new Version();
                            foreach (Version v in availableVersions)
                            {
                                version = v;
                                break;
                            }
                            plugInVersion = new PlugInName(id, version);
                        }
                        else
                        {
                            VersionConstraint cons = componentMgr.ActiveProfile.GetVersionConstraint(id);
                            if (availableVersions == null || cons == null)
                            {
                                // Plug-ins with no known versions, or with no constraint in the
                                // active profile, are left out of the file.
                                continue;
                            }

                            version = cons.FindVersionFast(availableVersions);
                            if (version == null)
                            {
                                continue;
                            }
                            plugInVersion = new PlugInName(id, version);
                        }

                        // If resolving or describing one plug-in throws, the empty catch below
                        // swallows the exception, so that plug-in is omitted and the loop moves on
                        // to the next id.
                        PlugInInformation plugInInfo = componentMgr.PlugInCache.GetPlugInInformation(plugInVersion);
                        sw.WriteLine(TabbedOutput(plugInInfo.Title, version.ToString()));
                    }
                    catch { }
                }

                // The file is registered only after every line is written. If code outside the
                // per-plug-in try throws, nothing is added, and the exception leaves the method
                // after finally closes the writer.
                _files.Add(new CrashExtraFile("Versions.txt", tmpFile));

            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }

        public void CreateProjectFile()
        {
            // SystemInstances.Engine is checked for null here, as in the parent-form lookup
            // in VeltebexMessageBox.
            if (SystemInstances.Engine != null && SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                _files.Add(new CrashExtraFile(System.IO.Path.GetFileName(SystemInstances.Engine.Projects.PrimaryProject.Path),
                                          SystemInstances.Engine.Projects.PrimaryProject.Path));
            }
        }

        /// <summary>
        /// Pads the label with dots so every value starts at the same column. Example: "OS
        /// Version:" is 11 characters, plus a space makes 12, so 28 dots bring the length to 40,
        /// then a space and the value follow. A label of 39 characters or more gets no dots.
        /// </summary>
        private static string TabbedOutput(string st1, string st2)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(st1);
            sb.Append(' ');

            while (sb.Length < 40)
            {
                sb.Append('.');
            }
            sb.Append(' ');

            sb.Append(st2);
            return sb.ToString();
        }

        #endregion
    }
}
