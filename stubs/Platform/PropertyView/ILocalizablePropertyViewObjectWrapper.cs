// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.PropertyView
{
    public interface ILocalizablePropertyViewObjectWrapper
    {
        ArrayList LocalizedArrayListObject { get; }
    }
}
