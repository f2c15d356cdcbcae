/*
 * Message category with the text "Sercos III" and no icon, marked with a fixed type guid and
 * shared through a lazily created Instance.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Message category of the Sercos III configuration.
    /// </summary>
    [TypeGuid("{F674AAB3-0CB5-4F60-A005-6A0DA9077B11}")]
    public class Sercos3MessageCategory : IMessageCategory
    {
        /// <summary>
        /// Created on the first read of Instance and returned on every later read.
        /// </summary>
        private static Sercos3MessageCategory s_instance;

        public static Sercos3MessageCategory Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new Sercos3MessageCategory();
                return s_instance;
            }
        }

        public string Text
        {
            get { return "Sercos III"; }
        }

        public Icon Icon
        {
            get { return null; }
        }
    }
}
