/*
 * Empty type passed to the resource manager as the key for string lookups.
 */
namespace PELTELOR.ElreVia.ResourceObject
{
    internal class Strings
    {
    }
}
