// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class AbstractDeviceEditorFactory
    {
        protected AbstractDeviceEditorFactory(string arg0, Type arg1)
        {
        }
    }
}
