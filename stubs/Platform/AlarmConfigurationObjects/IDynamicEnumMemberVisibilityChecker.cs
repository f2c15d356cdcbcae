// Stand-in for the platform (declared from what its callers use): decides which members of an
// enumeration a visual element's property shows.
using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    public interface IDynamicEnumMemberVisibilityChecker
    {
        void Initialize(int iProjectHandle, Guid gdVisu, IVisualElem visualElem, ITypeNodeTree typeNodeTree);

        bool IsVisible(string stVisibleIfAttributeValue);
    }
}
