/*
 * Holds the GUIDs of the predefined input assistant categories as static read-only fields, so
 * other code can name a category without repeating its literal value.
 */
using System;
using PELTELOR.ElreVia.InputAssistant;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// GuidList for references to the GUIDs of predefined input assistant categories.
    /// </summary>
    abstract class InputAssistantCategoryGuids
    {
        /// <summary>
        /// The protected constructor, with the abstract modifier, keeps the class from being
        /// instantiated directly.
        /// </summary>
        protected InputAssistantCategoryGuids()
        {
        }

        /// <summary>
        /// Each GUID string is parsed once, when the type is initialized; the Guid constructor
        /// accepts the enclosing braces.
        /// </summary>
        public static readonly Guid Variables = new Guid("{F769CD81-01CE-4a23-B68F-9DA743F87FD5}");
        public static readonly Guid Pous = new Guid("{D21A3FC9-711A-4446-BC4F-AFDB13D4D084}");
        public static readonly Guid InstanceCalls = new Guid("{B06828CD-F400-4f26-AB61-EE945B3E0264}");
        public static readonly Guid STImplementationKeywords = new Guid("{8CE8AE5C-8702-49e1-B826-77E806A95C31}");
        public static readonly Guid Conversions = new Guid("{8B56A3E9-657D-4547-831F-FD3F143D9031}");

    }    
}
