/*
 * Declares a factory that builds an IPouTreeBrowser bound to the IApplicationObject passed in.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.PouTreeBrowser
{
    [ReleasedInterface]
    public interface IPouTreeBrowserFactory
    {
        IPouTreeBrowser CreatePouTreeBrowser(IApplicationObject applicationObject);
    }
}
