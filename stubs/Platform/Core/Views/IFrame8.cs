// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IFrame8 : IFrame7
    {
        event EventHandler ActiveViewChanged;
        void RaiseActiveViewChanged();
    }
}
