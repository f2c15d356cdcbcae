// Stand-in for the platform's project storage: a project's objects live in the object manager (the
// system instance of IObjectManager, part 078), which creates, writes, reads and closes them.
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Host
{
    static class ProjectFile
    {
        static IObjectManager Manager
        {
            get
            {
                IObjectManager manager = SystemInstances.ObjectMgr;
                if (manager == null)
                    throw new NotSupportedException("No object manager is loaded.");
                return manager;
            }
        }

        public static void Create(Project project)
        {
            Manager.CreateProject(project.Handle);
        }

        /// <summary>Writes the project to memory first, so a failed save leaves the file as it was.</summary>
        public static void Save(Project project)
        {
            using (var memory = new ChunkedMemoryStream())
            {
                Manager.SaveProject(project.Handle, memory, project.Path);
                string folder = Path.GetDirectoryName(project.Path);
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);
                File.WriteAllBytes(project.Path, memory.ToArray());
            }
        }

        public static void Load(Project project)
        {
            using (Stream stream = File.OpenRead(project.Path))
                Manager.LoadProject(project.Handle, stream, project.Path);
        }

        public static void Close(Project project)
        {
            IObjectManager manager = SystemInstances.ObjectMgr;
            if (manager != null && manager.ExistsProject(project.Handle))
                manager.CloseProject(project.Handle);
        }
    }
}
