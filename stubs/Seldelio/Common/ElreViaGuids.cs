// Stand-in for Seldelio.Common.ElreViaGuids (the drive maker's library): the guids under which the
// drive maker's code finds platform categories and services (the stand-in's own values).
using System;

namespace Seldelio.Common
{
    public static class ElreViaGuids
    {
        /// <summary>The command category of the Help menu.</summary>
        public static readonly Guid HelpCategory = new Guid("{0080bafc-44a1-4db2-a07e-9914e7ba7a75}");

        /// <summary>The project archive service.</summary>
        public static readonly Guid ProjectArchiveService = new Guid("{5ea2e347-96fe-4d2d-b648-5cb931a2b216}");
    }
}
