// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class CompilerVersionChangingEventArgs : EventArgs
    {
        public Version PreviousCompilerVersion { get; set; }

        public Version NewCompilerVersion { get; set; }

        public void Cancel(Exception arg0)
        {
            throw new NotImplementedException();
        }
    }
}
