using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// The EventHandler fired when a new shadow item is created.
    /// </summary>
    /// <param name="sender">The CFCModification which messages got modified.</param>
    /// <param name="e">Empty CFCEventArgs.</param>
    public delegate void ShadowItemCreatedEventHandler(object sender, ShadowItemEventArgs e);
}
