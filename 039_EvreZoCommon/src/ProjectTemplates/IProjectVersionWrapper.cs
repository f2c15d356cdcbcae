/*
 * Middle level of the template tree: a firmware Version with the project types listed for it.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.ProjectTemplates
{
    public interface IProjectVersionWrapper
    {
        Version FwVersion { get; set; }
        List<IProjectTypeWrapper> ProjectTypes { get; set; }
    }
}
