using System;


namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// The EventHandler used by changes within the CFCControl.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">EventArgs containing the messages after the modification.</param>
    public delegate void AfterEditCancelEventHandler(object sender, AfterEditCancelEventArgs e);
}
