/*
 * Holds the fixed GUID that identifies the license command.
 */
using System;

namespace Evsatro.DiagramEditor.Plugin.Interface.Guids
{
    public static class CommandGuids
    {
        public static readonly Guid LicenseCommandGuid = new Guid("{c3401edb-5a7a-4917-a557-d6c9db2fee51}");
    }
}
