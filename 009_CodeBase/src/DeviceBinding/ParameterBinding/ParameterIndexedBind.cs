using System;
using System.Globalization;

namespace CodeBase.DeviceBinding.ParameterBinding
{
    /// <summary>
    /// This implementation allows define access to an ELREVIA device parameter. This parameter belongs to a parameter list, which needs a
    /// fixed header with information of the list, the UI loader module fills the list parameter definition according to the discovered devices.
    /// </summary>
    internal class ParameterIndexedBind : ParameterBindAbstract
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterIndexedBind"/> class.
        /// </summary>
        /// <param name="findConnector">The function reference that allows find the related ELREVIA device in the project.</param>
        /// <param name="parameterHeaderId">The header identification of a parameter list.</param>
        /// <param name="subElementPath">The subelement path to access of a parameter in the parameter list.</param>
        /// <param name="groupId">The parameter group identifier.</param>
        /// <param name="ignoreDefaultVerifier">A value indicating whether the parameter verification is skipped.</param>
        /// <param name="ignoreWhenNonExistent">A value indicating whether the binding is ignored when the parameter does not exist.</param>
        public ParameterIndexedBind(
            Func<PELTELOR.ElreVia.Core.Objects.IMetaObject, PELTELOR.ElreVia.DeviceObject.IConnector> findConnector, long parameterHeaderId, string subElementPath, int? groupId, bool ignoreDefaultVerifier, bool ignoreWhenNonExistent)
            : base(findConnector, subElementPath, groupId, ignoreDefaultVerifier, ignoreWhenNonExistent)
        {
            HeaderId = parameterHeaderId;
        }

        /// <summary>
        /// Gets the header identification of a parameter list.
        /// </summary>
        public long HeaderId { get; private set; }

        public override PELTELOR.ElreVia.DeviceObject.IDataElement GetDataElement(PELTELOR.ElreVia.DeviceObject.IConnector connector)
        {
            ParametersListHeader header = ParametersListHeader.GetParametersListHeader(connector, HeaderId);
            // Descriptions come from the list's default parameter, because every item in the list
            // shares that definition.
            return DeviceEditorWrapper.GetDataElement(connector, header.DefaultParameterId, SubElementPath);
        }

        /// <summary>
        /// Gets the parameter reference from this parameter binding and the managed object.
        /// </summary>
        /// <param name="deviceBinding">The managed object, it must implements the IDeviceIndexed interface too.</param>
        /// <returns>The parameter reference.</returns>
        /// <exception cref="ArgumentException">It is thrown when the managed object not implements the IDeviceIndexed interface.</exception>
        public override ParameterReference GetParameterReference(IDeviceBinding deviceBinding)
        {
            IDeviceIndexed deviceIdx = deviceBinding as IDeviceIndexed;
            // A null binding gets past this check and fails below with a NullReferenceException.
            if (deviceBinding != null && deviceIdx == null)
            {
                throw new ArgumentException(
                    "Invalid parameter index. The 'deviceBinding' argument must implement IDeviceIndexed too.");
            }

            var obj = deviceBinding.MetaObject;
            var connector = FindConnector.Invoke(obj);
            // Items have sequential ids, so the id is first id plus the index. For example, a
            // first id of 5000 and index 3 give 5003.
            long paramId = ParametersListHeader.GetParametersListHeader(connector, HeaderId).FirstParameterId + deviceIdx.Index;

            return new ParameterReference(obj, connector.ConnectorId, paramId, SubElementPath);
        }

        /// <summary>
        /// Add new available parameter to the ELREVIA.
        /// </summary>
        /// <param name="deviceEditor">The ELREVIA device.</param>
        /// <param name="parameterId">The parameter identification to insert.</param>
        public void AddParameter(DeviceEditorWrapper deviceEditor, long parameterId)
        {
            var connector = FindConnector.Invoke(deviceEditor.GetObjectToModify());
            ParametersListHeader header = ParametersListHeader.GetParametersListHeader(connector, HeaderId);
            // The index is recovered from the id. For example, id 5003 with a first id of 5000
            // gives 3 and the name Item_00003.
            long idx = parameterId - header.FirstParameterId;

            // The new item copies its access rights, type, section and download flag from the
            // default parameter.
            PELTELOR.ElreVia.DeviceObject.IParameter10 refParameter =
            connector.HostParameterSet.GetParameter(header.DefaultParameterId)
            as PELTELOR.ElreVia.DeviceObject.IParameter10;

            string paramName = string.Format(CultureInfo.InvariantCulture, "Item_{0:00000}", idx);

            PELTELOR.ElreVia.DeviceObject.IParameter12 newParameter =
                connector.HostParameterSet.AddParameter(
                    parameterId,
                    paramName,
                    refParameter.GetAccessRight(true),
                    refParameter.GetAccessRight(false),
                    PELTELOR.ElreVia.DeviceObject.ChannelType.None,
                    refParameter.ParamType) as PELTELOR.ElreVia.DeviceObject.IParameter12;

            newParameter.MoveToSection(refParameter.Section);
            newParameter.SetDownload(refParameter.Download);
        }
    }
}
