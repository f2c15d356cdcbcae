// Stand-in for the platform's project attributes: the guids a project is marked with.
using System;

namespace PELTELOR.ElreVia.Core
{
    public static class ProjectAttributes
    {
        public static Guid Primary
        {
            get { return new Guid("{5C3F2A1E-8B4D-4F6A-9E0C-1D2B3A4C5E6F}"); }
        }

        public static Guid ProvidesLanguageModel
        {
            get { return new Guid("{7A9B1C2D-3E4F-4A5B-8C6D-7E8F9A0B1C2D}"); }
        }

        public static Guid Library
        {
            get { return new Guid("{4B6D8F0A-2C3E-4A5B-9D7F-8E0A1B2C3D4E}"); }
        }

        public static Guid CompiledLibrary
        {
            get { return new Guid("{2E4F6A8B-0C1D-4E3F-9A5B-6C7D8E9F0A1B}"); }
        }

        public static Guid ReadOnly
        {
            get { return new Guid("{9F8E7D6C-5B4A-4392-8170-6E5D4C3B2A19}"); }
        }
    }
}
