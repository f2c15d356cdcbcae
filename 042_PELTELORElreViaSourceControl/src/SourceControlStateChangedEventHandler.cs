/*
 * Delegate shape for both state events, taking the sender and an argument that holds the Guid
 * array.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SourceControl
{
    [ReleasedDelegate]
    public delegate void SourceControlStateChangedEventHandler(Object sender, SourceControlStateChangedEventArgs e);
}
