// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.IECTextEditor
{
    public interface IControl
    {
        bool IsHandleCreated { get; }

        void Focus();

        void Invoke(Action arg0);
    }
}
