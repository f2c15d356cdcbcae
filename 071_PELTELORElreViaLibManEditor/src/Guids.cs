using System;
using System.Runtime.InteropServices;


namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// GuidList for references to the GUIDs defined in external libraries etc.
    /// </summary>
    abstract class Guids
    {
        /// <summary>
        /// The constructor is protected, and the class is abstract, so no instance can be made;
        /// only the static fields are used.
        /// </summary>
        protected Guids()
        {
        }

        public static readonly Guid SingleLineIECTextEditor = new Guid("{CAA263F7-7301-49c4-8777-36D1300AFBB5}");
    }
}
