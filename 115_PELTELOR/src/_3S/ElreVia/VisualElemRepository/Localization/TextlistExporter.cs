/*
 * Exports the persisted text lists of a visualization profile to a folder: one default-language
 * export per library and, optionally, one accumulated export per language covering all libraries.
 * Export reaches the repository content through the profile, walks each library ID in the
 * persisted texts table, and passes that library's texts to factory-created language exporters.
 * Per-language exporters are gathered in a map, so every library that supplies a language feeds a
 * single AccumulatingTextlistExporter, which is written after the loop. Three static properties
 * keep the last path, the default language and the localization switch in an option subkey, with
 * fallbacks when a value is unset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
    [TypeGuid("{60D653EB-4AA4-42C6-9BCC-36D9CB315F0C}")]
    public sealed class TextlistExporter : ITextlistExporter
    {
        /// <summary>
        /// Value names under the option subkey, while SUB_KEY names the subkey itself below the
        /// implementation root.
        /// </summary>
        private static readonly string EXPORT_PATH = "LastTextlistExportPath";
        private static readonly string DEFAULT_LANGUAGE = "DefaultLanguage";
        private static readonly string EXPORT_LOCALIZATION = "ExportLocalization";
        private static readonly string SUB_KEY = "{F9E83F32-693B-4E38-9B40-08CDB63192DF}";

        /// <summary>
        /// Falls back to an empty string when no string value is stored, and the setter writes
        /// straight to option storage.
        /// </summary>
        internal static string LastExportPath
        {
            get
            {
                if (OptionKey.HasValue(EXPORT_PATH, typeof(string)))
                    return (string)OptionKey[EXPORT_PATH];
                else
                    return String.Empty;
            }
            set
            {
                OptionKey[EXPORT_PATH] = value;
            }
        }

        /// <summary>
        /// Falls back to en-US when no string value is stored.
        /// </summary>
        internal static string DefaultLanguage
        {
            get
            {
                if (OptionKey.HasValue(DEFAULT_LANGUAGE, typeof(string)))
                    return (string)OptionKey[DEFAULT_LANGUAGE];
                else
                    return "en-US";
            }
            set
            {
                OptionKey[DEFAULT_LANGUAGE] = value;
            }
        }

        /// <summary>
        /// Defaults to true, so localization export stays on until a bool value is stored.
        /// </summary>
        internal static bool ExportLocalization
        {
            get
            {
                if (!OptionKey.HasValue(EXPORT_LOCALIZATION, typeof(bool)))
                    return true;

                return (bool)OptionKey[EXPORT_LOCALIZATION];
            }
            set
            {
                OptionKey[EXPORT_LOCALIZATION] = value;
            }
        }

        /// <summary>
        /// Looks up the root key and calls CreateSubKey on each access, because no key is cached.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get
            {
                IOptionKey opiRootKey = APEnvironment.OptionStorage.GetRootKey(OptionRoot.Implementation);
                return opiRootKey.CreateSubKey(SUB_KEY);
            }
        }

        /// <summary>
        /// Uses the bExportLocalization and stDefaultLanguage arguments rather than the stored
        /// option properties above. bOk starts true and is ANDed with each export result, so one
        /// failed file turns the final message into an error.
        /// </summary>
        public bool Export(IMessageConsumer messageConsumer, IVisualizationProfile profile, string stPath, bool bExportLocalization, string stDefaultLanguage)
        {
            bool bOk = true;
            // All outcomes are reported through the consumer, so a null consumer throws before any
            // work is done.
            if (messageConsumer == null)
                throw new ArgumentNullException("ITextlistExporter.Export needs a valid IMessageConsumer instance");
            // Only the concrete VisualizationProfile exposes the repository profile needed below,
            // so any other implementation is reported as a fatal error and nothing is exported.
            VisualizationProfile vp = profile as VisualizationProfile;
            if (vp == null)
            {
                messageConsumer.ProcessMessage("profile is no instance of VisualizationProfile", Severity.FatalError);
            }
            else
            {
                // Content of another type, or a null ID collection, leaves nothing to export, and
                // the code moves straight to the final report.
                RepositoryContent repCont = vp.RepositoryProfileInternal.Content as RepositoryContent;
                if (repCont != null)
                {
                    PersistantTextsTable ptt = repCont.PersistantTexts;
                    ICollection enuLibIDs = ptt.GetLibraryIDs();
                    if (enuLibIDs != null)
                    {
                        // Keyed by language so that one language found in several libraries
                        // collects into one exporter. For example, libraries A and B that both
                        // have de-DE produce one de-DE entry holding two library exporters.
                        Dictionary<string, AccumulatingTextlistExporter> languageExportMap = new Dictionary<string, AccumulatingTextlistExporter>();
                        foreach (object objLibraryGuid in enuLibIDs)
                        {
                            // IDs that are not strings, and IDs with no entry in the table, are
                            // skipped without a message.
                            string stLibraryGuid = objLibraryGuid as string;
                            if (stLibraryGuid != null)
                            {
                                PersistantTextListObjects ptlo = null;
                                if (ptt.TryGetValue(stLibraryGuid, out ptlo))
                                {
                                    // With a null language, the texts and the exporter cover this
                                    // library alone and are exported at once, unlike the
                                    // per-language exporters below, which are only collected.
                                    ICollection<FullyQualifiedTextlistRow> allModelTexts = ptlo.GetAllTexts(null);
                                    ILanguageExporter defaultLang = LanguageExporterFactory.CreateInstance(stLibraryGuid, null, stDefaultLanguage, allModelTexts);
                                    bOk &= defaultLang.Export(stPath);
                                    if (bExportLocalization)
                                    {
                                        // Each language exporter is created here but not exported
                                        // yet, and the defaultLang variable is reused to hold it
                                        // before it goes to that language's accumulator.
                                        foreach (string stLang in ptlo.GetLanguages())
                                        {
                                            allModelTexts = ptlo.GetAllTexts(stLang);
                                            defaultLang = LanguageExporterFactory.CreateInstance(stLibraryGuid, stLang, stDefaultLanguage, allModelTexts);
                                            AccumulatingTextlistExporter langExporter = null;
                                            if (!languageExportMap.TryGetValue(stLang, out langExporter))
                                            {
                                                langExporter = new AccumulatingTextlistExporter(stLang, stDefaultLanguage);
                                                languageExportMap.Add(stLang, langExporter);
                                            }
                                            langExporter.AddLanguageExporter(defaultLang);
                                        }
                                    }
                                }
                            }
                        }
                        // Runs after every library has been visited, so each accumulator holds all
                        // libraries' rows for its language. An accumulator whose language is
                        // <Default> is never exported and does not affect bOk.
                        foreach (AccumulatingTextlistExporter exporter in languageExportMap.Values)
                        {
                            if (!"<Default>".Equals(exporter.Language))
                                bOk &= exporter.Export(stPath);
                        }
                    }
                }     
            }

            // Sends one summary message no matter how many files were written.
            if (bOk)
                messageConsumer.ProcessMessage(PELTELOR.ElreVia.VisualElemRepository.Strings.LocalizationExportOk_Message, Severity.Information);
            else
                messageConsumer.ProcessMessage(PELTELOR.ElreVia.VisualElemRepository.Strings.LocalizationExportError_Message, Severity.Error);
            return bOk;
        }
    }
}
