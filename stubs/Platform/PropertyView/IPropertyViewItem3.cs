// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewItem3 : IPropertyViewItem2
    {
        IDictionary<string, object> Tags { get; }
    }
}
