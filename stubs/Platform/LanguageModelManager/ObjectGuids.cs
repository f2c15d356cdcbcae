// Stand-in for the language model manager plug-in's guids of well-known object kinds (the
// plug-in is not in this repo; the guid here is the stand-in's own).
using System;

namespace PELTELOR.ElreVia.LanguageModelManager
{
    public static class ObjectGuids
    {
        /// <summary>The type of the device's communication channel (online configuration) objects.</summary>
        public static readonly Guid CommunicationChannel = new Guid("{5C2A6C1E-8F0B-4E6B-9B43-0A3C2E7D1F45}");
    }
}
