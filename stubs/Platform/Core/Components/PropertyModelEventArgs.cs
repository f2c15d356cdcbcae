// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core.Components
{
    public class PropertyModelEventArgs : EventArgs
    {
        public ArrayList Values { get; set; }

        public IPropertyNode[] PropertyNodes { get; set; }
    }
}
