using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.VisualElemRepository;
using Utilities = PELTELOR.ElreVia.VisualElemRepository.Utilities;

namespace Tests.P115
{
    /// <summary>
    /// A library of visual elements as a library project holds it: its project information and POUs
    /// declared in structured text, which the language model stand-in reads.
    /// </summary>
    static class ElementLibrary
    {
        public const string Interface = "INTERFACE IVisualElement\n";

        public const string Lamp = "{attribute 'VisualElement'}\n{attribute 'Name' := 'Lamp'}\n{attribute 'Category' := 'Lamps/Switches'}\n" +
            "FUNCTION_BLOCK VisuFbElemLamp IMPLEMENTS IVisualElement\nVAR_INPUT\n\t{attribute 'ExpressionAllowed'}\n\txState : BOOL;\n\tnColor : DINT;\nEND_VAR\nVAR\n\tnCount : INT;\nEND_VAR\n";

        /// <summary>The library project "TITLE, VERSION (COMPANY)" with the POUs (their declarations), open.</summary>
        internal static IProject Create(string stFolder, string stDisplayName, string[] declarations, params string[] references)
        {
            string stTitle = stDisplayName.Substring(0, stDisplayName.IndexOf(','));
            string[] versionAndCompany = stDisplayName.Substring(stTitle.Length + 1).Split(new[] { ' ', '(', ')' }, StringSplitOptions.RemoveEmptyEntries);
            SystemInstances.Engine.Initialize();
            IProject project = SystemInstances.Engine.Projects.CreateProject(stFolder, stTitle + ".library", new[] { ProjectAttributes.Library });
            project.Id = stDisplayName;
            var info = new ProjectInfoObject();
            info.PutValue("Title", stTitle);
            info.PutValue("Version", new VersionImpl(new Version(versionAndCompany[0])));
            info.PutValue("Company", versionAndCompany[1]);
            info.PutValue("VisuDoCodeConversion", true);
            SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, ProjectInfoObject.ObjectGuid, info, "Project Information", -1);
            if (references.Length > 0)
            {
                var libMan = new LibManObject();
                foreach (string reference in references)
                    libMan.Add(libMan.CreateManagedLibManItem(reference, -1));
                SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), libMan, "Library Manager", -1);
            }
            var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}"));
            for (int i = 0; i < declarations.Length; i++)
            {
                object pou = factory.Create(new[] { Guid.Empty.ToString(), "{cc393387-a21c-4f68-a3e3-84c36951965d}", "", declarations[i], "0" });
                SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), (IObject)pou, "POU" + i, -1);
            }
            return project;
        }

        /// <summary>Installs the library with the POUs into the repository of the library manager.</summary>
        public static void Install(IManagedLibraryRepository repository, string stFolder, string stDisplayName, params string[] declarations)
        {
            Install(repository, stFolder, stDisplayName, declarations, new string[0]);
        }

        /// <summary>As Install, the library referencing these libraries.</summary>
        public static void Install(IManagedLibraryRepository repository, string stFolder, string stDisplayName, string[] declarations, string[] references)
        {
            IProject project = Create(stFolder, stDisplayName, declarations, references);
            try
            {
                project.Save();
            }
            finally
            {
                project.Close();
            }
            ComponentManager.Singleton.GetSystemInstance<IManagedLibraryManager>().InstallLibrary(repository, project.Path, false);
        }

        /// <summary>The element of that type in the library with the POUs, as the repository identifies it from its signature.</summary>
        public static VisualElementIdentification Identify(string stFolder, string stDisplayName, string stTypeName, params string[] declarations)
        {
            IProject project = Create(stFolder, stDisplayName, declarations);
            try
            {
                return new VisualElementIdentification(Utilities.FindSignatureInLibrary(stDisplayName, stTypeName), stDisplayName, new string[0]);
            }
            finally
            {
                project.Close();
            }
        }

        /// <summary>The library of inputs that element libraries reference.</summary>
        public const string stBase = "VisuElemBase, 1.0.0.0 (Acme)";

        /// <summary>
        /// The element of a library that references a base library with these POUs (its inputs), both
        /// installed in the repository and open, as the repository identifies it with the inputs it takes.
        /// </summary>
        public static VisualElementIdentification Identify(IManagedLibraryRepository repository, string stFolder, string stDisplayName, string stTypeName, string[] baseDeclarations, params string[] declarations)
        {
            string stInstall = Directory.CreateDirectory(Path.Combine(stFolder, "install")).FullName;
            Install(repository, stInstall, stBase, baseDeclarations);
            Install(repository, stInstall, stDisplayName, declarations, new[] { stBase });
            IProject baseProject = Create(stFolder, stBase, baseDeclarations);
            try
            {
                return Identify(stFolder, stDisplayName, stTypeName, declarations);
            }
            finally
            {
                baseProject.Close();
            }
        }
    }
}
