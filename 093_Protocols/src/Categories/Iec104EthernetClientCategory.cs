using System;

using PELTELOR.ElreVia.Core.Components;

namespace Protocols.Categories
{
    /// <summary>
    /// IEC104 ethernet client children are assigned to this category
    /// </summary>
    [TypeGuid(Iec104EthernetClientCategory.CategoryGuidText)]
    public class Iec104EthernetClientCategory : BaseCategory
    {
        /// <summary>TypeGuid of the category.</summary>
        public static readonly Guid CategoryGuid = new Guid(Iec104EthernetClientCategory.CategoryGuidText);
        /// <summary>Type Guid as Text</summary>
        public const string CategoryGuidText = "{a1bc4077-ecfd-4bc6-85fe-deed79efa901}";

        /// <summary>
        /// Overridden
        /// </summary>
        public override int Category
        {
            // Sort number above the server's 43411, so the client is listed after the server even
            // though both share the same parent.
            get { return 43415; }
        }

        /// <summary>
        /// Overridden
        /// </summary>
        public override string Name
        {
            // Localized display name for the Ethernet client category.
            get { return Protocols.Strings.DeviceCategory_Iec104EthernetClient; }
        }

        /// <summary>
        /// Overridden
        /// </summary>
        public override Guid ParentDeviceCategory
        {
            get
            {
                // Same parent as the server category; both sit beneath the Ethernet category, not
                // directly under the root.
                return Iec104EthernetCategory.CategoryGuid;
            }
        }
    }
}
