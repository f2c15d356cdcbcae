using System;

namespace CodeBase.Guids
{
    /// <summary>
    /// Type guids of the platform's commands that the code base runs.
    /// </summary>
    public static class CommandGuids
    {
        public static readonly Guid CleanAllCommandGuid = new Guid("{63fe7196-36e9-4482-9e29-c154c90154a6}");
    }
}
