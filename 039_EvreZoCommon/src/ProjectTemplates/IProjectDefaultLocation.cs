/*
 * Declares a list of new-project locations that can be added to and deleted from by their location
 * string.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.ProjectTemplates
{
    public interface IProjectDefaultLocation
    {
        List<string> NewProjectLocations { get; }
        void DeleteNewProjectLocation(string location);
        void AddNewProjectLocation(string location);
    }
}
