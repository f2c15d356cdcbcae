/*
 * Lets callers drive a customization editor: save with or without commit, create a soft validity
 * function, browse to a function, and mark the editor as the active view.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface IDriveCustomizationEditor
    {
        List<IValidityRule1> FixedValidityRules { get; }

        ObservableCollection<IMacro> ApplicationMacros { get; }

        void Save(bool commit);
        string CreateSoftValidityFunction();

        bool BrowseToFunction(out string functionName);

        void NotifyAsActiveView();
    }
}
