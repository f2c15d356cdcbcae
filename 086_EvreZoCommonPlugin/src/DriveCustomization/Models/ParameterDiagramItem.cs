/*
 * Diagram item that links a data element node to a soft parameter and stores that parameter's id.
 * The live Parameter reference is excluded from XML serialization, while ParameterTag is the
 * persisted, deep-duplicated value. The proxy constructor fills both from the proxy's parameter.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using EvreZo.Common.SoftParameters;
using System.Xml.Serialization;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    /// <summary>
    /// Soft Parameter
    /// </summary>
    [TypeGuid("{F3AB4E9F-8BFB-487E-968F-919D8BDF4ED1}")]
    [StorageVersion("3.5.1.0")]
    public class ParameterDiagramItem : DiagramItem, IParameterDiagramItem
    {
        [XmlIgnore]
        public IDataElementNode Parameter { get { return parameter; } set { parameter = value; } }

        #region private fields
        private IDataElementNode parameter = null;
        #endregion

        #region constructors
        public ParameterDiagramItem() :
            base()
        {
        }

        /// <summary>
        /// With a null proxy or a proxy without Parameter, Parameter stays null and ParameterTag
        /// stays 0.
        /// </summary>
        public ParameterDiagramItem(IParameterDiagramItemProxy d) : base(d)
        {
            if (d != null && d.Parameter != null)
            {
                Parameter = d.Parameter;
                ParameterTag = d.Parameter.ParameterId;
            }
        }
        #endregion

        #region public properties
        /// <summary>
        /// Only this id survives storage and duplication; Parameter is not restored from it here.
        /// </summary>
        [StorageVersion("3.5.1.0")]
        [DefaultSerialization("ParameterTag")]
        [PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Deep)]
        public long ParameterTag { get; set; } 

        #endregion

    }
}
