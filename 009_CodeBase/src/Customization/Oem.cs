using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using CodeBase.Customization.Serializable;
using CodeBase.Helper;

namespace CodeBase.Customization
{
    /// <summary>
    /// Exposes the OEM.XML content as a class.
    /// </summary>
    public static class Oem
    {
        /// <summary>
        /// Process-wide cache of the parsed file; it is filled once and the statics have no
        /// locking.
        /// </summary>
        private static OemSerializable _oem;
        private static ProjectProfiles _profiles;
        private static string _culture;

        /// <summary>
        /// OEM file name. By default is OEM.xml.
        /// </summary>
        /// <value>Marshal string for OEM file name.</value>
        public static string OEMFileName { get; set; } = "OEM.xml";

        private const string DefaultCulture = "en";
        /// <summary>
        /// Gets the profiles.
        /// </summary>
        /// <value>
        /// The _profiles.
        /// </value>
        public static ProjectProfiles Profiles
        {
            get
            {
                if (_profiles == null)
                {
                    // Built on first access; later changes to OEMFileName do not rebuild it.
                    _profiles = new ProjectProfiles(OemDeserialized);
                }

                return _profiles;
            }
        }

        /// <summary>
        /// Gets the configurations.
        /// </summary>
        /// <value>
        /// The configurations.
        /// </value>
        public static OemConfigurations Configurations
        {
            get { return OemDeserialized.Configurations; }
        }

        /// <summary>
        /// Gets the user permissions.
        /// </summary>
        /// <value>
        /// The user permissions.
        /// </value>
        public static OemUserPermissions UserPermissions
        {
            get { return OemDeserialized.UserPermissions; }
        }

        /// <summary>
        /// Gets the permissions.
        /// </summary>
        /// <value>
        /// The permissions.
        /// </value>
        public static OemNJCompatibleModules NJCompatibleModules
        {
            get { return OemDeserialized.NJCompatibleModules; }
        }

        /// <summary>
        /// Gets the OEM profibus.
        /// </summary>
        /// <value>
        /// The OEM profibus.
        /// </value>
        public static OemProfibus Profibus
        {
            get { return OemDeserialized.Profibus; }
        }

        /// <summary>
        /// Gets the wizard.
        /// </summary>
        /// <value>The wizard.</value>
        public static OemWizard Wizard
        {
            get { return OemDeserialized.Wizard; }
        }

        /// <summary>
        /// Gets the OEM file location.
        /// </summary>
        /// <value>
        /// The OEM file path.
        /// </value>
        public static string OemFilePath
        {
            get
            {
                // The file is looked up beside this assembly, not in the working directory.
                return Path.Combine(AssemblyHelper.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly()), OEMFileName);
            }
        }

        private static OemSerializable OemDeserialized
        {
            get
            {
                if (_oem == null)
                {
                    // The first access reads and parses the file; a missing or invalid file throws
                    // here from whichever member was touched first.
                    LoadOem();
                }

                return _oem;
            }
        }

        /// <summary>
        /// Gets the localized string saved in OEM.
        /// </summary>
        /// <param name="name">The string ID.</param>
        /// <returns>The localized string value.</returns>
        public static string GetString(string name)
        {
            // The culture is resolved once and cached, so a UI language change later in the
            // session is not picked up.
            if (string.IsNullOrEmpty(_culture))
            {
                LoadCulture();
            }

            // Looks for the current two-letter language first, e.g. "de" for German.
            var str = OemDeserialized.Strings.FirstOrDefault(s => s.Name == name && s.Language == _culture);
            if (str == null)
            {
                // Falls back to English; if the current culture is already English, the second
                // lookup is skipped.
                if (_culture != DefaultCulture)
                {
                    str = OemDeserialized.Strings.FirstOrDefault(s => s.Name == name && s.Language == DefaultCulture);
                }
            }

            if (str == null)
            {
                // A null result means no entry, which ProjectProfiles uses to fall back to the raw
                // name.
                return null;
            }

            if (str.Value == null)
            {
                // An entry with no text returns an empty string rather than null, which callers
                // can tell apart from a missing entry.
                return string.Empty;
            }

            return str.Value;
        }

