/*
 * Handler signature for IEventManager's three compile events, receiving CompileEventArgs.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CodeBase.CommonInterfaces
{
    public delegate void LocalCompileEventHandler(object sender, CompileEventArgs e);
}
