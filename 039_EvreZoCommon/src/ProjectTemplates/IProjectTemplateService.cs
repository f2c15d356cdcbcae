/*
 * Declares project-template access. GetTemplates returns the product, version and project-type
 * hierarchy, and GetProjectsForProductAndVersion returns the project types for a product and
 * firmware Version. The numbered versions add deleting and adding new-project locations.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;

namespace EvreZo.Common.ProjectTemplates
{
    public interface IProjectTemplateService
    {
        List<string> ProductTypes { get; }
        List<IProjectTemplateWrapper> GetTemplates();
        List<IProjectTypeWrapper> GetProjectsForProductAndVersion(string productType, Version fwVersion);
        string GetProjectTemplateNewFileName(IProjectTypeWrapper projectTemplate);
        string ProjectFolder { get; set; }
        void AddProjectTemplate();
        void DeleteProjectTemplate(IProjectTypeWrapper projectTypeWrapper);
    }
    public interface IProjectTemplateService1 : IProjectTemplateService
    {
        void DeleteProjectLocation(string folder);
        List<string> NewProjectLocations { get; }
    }
    public interface IProjectTemplateService2 : IProjectTemplateService, IProjectTemplateService1
    {
        void AddNewProjectLocation(string newProjectLocation);
    }
}
