/*
 * List of Permission strings read from the PermissionsRemove element.
 */
using System.Xml.Serialization;

namespace CodeBase.Customization.Serializable
{
    public class OemUserPermissions
    {
        [XmlArrayItem("Permission")]
        public string[] PermissionsRemove { get; set; }
    }
}
