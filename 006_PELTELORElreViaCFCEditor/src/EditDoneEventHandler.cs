using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// The EditDoneEventHandler which is called after a editing process is finished.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The EventArgs of the event.</param>
    public delegate void EditDoneEventHandler(object sender, EventArgs e);
}
