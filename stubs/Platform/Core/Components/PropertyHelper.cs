// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core.Components
{
    public class PropertyHelper
    {
        public static IPropertyItem CreatePropertyItem()
        {
            throw new NotImplementedException();
        }

        public static IPropertyNode CreatePropertyNode()
        {
            throw new NotImplementedException();
        }
    }
}
