// Stand-in for Seldelio.Common.Interfaces.IRequestCloseViewModel (the drive maker's library): a view
// model that asks its window to close.
using System.Windows;

namespace Seldelio.Common.Interfaces
{
    public interface IRequestCloseViewModel
    {
        event RoutedEventHandler RequestClose;
    }
}
