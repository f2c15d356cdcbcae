// The guids of other parts' objects and
// commands that the repository looks for (the workspace object as 009 names it, the "file new"
// command of 057).
using System;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal static class Guids
    {
        public static readonly Guid WorkspaceObject = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");

        public static readonly Guid FileNewCommand = new Guid("{3F9AB2E4-61C7-4E0B-A8D5-2C4F7E1B9D36}");
    }
}
