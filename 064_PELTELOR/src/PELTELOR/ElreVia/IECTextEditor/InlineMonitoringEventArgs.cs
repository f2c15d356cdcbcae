/*
 * Declares the handler signature for events that pass InlineMonitoringEventArgs with a sender.
 */
namespace PELTELOR.ElreVia.IECTextEditor
{
    public delegate void InlineMonitoringEventHandler(object sender, InlineMonitoringEventArgs e);
}
