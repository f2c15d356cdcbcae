/*
 * Declares a scope spanning several drives. AddScope returns an IDriveScope1 for an
 * ISimpleDriveInfo1, Scopes holds scopes by string key, and removal works by scope or by drive. It
 * declares three of IDriveScope1's capture events but not ScopeCaptureStarted, and later versions
 * add saving and reading data files.
 */
using PELTELOR.ElreVia.Core.Components;
using EvreZo.Common.ProjectArchiveSvc;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EvreZo.Common.Scope
{
    [ReleasedInterface]
    public interface IMultiDriveScope
    {
        event EventHandler DataCaptured;
        event EventHandler ScopeCaptureStopped;
        event EventHandler ScopeChannelsChanged;

        Dictionary<string,IDriveScope1> Scopes{get; }
        IDriveScope1 AddScope(ISimpleDriveInfo1 drive);
        void RemoveScope(IDriveScope1 driveScope);
        void RemoveScope(ISimpleDriveInfo1 drive);
        ObservableCollection<IScopeChannel> ChannelCollection { get; }
        bool IsPTPLocked { get; }
        bool ScopeCapturing { get; }
        void StartCapture();
        void StopCapture(); 
    }

    [ReleasedInterface]
    public interface IMultiDriveScope1 : IMultiDriveScope
    {
        void SaveScopeDataToFile();
        IEnumerable<IEnumerable<IChartDataObject>> ReadScopeDataFromFile(out string scopeDataFileName);
    }

    [ReleasedInterface]
    public interface IMultiDriveScope2 : IMultiDriveScope, IMultiDriveScope1
    {
        void SaveScopeDataToFile(IEnumerable<System.Collections.IList> xValues, IEnumerable<System.Collections.IList> yValues);
    }
}
