// Stand-in for the platform's project template: a project file whose objects a new project starts
// with. Executing it copies the file to the new project's place and opens the copy as the primary
// project.
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core
{
    public class ProjectTemplate
    {
        readonly string _stTemplatePath;

        ProjectTemplate(string stTemplatePath)
        {
            _stTemplatePath = stTemplatePath;
        }

        /// <summary>The template of the project file at that path.</summary>
        public static ProjectTemplate CreateProjectTemplate(string stTemplate)
        {
            if (!File.Exists(stTemplate))
                throw new FileNotFoundException("The project template does not exist.", stTemplate);
            return new ProjectTemplate(Path.GetFullPath(stTemplate));
        }

        /// <summary>The new project, a copy of the template; an existing file is not overwritten.</summary>
        public IProject Execute(string stProjectName, string stProjectLocation)
        {
            string stPath = Path.Combine(stProjectLocation, stProjectName);
            Directory.CreateDirectory(stProjectLocation);
            File.Copy(_stTemplatePath, stPath, false);
            return SystemInstances.Engine.Projects.OpenProject(stPath, new[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel });
        }
    }
}
