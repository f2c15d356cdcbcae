using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// The EventHandler used for inline monitoring.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">EventArgs of the inline monitoring.</param>
    public delegate void InlineMonitoringEventHandler(object sender, InlineMonitoringEventArgs e);
}
