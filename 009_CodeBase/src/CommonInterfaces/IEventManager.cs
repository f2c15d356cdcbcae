/*
 * Declares compile-related events: before and after compile, after location, and late language
 * model addition, plus a state flag with its own change event.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CodeBase.CommonInterfaces
{
    public interface IEventManager
    {
        event LocalCompileEventHandler OnBeforeCompile;
        event LocalCompileEventHandler OnAfterCompile;
        event LocalAddLanguageModelEventHandler OnAddLateLanguageModel;
        event LocalCompileEventHandler OnAfterLocation;

        event System.EventHandler IsCompilingOrLocatingChanged;

        bool IsCompilingOrLocating { get; }
    }
}
