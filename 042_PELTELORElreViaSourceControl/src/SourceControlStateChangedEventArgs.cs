/*
 * Carries the Guids of objects whose state changed. The constructor keeps the caller's array, so
 * readonly stops reassignment but not changes to its elements.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SourceControl
{
    [ReleasedClass]
    public class SourceControlStateChangedEventArgs : EventArgs
    {
        public readonly Guid[] ObjectGuids;
        public SourceControlStateChangedEventArgs(params Guid[] objectGuids)
        {
            ObjectGuids = objectGuids;
        }
    }
}
