// Stand-in for Seldelio.Common.Interfaces.IRequestCloseViewModel (the drive maker's library): a view
// model that asks its window to close.
using System;

namespace Seldelio.Common.Interfaces
{
    public interface IRequestCloseViewModel
    {
        event EventHandler RequestClose;
    }
}
