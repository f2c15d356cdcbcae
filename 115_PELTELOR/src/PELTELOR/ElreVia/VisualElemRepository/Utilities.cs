// Helpers of the repository for names,
// folders, and look-ups of libraries and signatures in the language model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal static class Utilities
    {
        /// <summary>A repository name: a letter or '_' first, then letters, digits or '_'.</summary>
        internal static bool IsValidIdentifier(string stName)
        {
            if (string.IsNullOrEmpty(stName) || !(char.IsLetter(stName[0]) || stName[0] == '_'))
                return false;
            return stName.All(c => char.IsLetterOrDigit(c) || c == '_');
        }

        /// <summary>
        /// Checks a part of a profile name (nType: 0 company, 1 name, 2 version); the exception
        /// that tells what is wrong, or null. The parts of an extension's name hold no blanks,
        /// and no dots but in its version.
        /// </summary>
        internal static Exception CheckProfileName(string stName, bool bExtension, int nType)
        {
            if (stName == null)
                return new ArgumentNullException("stName");
            if (stName.Trim().Length == 0)
                return new ArgumentException("empty name", "stName");
            if (bExtension && (stName.Contains(" ") || (nType != 2 && stName.Contains("."))))
                return new ProfileNameContainsBlanksOrDotsException(stName);
            return null;
        }

        internal static void CheckProfileNameAndThrow(string stName, bool bExtension, int nType)
        {
            Exception exc = CheckProfileName(stName, bExtension, nType);
            if (exc != null)
                throw exc;
        }

        /// <summary>The full path without a trailing separator; bValid tells whether the path could be read.</summary>
        internal static string NormalizePath(string stPath, out bool bValid)
        {
            try
            {
                bValid = true;
                return Path.GetFullPath(stPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            }
            catch (Exception)
            {
                bValid = false;
                return stPath;
            }
        }

        internal static void DeleteDirectory(string stPath)
        {
            if (Directory.Exists(stPath))
                Directory.Delete(stPath, true);
        }

        /// <summary>Copies the files and subfolders of stSource into stTarget, overwriting files of the same name.</summary>
        internal static void CopyFilesRecursively(string stSource, string stTarget)
        {
            Directory.CreateDirectory(stTarget);
            foreach (string stFile in Directory.GetFiles(stSource))
                File.Copy(stFile, Path.Combine(stTarget, Path.GetFileName(stFile)), true);
            foreach (string stDir in Directory.GetDirectories(stSource))
                CopyFilesRecursively(stDir, Path.Combine(stTarget, Path.GetFileName(stDir)));
        }

        /// <summary>Whether both folders exist and hold the same relative file names with the same bytes.</summary>
        internal static bool FolderContentsEqual(string stFolder1, string stFolder2)
        {
            if (!Directory.Exists(stFolder1) || !Directory.Exists(stFolder2))
                return false;
            List<string> files1 = RelativeFiles(stFolder1);
            List<string> files2 = RelativeFiles(stFolder2);
            if (!files1.SequenceEqual(files2, StringComparer.OrdinalIgnoreCase))
                return false;
            return files1.All(f => File.ReadAllBytes(Path.Combine(stFolder1, f)).SequenceEqual(File.ReadAllBytes(Path.Combine(stFolder2, f))));
        }

        static List<string> RelativeFiles(string stFolder)
        {
            string stRoot = Path.GetFullPath(stFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Directory.GetFiles(stFolder, "*", SearchOption.AllDirectories)
                .Select(f => Path.GetFullPath(f).Substring(stRoot.Length))
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>Tells the user what the consistency check of a repository folder found.</summary>
        internal static void ShowConsistencyMessageBox(ICollection<string> messages)
        {
            APEnvironment.MessageService.Error(string.Join(Environment.NewLine, messages.Concat(new[] { Strings.ConsistencyCheck_Proposal })),
                "VisualElemRepository_ConsistencyCheck", new object[0]);
        }

        /// <summary>The name of the application that the code of a repository source is built in.</summary>
        internal static string RepositoryApplicationName(string stRepositoryName)
        {
            return "VisuElemRepository_" + stRepositoryName;
        }

        /// <summary>The main element library of a profile's libraries, else null.</summary>
        internal static SingleLibraryInformation GetMainLibrary(IEnumerable<SingleLibraryInformation> libraries)
        {
            return libraries == null ? null : libraries.FirstOrDefault(lib => lib.UsageType == VisuLibraryUsage.MainElementLibrary);
        }

        internal static string GetMainLibraryDisplayNameFromProfile(IVisualizationProfile profile)
        {
            VisualizationProfile vp = profile as VisualizationProfile;
            SingleLibraryInformation main = vp != null && vp.ProfileInfo != null ? GetMainLibrary(vp.ProfileInfo.Libraries._Libraries) : null;
            return main != null ? main.DisplayName : null;
        }

        /// <summary>The namespace of a library given by its display name "Title, Version (Company)": its title.</summary>
        internal static string GetLibraryDefaultNamespace(string stLibraryDisplayName)
        {
            return new SingleLibraryInformation(stLibraryDisplayName, VisuLibraryUsage.MainElementLibrary).Title;
        }

        /// <summary>The handle of the open (library) project of that id, if there is one.</summary>
        internal static bool ProjectHandleIfOpened(string stLibraryId, out int nHandle)
        {
            nHandle = -1;
            if (stLibraryId == null)
                return false;
            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                if (string.Equals(project.Id, stLibraryId, StringComparison.OrdinalIgnoreCase))
                {
                    nHandle = project.Handle;
                    return true;
                }
            }
            return false;
        }

        internal static bool IsVisualElementLibrary(int nProjectHandle)
        {
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
            return project != null && project.Library && project.Id != null
                && project.Id.StartsWith("VisuElem", StringComparison.OrdinalIgnoreCase);
        }

        internal static ISignature FindSignatureInLibrary(string stLibrary, string stTypeName)
        {
            IPreCompileContext context;
            return FindSignatureInLibrary(stLibrary, stTypeName, out context);
        }

        /// <summary>The signature of that name in the precompiled library of that id, with its context.</summary>
        internal static ISignature FindSignatureInLibrary(string stLibrary, string stTypeName, out IPreCompileContext context)
        {
            foreach (IPreCompileContext ctx in APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, true))
            {
                if (ctx != null && string.Equals(ctx.LibraryPath, stLibrary, StringComparison.OrdinalIgnoreCase))
                {
                    ISignature[] found = ctx.FindSignature(stTypeName);
                    if (found != null && found.Length > 0)
                    {
                        context = ctx;
                        return found[0];
                    }
                }
            }
            context = null;
            return null;
        }

        /// <summary>The signature of that name in any precompiled context, libraries included.</summary>
        internal static ISignature FindSignatureGlobally(string stTypeName)
        {
            foreach (IPreCompileContext ctx in APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, true))
            {
                ISignature[] found = ctx != null ? ctx.FindSignature(stTypeName) : null;
                if (found != null && found.Length > 0)
                    return found[0];
            }
            return null;
        }

        internal static IVariable[] GetAllVariables(ISignature sign)
        {
            ISignature2 sign2 = sign as ISignature2;
            if (sign2 != null)
                return ((ILanguageModelManager4)APEnvironment.LanguageModelMgr).GetAllVariables(sign2);
            return sign.All ?? new IVariable[0];
        }

        /// <summary>Whether the signature or one of its bases says it implements the interface of that name.</summary>
        internal static bool HasInterface(ISignature sign, string stInterface)
        {
            for (ISignature s = sign; s != null; s = s.BaseSignature as ISignature)
            {
                if (s.InterfaceIds == null)
                    continue;
                foreach (string stName in s.InterfaceIds.Select(id => FindSignatureName(s, id)))
                {
                    if (string.Equals(stName, stInterface, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            return false;
        }

        private static string FindSignatureName(ISignature sign, int nId)
        {
            foreach (IPreCompileContext ctx in APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, true))
            {
                ISignature found = ctx != null && ctx.AllSignatures != null ? ctx.AllSignatures.FirstOrDefault(s => s.Id == nId) : null;
                if (found != null)
                    return found.Name;
            }
            return null;
        }

        internal static IManagedLibrary FindLibraryByDisplayName(string stDisplayName)
        {
            IManagedLibraryRepository repository;
            return APEnvironment.ManagedLibraryMgr.FindLibrary(stDisplayName, out repository);
        }

        /// <summary>The most severe of the messages' severities (Information when there are none).</summary>
        internal static Severity GetMostFatalSeverity(IEnumerable<IMessage> messages)
        {
            Severity[] order = { Severity.Fatal, Severity.FatalError, Severity.Error, Severity.Warning, Severity.Information, Severity.Text };
            int nBest = Array.IndexOf(order, Severity.Information);
            foreach (IMessage message in messages)
            {
                int n = Array.IndexOf(order, message.Severity);
                if (n >= 0 && n < nBest)
                    nBest = n;
            }
            return order[nBest];
        }

        /// <summary>Asks the user the question of that key (its text from the part's strings); the help topic is not shown here.</summary>
        internal static PromptResult Prompt(string stKey, string stHelpTopic, PromptChoice choice, PromptResult defaultResult)
        {
            string stText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stKey);
            return APEnvironment.MessageService.Prompt(stText, choice, defaultResult, stKey, new object[0]);
        }

        /// <summary>Whether the project keeps its libraries out of the pool objects (a project option), else the default.</summary>
        internal static bool GetNoPoolObjectsProjectSpecific(int nProjectHandle, bool bDefault)
        {
            PELTELOR.ElreVia.Core.Options.IOptionKey key = Profiles.OptionsHelper.GetProjectOptionKey();
            if (key != null && key.HasValue("NoPoolObjects", typeof(bool)))
                return (bool)key["NoPoolObjects"];
            return bDefault;
        }

        /// <summary>The category in the languages of the text lists (the category name is its text id).</summary>
        internal static LocalizedEntity<string> GetLocalizableCategories(TextLocalizationHelper helper, string stCategory)
        {
            string stDefault;
            Dictionary<string, string> texts = helper.GetAllLanguageTexts(stCategory, out stDefault);
            return new LocalizedEntity<string>(texts, stDefault);
        }

        /// <summary>Takes the texts of the text id in the attribute from the profile's table of translated texts.</summary>
        internal static void UpdateLocalizedTextsByAttribute(string stAttribute, Hashtable htAttributes, string stLibrary, PersistantTextsTable persistantTexts, ref LocalizedEntity<string> localization)
        {
            string stTextId = htAttributes != null ? htAttributes[stAttribute] as string : null;
            Dictionary<string, string> texts;
            string stDefault;
            if (stTextId != null && persistantTexts.TryGetAllLanguageTexts(stLibrary, stTextId, out texts, out stDefault))
                localization = new LocalizedEntity<string>(texts, stDefault ?? (localization != null ? localization.GetDefault() : null));
        }

        /// <summary>The hotkeys configured for the element.</summary>
        internal static List<PELTELOR.ElreVia.VisualObject.IHotkeyInput> GetHotkeysForElement(PELTELOR.ElreVia.VisualObject.IHotkeysConfiguration config, int nElementId, bool bCloned)
        {
            List<PELTELOR.ElreVia.VisualObject.IHotkeyInput> hotkeys = new List<PELTELOR.ElreVia.VisualObject.IHotkeyInput>();
            foreach (PELTELOR.ElreVia.VisualObject.IHotkeyInput input in config.ConfiguredHotkeys)
            {
                if (input.ElementId == nElementId)
                    hotkeys.Add(bCloned ? (PELTELOR.ElreVia.VisualObject.IHotkeyInput)input.Clone() : input);
            }
            return hotkeys;
        }

        /// <summary>Whether each static text of the visualization's elements stands in the (global) text list.</summary>
        internal static bool AllTextIdsOkInVisualization(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub stub, PELTELOR.ElreVia.TextList.ITextListObject list)
        {
            PELTELOR.ElreVia.VisualObject.IVisualObject vo = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object as PELTELOR.ElreVia.VisualObject.IVisualObject;
            if (vo == null)
                return true;
            HashSet<string> texts = new HashSet<string>();
            for (int i = 0; i < list.Count; i++)
                texts.Add(list.GetTextListRowAt(i).Default);
            PELTELOR.ElreVia.VisualObject.IFlatVisualElementList flat = APEnvironment.CreateFlatVisualElementWrapper();
            flat.Initialize(vo.VisualElemList);
            foreach (PELTELOR.ElreVia.VisualElem.IVisualElem elem in flat)
            {
                if (!string.IsNullOrEmpty(elem.Text) && !texts.Contains(elem.Text))
                    return false;
            }
            return true;
        }
    }
}
