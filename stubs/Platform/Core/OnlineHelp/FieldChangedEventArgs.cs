// Stand-in for the platform (declared from what its callers use): the event data of IPAddressControl.FieldChangedEvent.
namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public class FieldChangedEventArgs : System.EventArgs
    {
    }
}
