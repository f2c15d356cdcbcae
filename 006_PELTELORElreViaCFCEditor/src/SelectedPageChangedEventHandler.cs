using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// The EventHandler fired after the Selected Page has changed while the CFC is used in debug state
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">EventArgs containing the previous id of the selected page.</param>
    public delegate void SelectedPageIdChangedEventHandler(object sender, SelectedPageChangedEventArgs e);
}
