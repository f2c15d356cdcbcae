/*
 * Handler signature for IEventManager.OnAddLateLanguageModel, receiving AddLanguageModelEventArgs.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CodeBase.CommonInterfaces
{
    public delegate void LocalAddLanguageModelEventHandler(object sender, AddLanguageModelEventArgs e);
}
