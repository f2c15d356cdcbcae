using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// The EventHanler to save Attributes in the Project
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">EventArgs containing the previous attributes.</param>
    public delegate void AttributsChangedEventHanlder(object sender, System.EventArgs e);
}
