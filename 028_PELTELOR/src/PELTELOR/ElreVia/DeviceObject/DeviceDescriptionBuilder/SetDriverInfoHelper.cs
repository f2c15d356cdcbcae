/*
 * Lets a builder hold at most one extended driver-info node. It inserts that node through the
 * owning builder and points the shared AddParameterHelper at it.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;


using PELTELOR.ElreVia.DeviceRepository;
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	class SetDriverInfoHelper : HelperBase, IBuilderSetExtendedDriverInfo
	{
		private NodeBuilder			_xmlDriverInfo;
		private AddParameterHelper		_addParameterHelper;

		public SetDriverInfoHelper(BuilderBase builder, AddParameterHelper addParameterHelper) : base(builder)
		{
			_addParameterHelper = addParameterHelper;
		}

		#region IBuilderSetExtendedDriverInfo Members

		public IBuilderExtendedDriverInfo SetExtendedDriverInfo(bool bNeedsBusCycle)
		{
			// A second call throws, so each owning builder gets at most one driver-info node.
			if(_xmlDriverInfo == null)
			{
				ExtendedDriverInfoBuilder edi = new ExtendedDriverInfoBuilder(_context, bNeedsBusCycle);
				_xmlDriverInfo = edi.Value;
				// The node goes through the owner's InsertChild rather than being appended
				// directly.
				_builder.InsertChild(_xmlDriverInfo);
				_addParameterHelper.ParameterSuccessor = _xmlDriverInfo; // all future parameters need to be inserted before the <DriverInfo>

				return edi;
			}
			else
				throw new System.ApplicationException("Only one DriverInfo is allowed");
		}

		#endregion
	}
}
