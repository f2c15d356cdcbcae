using System;

using PELTELOR.ElreVia.Core.Components;

namespace Protocols.Categories
{
    /// <summary>
    /// IEC104 category children are assigned to this category
    /// </summary>
    [TypeGuid(Iec104Category.CategoryGuidText)]
    public class Iec104Category : BaseCategory
    {
        /// <summary>TypeGuid of the root node.</summary>
        public static readonly Guid CategoryGuid = new Guid(Iec104Category.CategoryGuidText);
        /// <summary>Type Guid as Text</summary>
        public const string CategoryGuidText = "{edfc86c0-c449-471d-9b69-1ef7a0b5b1f0}";

        /// <summary>
        /// Overridden
        /// </summary>
        public override int Category
        {
            // Sort number of the root; the Ethernet variant (43410) and its server (43411) and
            // client (43415) sit just above it, so changing this value can reorder the whole
            // group.
            get { return 43400; }
        }

        /// <summary>
        /// Overridden
        /// </summary>
        public override string Name
        {
            // Display name comes from the localized resources, so it follows the UI language.
            get { return Protocols.Strings.DeviceCategory_Iec104; }
        }
    }
}
