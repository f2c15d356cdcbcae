/*
 * Describes a named group of parameters for download to a drive: a string id, a name, a display
 * name, the parameter ids held as one string, a list of download entries, and a method that adds
 * one entry.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    [ReleasedInterface]
    public interface IParameterGroup
    {
        string IdString { get; set; }
        string Name { get; set; }

        /// <summary>
        /// Returns the Name without the 'ParameterGroup_' portion.
        /// </summary>
        string VisibleName { get; }
        string ParameterIds { get; set; }
        List<IDownloadToDrive> Parameters { get; }
        void AddDownloadParameter(IDownloadToDrive downloadParameter);
    }
}
