/*
 * Fixed component identifiers for the XML archive writer, the XML archive reader and the engine
 * frame. The writer and frame identifiers are passed to CreateInstance.
 */
using System;

namespace BriviDor.Elrevia
{
    static class Guids
    {
        public static class Objects
        {
            public static readonly Guid XmlArchiveWriter = new Guid("{faf50513-65d5-400a-9c60-0f93d2fe68a2}");
            public static readonly Guid XmlArchiveReader = new Guid("{0062bbb3-1cc2-4e64-b515-cab76c9f7ebb}");
            public static readonly Guid EngineFrame = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}"); 
        }
    }
}
