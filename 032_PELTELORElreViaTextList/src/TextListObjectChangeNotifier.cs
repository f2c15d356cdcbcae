/*
 * Relays text-list row change events to subscribers held in a weak multicast delegate. Handlers
 * are added through CombineUnique and removed through Remove. RaiseTextListRowChanged forwards the
 * sender and arguments to whatever handlers remain.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TextList
{
  /// <summary>
  /// Represents an internal notifier, which is used by <see cref="ITextListObjectChangeNotifier"/>.
  /// </summary>
  [SystemInterface("PELTELOR.ElreVia.TextList.ITextListObjectChangeNotifier")]
  [TypeGuid("{8A165778-AAFA-4795-BBC5-E1A9C3F20059}")]
  public sealed class TextListObjectChangeNotifier : ITextListObjectChangeNotifier
  {
    private WeakMulticastDelegate _ehTextListRowChanged;

    public event TextListRowEventHandler TextListRowChanged
    {
      add
      {
        _ehTextListRowChanged = WeakMulticastDelegate.CombineUnique(_ehTextListRowChanged, value);
      }
      remove
      {
        _ehTextListRowChanged = WeakMulticastDelegate.Remove(_ehTextListRowChanged, value);
      }
    }

    public void RaiseTextListRowChanged(object sender, TextListRowChangedEventArgs e)
    {
      // With no subscribers the field is null, so raising the event does nothing.
      if (_ehTextListRowChanged != null)
      {
        _ehTextListRowChanged.Invoke(new object[] { sender, e });
      }
    }
  }
}
