/*
 * Stores the name, value, description and XML id of one task parameter value; each field is
 * persisted under its serialization key and exposed through a plain get/set property.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    /// <summary>A value the user gave one parameter of a task.</summary>
    [TypeGuid("{3566937E-8C83-4F82-B329-A808A8D46226}")]
    [StorageVersion("3.3.0.0")]
    public class ParamInstance : GenericObject2, IParamInstance
    {
        /// <summary>
        /// Name, value and description start as empty strings, so a new instance returns no null
        /// for them until null is assigned; XMLId starts as null.
        /// </summary>
        [DefaultSerialization("Name"), StorageVersion("3.3.0.0")]
        private string _stName = string.Empty;

        [DefaultSerialization("Value"), StorageVersion("3.3.0.0")]
        private string _stValue = string.Empty;

        [DefaultSerialization("Description"), StorageVersion("3.3.0.0")]
        private string _stDescription = string.Empty;

        [DefaultSerialization("XMLId"), StorageVersion("3.3.0.0")]
        private string _stXMLId;

        public string Name
        {
            get { return _stName; }
            // The setters store the value as given; nothing checks or trims it.
            set { _stName = value; }
        }

        public string Value
        {
            get { return _stValue; }
            set { _stValue = value; }
        }

        public string Description
        {
            get { return _stDescription; }
            set { _stDescription = value; }
        }

        public string XMLId
        {
            get { return _stXMLId; }
            set { _stXMLId = value; }
        }
    }
}
