using System;

namespace CodeBase.Guids
{
    /// <summary>
    /// Type guids of the platform's commands that the code base runs.
    /// </summary>
    public static class CommandGuids
    {
        public static readonly Guid CleanAllCommandGuid = new Guid("{63fe7196-36e9-4482-9e29-c154c90154a6}");
        public static readonly Guid LogOnCommandGuid = new Guid("{b3cf9c99-852d-49eb-922f-b7ef4cb44d1c}");
        public static readonly Guid Iec61850GenerateCodeCommand = new Guid("{4574c946-d1d3-44dc-a2af-8718b03b83c5}");
        public static readonly Guid Iec61850ExportCommand = new Guid("{5e32d237-f040-4000-8d09-f222a6e97e6b}");
    }
}
