/*
 * Leaf of the template tree: one project type for a firmware version, with description, project
 * and template paths, and file name.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.ProjectTemplates
{
    public interface IProjectTypeWrapper
    {
        string Description { get; set; }
        Version FwVersion { get; set; }
        string ProjectPath { get; set; }
        string ProjectFileName { get; set; }
        string ProjectType { get; set; }
        string TemplatePath { get; set; }
    }
}
