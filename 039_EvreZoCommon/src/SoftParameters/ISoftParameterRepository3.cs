/*
 * Extends the repository with language management, application macro updates, unit selector
 * management and the multi-language and custom top menu switches. Languages and unit selectors
 * follow the same New, Add, Update, Delete and Get pattern as the base repository's other objects,
 * with each Get taking a nullable id.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.ObjectModel;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface ISoftParameterRepository3 : ISoftParameterRepository2
    {
        bool EnableMultiLanguages { get; set; }

        // ILanguage Object Management
        ILanguage NewLanguage();
        ILanguage AddLanguage(ILanguage languageToCreate);
        /// <summary>
        /// Takes the name from before the edit, because the language object passed in already
        /// carries the new name.
        /// </summary>
        void UpdateLanguage(string preUpdateName, ILanguage languageToUpdate);
        void DeleteLanguage(ILanguage languageToDelete);
        ILanguage GetLanguage(int? id);

        // Implicit enumeration of ? Objects is not supported when using NTlm.
        ObservableCollection<ILanguage> Languages { get; }

        /// <summary>
        /// UpdateApplicationMacro is the replacement named in the message of the obsolete
        /// UpdateApplicationMacroEnum.
        /// </summary>
        void UpdateApplicationMacro(IMacro macroToUpdate);

        /// <summary>
        /// Unit Manager functions for ISoftParameterUnitSelection
        /// </summary>
        ISoftParameterUnitSelector GetSoftParameterUnitSelector(int? id);
        ISoftParameterUnitSelector NewSoftParameterUnitSelector();
        ISoftParameterUnitSelector AddSoftParameterUnitSelector(ISoftParameterUnitSelector unitSelectorToAdd);
        void UpdateSoftParameterUnitSelector(ISoftParameterUnitSelector unitSelectorToUpdate);
        void DeleteSoftParameterUnitSelector(ISoftParameterUnitSelector unitSelectorToDelete);
        ObservableCollection<ISoftParameterUnitSelector> SoftParameterUnitSelectors { get; }

        bool EnableCustomTopMenu { get; set; }
    }
}
