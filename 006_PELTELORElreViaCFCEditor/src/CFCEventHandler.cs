using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// The EventHanler fired after Text of an Element was changed.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">EventArgs containing the previous text.</param>
    public delegate void CFCItemTextChangedEventHandler(object sender, CFCItemTextChangedEventArgs e);

    /// <summary>
    /// The EventHanler fired after Items are moved.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">EventArgs containing the previous Locations of the items.</param>
    public delegate void CFCItemsMovedEventHandler(object sender, CFCItemsMovedEventArgs e);

    /// <summary>
    /// The EventHandler fired after a CFCModification has changed its messages.
    /// </summary>
    /// <param name="sender">The CFCModification which messages got modified.</param>
    /// <param name="e">Empty CFCEventArgs.</param>
    public delegate void MessagesModifiedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// The EventHandler fired when a CFC is connected.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">EventArgs containing the owner of the CFC, the type of the CFCConnection
    /// and the Pin which was selected by the user.</param>
    public delegate void CFCConnectedEventHandler(object sender, CFCConnectedEventArgs e);
}
