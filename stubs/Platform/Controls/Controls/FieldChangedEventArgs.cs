// Stand-in for the platform (declared from what its callers use): the event data of IPAddressControl.FieldChangedEvent.
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class FieldChangedEventArgs : System.EventArgs
    {
    }
}
