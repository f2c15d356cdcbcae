using System;

using PELTELOR.ElreVia.Core.Components;

namespace Protocols.Categories
{
    /// <summary>
    /// IEC104 ethernet category children are assigned to this category
    /// </summary>
    [TypeGuid(Iec104EthernetCategory.CategoryGuidText)]
    public class Iec104EthernetCategory : BaseCategory
    {
        /// <summary>TypeGuid of the category.</summary>
        public static readonly Guid CategoryGuid = new Guid(Iec104EthernetCategory.CategoryGuidText);
        /// <summary>Type Guid as Text</summary>
        public const string CategoryGuidText = "{91748aef-e877-487d-b599-5461f1cc4f4c}";

        /// <summary>
        /// Overridden
        /// </summary>
        public override int Category
        {
            // Sort number ten above the root 43400, leaving room below the server (43411) and
            // client (43415) that belong to this category.
            get { return 43410; }
        }

        /// <summary>
        /// Overridden
        /// </summary>
        public override string Name
        {
            // Localized display name for the Ethernet variant of the protocol.
            get { return Protocols.Strings.DeviceCategory_Iec104Ethernet; }
        }

        /// <summary>
        /// Overridden
        /// </summary>
        public override Guid ParentDeviceCategory
        {
            get
            {
                // Points to the root category, which has no parent of its own here, making this
                // the second level of the tree.
                return Iec104Category.CategoryGuid;
            }
        }
    }
}
