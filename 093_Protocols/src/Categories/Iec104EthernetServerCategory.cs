using System;

using PELTELOR.ElreVia.Core.Components;

namespace Protocols.Categories
{
    /// <summary>
    /// IEC104 ethernet server children are assigned to this category
    /// </summary>
    [TypeGuid(Iec104EthernetServerCategory.CategoryGuidText)]
    public class Iec104EthernetServerCategory : BaseCategory
    {
        /// <summary>TypeGuid of the category.</summary>
        public static readonly Guid CategoryGuid = new Guid(Iec104EthernetServerCategory.CategoryGuidText);
        /// <summary>Type Guid as Text</summary>
        public const string CategoryGuidText = "{e9aed154-d9c7-4af3-bc05-43742ff7af27}";

        /// <summary>
        /// Overridden
        /// </summary>
        public override int Category
        {
            // Sort number one above the Ethernet parent (43410) and below the client (43415), so
            // the server is listed first of the two.
            get { return 43411; }
        }

        /// <summary>
        /// Overridden
        /// </summary>
        public override string Name
        {
            // Localized display name for the Ethernet server category.
            get { return Protocols.Strings.DeviceCategory_Iec104EthernetServer; }
        }

        /// <summary>
        /// Overridden
        /// </summary>
        public override Guid ParentDeviceCategory
        {
            get
            {
                // Same parent as the client category, which makes server and client siblings under
                // the Ethernet category.
                return Iec104EthernetCategory.CategoryGuid;
            }
        }
    }
}
