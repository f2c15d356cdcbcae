using System;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Provides some input assistance related helpers.
    /// </summary>
    static class InpH
    {
        /// <summary>
        /// Creates an <see cref="IInputAssistantService"/>.
        /// </summary>
        public static IInputAssistantService CreateInputAssistantService ()
        {
            // Creates the service by its class identifier; the plug-in must supply that class.
            return ObjHelper.CreateInstance<IInputAssistantService>(GUID_INPUTASSISTANTSERVICE);
        }

        static readonly Guid GUID_INPUTASSISTANTSERVICE =
            new Guid("{D2F02EDB-8505-46aa-A9FA-C12B12910F74}");
    }
}