        /// <summary>
        /// Gets the common objects available to project.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <returns>The common objects.</returns>
        public static IEnumerable<IWizardObject> GetCommonObjects(string profile)
        {
            // An unknown profile name yields an empty sequence.
            var oemProfile = GetProfile(profile);
            if (oemProfile != null)
            {
                if (oemProfile.CommonTasks != null)
                {
                    // Tasks come before POUs; the wizard sees them in file order. The sequence is
                    // lazy and each enumeration builds new wrappers.
                    foreach (var commonTask in oemProfile.CommonTasks)
                    {
                        yield return new Task(commonTask);
                    }
                }

                if (oemProfile.CommonPous != null)
                {
                    foreach (var commonPou in oemProfile.CommonPous)
                    {
                        yield return new Pou(commonPou);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the interrupt objects available to project.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <returns>The interrupt objects.</returns>
        public static IEnumerable<IWizardObject> GetInterruptObjects(string profile)
        {
            // Same ordering and laziness as GetCommonObjects.
            var oemProfile = GetProfile(profile);
            if (oemProfile != null)
            {
                if (oemProfile.InterruptTasks != null)
                {
                    foreach (var interruptTask in oemProfile.InterruptTasks)
                    {
                        yield return new Task(interruptTask);
                    }
                }

                if (oemProfile.InterruptPous != null)
                {
                    foreach (var interruptPou in oemProfile.InterruptPous)
                    {
                        yield return new Pou(interruptPou);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the free objects available to project.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <returns>The free objects.</returns>
        public static IEnumerable<IWizardObject> GetFreeObjects(string profile)
        {
            // Same ordering and laziness as GetCommonObjects.
            var oemProfile = GetProfile(profile);
            if (oemProfile != null)
            {
                if (oemProfile.FreeTasks != null)
                {
                    foreach (var freeTask in oemProfile.FreeTasks)
                    {
                        yield return new Task(freeTask);
                    }
                }

                if (oemProfile.FreePous != null)
                {
                    foreach (var freePou in oemProfile.FreePous)
                    {
                        yield return new Pou(freePou);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the task from OEM file or null if not exists.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <param name="taskName">The task name.</param>
        /// <returns>The OEM task or null if not exists.</returns>
        public static BaseTask GetTask(string profile, string taskName)
        {
            var oemProfile = GetProfile(profile);

            OemTask returnTask = null;
            if (oemProfile != null)
            {
                // The search order is common, then interrupt, then free tasks; the first name
                // match wins if a name repeats across groups.
                if (oemProfile.CommonTasks != null)
                {
                    // Names are compared exactly, so the match is case-sensitive.
                    returnTask = oemProfile.CommonTasks.FirstOrDefault(t => t.TaskName == taskName);
                }

                if (returnTask == null && oemProfile.InterruptTasks != null)
                {
                    returnTask = oemProfile.InterruptTasks.FirstOrDefault(t => t.TaskName == taskName);
                }

                if (returnTask == null && oemProfile.FreeTasks != null)
                {
                    returnTask = oemProfile.FreeTasks.FirstOrDefault(t => t.TaskName == taskName);
                }
            }

            if (returnTask != null)
            {
                return new Task(returnTask);
            }

            return null;
        }

        /// <summary>
        /// Gets the value indicatinf if profile has complete acess in add elemnets... dialog.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <returns>True if has complete access.</returns>
        public static bool GetCompleteAccess(string profile)
        {
            var oemProfile = GetProfile(profile);
            if (oemProfile == null)
            {
                return false;
            }

            return oemProfile.CompleteAccess;
        }

        /// <summary>
        /// Gets all the configured task in OEM file.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <returns>A list of tasks.</returns>
        public static IEnumerable<BaseTask> GetAllTasks(string profile)
        {
            // Lazy; it yields common, interrupt and free tasks in that order.
            var oemProfile = GetProfile(profile);

            if (oemProfile != null)
            {
                if (oemProfile.CommonTasks != null)
                {
                    foreach (var commonTask in oemProfile.CommonTasks)
                    {
                        yield return new Task(commonTask);
                    }
                }

                if (oemProfile.InterruptTasks != null)
                {
                    foreach (var interruptTask in oemProfile.InterruptTasks)
                    {
                        yield return new Task(interruptTask);
                    }
                }

                if (oemProfile.FreeTasks != null)
                {
                    foreach (var freeTask in oemProfile.FreeTasks)
                    {
                        yield return new Task(freeTask);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the regular expression task based on task name. If not exists a RegularExpression that satisfies the taskName is'null.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <param name="taskName">Name of the task.</param>
        /// <returns>The task or null.</returns>
        public static RegularExpressionTask GetRegexTask(string profile, string taskName)
        {
            var oemProfile = GetProfile(profile);

            OemRegularExpression returnTask = null;
            if (oemProfile != null && oemProfile.TaskRegularExpressions != null)
            {
                // The first expression in file order that matches wins, so list the more specific
                // patterns first. Each is compiled on every call, and a bad pattern throws.
                // IsMatch is unanchored, so "TASK" matches "MyTASK1" unless the pattern uses ^ and
                // $.
                returnTask = oemProfile.TaskRegularExpressions.FirstOrDefault(t => new System.Text.RegularExpressions.Regex(t.Expression).IsMatch(taskName));
            }

            if (returnTask != null)
            {
                return new RegularExpressionTask(returnTask);
            }

            return null;
        }

        /// <summary>
        /// Gets all the configured regular expression task in OEM file.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <returns>A list of tasks.</returns>
        public static IEnumerable<RegularExpressionTask> GetAllRegexTasks(string profile)
        {
            var oemProfile = GetProfile(profile);

            if (oemProfile != null && oemProfile.TaskRegularExpressions != null)
            {
                foreach (var regexTask in oemProfile.TaskRegularExpressions)
                {
                    yield return new RegularExpressionTask(regexTask);
                }
            }
        }

        /// <summary>
        /// Gets the default task.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <returns>The default task or null.</returns>
        public static BaseTask GetDefaultTask(string profile)
        {
            var oemProfile = GetProfile(profile);

            // DefaultTask is optional per profile; a null result means none is configured.
            if (oemProfile != null && oemProfile.DefaultTask != null)
            {
                return new Task(oemProfile.DefaultTask);
            }

            return null;
        }

        /// <summary>
        /// Gets the allowness to create other tasks not configured.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <returns>true or false for allowness.</returns>
        public static bool VerifyAllowCreateOtherTasks(string profile)
        {
            var oemProfile = GetProfile(profile);
            if (oemProfile == null)
            {
                // An unknown profile denies creating other tasks.
                return false;
            }

            return oemProfile.AllowCreateOtherTasks;
        }

        private static void LoadOem()
        {
            XmlSerializer reader = new XmlSerializer(typeof(OemSerializable));
            using (var stream = new StreamReader(OemFilePath))
            {
                // DTD processing is prohibited, so a file that declares a DTD is rejected at parse
                // time.
                using (XmlReader xmlReader = new XmlTextReader(stream) { DtdProcessing = DtdProcessing.Prohibit })
                {
                    _oem = (OemSerializable)reader.Deserialize(xmlReader);
                }
            }
        }

        private static void LoadCulture()
        {
            // Follows the ELREVIA startup culture when the component manager exists; otherwise it
            // uses the OS UI culture, e.g. outside the IDE.
            var culture =
                PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton != null
                ? (PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.SameStartupCultureAsOS ? 
                    CultureInfo.CurrentUICulture : 
                        PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.SpecificStartupCulture)
                : CultureInfo.CurrentUICulture;
              
            // Only the language part is kept, e.g. "pt-BR" becomes "pt", so string entries must
            // use two-letter codes.
            _culture = culture.TwoLetterISOLanguageName;
          
        }

        private static OemProfile GetProfile(string profile)
        {
            // First match by exact name; a null result means the profile does not exist.
            return OemDeserialized.Profiles.Profiles.FirstOrDefault(prof => prof.Name == profile);
        }
    }
}
