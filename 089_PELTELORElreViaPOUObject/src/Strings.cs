/*
 * Empty class whose type InterfaceHelper hands to the resource manager when fetching its property
 * messages.
 */
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.POUObject
{
    internal class Strings
    {
        public Strings()
        {
        }
    }
}
