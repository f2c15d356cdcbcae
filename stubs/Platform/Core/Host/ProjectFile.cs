// Stand-in for the platform's project storage: writes a project's objects to its file and reads
// them back, through the object manager that holds them.
using System;

namespace PELTELOR.ElreVia.Core.Host
{
    static class ProjectFile
    {
        public static void Save(Project project)
        {
            throw new NotSupportedException("The object manager does not store projects yet.");
        }

        public static void Load(Project project)
        {
            throw new NotSupportedException("The object manager does not load projects yet.");
        }

        public static void Close(Project project)
        {
        }
    }
}
