/*
 * Declares factories for the drive services: file transfer, file browser, drive browser, parameter
 * service and drive scope. Later versions add scope overloads that bind a scope id, a drive name
 * and an address, plus a multi-drive scope, a firmware manager and a DestroyDriveBrowser call.
 */
using System.Net;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.ProjectArchiveSvc
{
    [ReleasedInterface]
    public interface IProjectArchiveSvcFactory
    {
        IFileTransfer CreateFileTransfer();
        IFileBrowser CreateFileBrowser();
        IDriveBrowser CreateDriveBrowser();
        IDriveParameterService CreateDriveParameterService();
        /// <summary>
        /// The scope factories return the base IDriveScope, so callers needing capture control or
        /// events must cast to IDriveScope1 or later.
        /// </summary>
        EvreZo.Common.Scope.IDriveScope CreateDriveScope();
    }

    [ReleasedInterface]
    public interface IProjectArchiveSvcFactory1 : IProjectArchiveSvcFactory
    {
        EvreZo.Common.Scope.IDriveScope CreateDriveScope(uint scopeId, string parentDriveName, IPAddress parentDriveIpAddress);
        /// <summary>
        /// This overload reads parameters and transfers data through the given ELREVIA-side
        /// providers instead of direct calls.
        /// </summary>
        EvreZo.Common.Scope.IDriveScope CreateDriveScopeElrevia(uint scopeId, string parentDriveName, IParameterSetProvider1 parameterSetProvider, IUploadDownloadManager4 uploadDownloadManager, IPAddress parentDriveIpAddress);
        EvreZo.Common.Scope.IMultiDriveScope CreateMultiDriveScope();
    }

    [ReleasedInterface]
    public interface IProjectArchiveSvcFactory2 : IProjectArchiveSvcFactory, IProjectArchiveSvcFactory1
    {
        EvreZo.Common.Firmware.IDriveFirmwareManager CreateDriveFirmwareManager();
    }

    [ReleasedInterface]
    public interface IProjectArchiveSvcFactory3 : IProjectArchiveSvcFactory, IProjectArchiveSvcFactory1, IProjectArchiveSvcFactory2
    {
        void DestroyDriveBrowser();
    }
}
