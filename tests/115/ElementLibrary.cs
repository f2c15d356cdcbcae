using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;

namespace Tests.P115
{
    /// <summary>
    /// A library of visual elements as a library project is saved (its project information and POUs
    /// declared in structured text), installed in a repository of the library manager in a folder.
    /// </summary>
    static class ElementLibrary
    {
        public const string Lamp = "{attribute 'VisualElement'}\n{attribute 'Name' := 'Lamp'}\n{attribute 'Category' := 'Lamps/Switches'}\n" +
            "FUNCTION_BLOCK VisuFbElemLamp IMPLEMENTS IVisualElement\nVAR_INPUT\n\t{attribute 'ExpressionAllowed'}\n\txState : BOOL;\n\tnColor : DINT;\nEND_VAR\nVAR\n\tnCount : INT;\nEND_VAR\n";

        /// <summary>Installs the library TITLE, 1.0.0.0 (Acme) with the POUs (declarations) into the repository; its display name.</summary>
        public static string Install(IManagedLibraryRepository repository, string stFolder, string stTitle, params string[] declarations)
        {
            SystemInstances.Engine.Initialize();
            IProject project = SystemInstances.Engine.Projects.CreateProject(stFolder, stTitle + ".library", new[] { ProjectAttributes.Library });
            try
            {
                var info = new ProjectInfoObject();
                info.PutValue("Title", stTitle);
                info.PutValue("Version", new VersionImpl(new Version("1.0.0.0")));
                info.PutValue("Company", "Acme");
                SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, ProjectInfoObject.ObjectGuid, info, "Project Information", -1);
                var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}"));
                for (int i = 0; i < declarations.Length; i++)
                {
                    object pou = factory.Create(new[] { Guid.Empty.ToString(), "{cc393387-a21c-4f68-a3e3-84c36951965d}", "", declarations[i], "0" });
                    SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), (IObject)pou, "POU" + i, -1);
                }
                project.Save();
            }
            finally
            {
                project.Close();
            }
            return ComponentManager.Singleton.GetSystemInstance<IManagedLibraryManager>().InstallLibrary(repository, Path.Combine(stFolder, stTitle + ".library"), false).DisplayName;
        }
    }
}
