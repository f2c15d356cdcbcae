/*
 * A module tree factory built with its base flag set to true, whose navigator filter shows only
 * module instances, references, slots and unknown objects.
 */
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.NavigatorControl;
namespace PELTELOR.ElreVia.Composer
{
	[TypeGuid("{7CB2B41F-DF57-437C-BFEC-753F2B500FB9}")]
	public class ModuleTreeFactoryExport: ModuleTreeFactory
	{
		public ModuleTreeFactoryExport()
			:base(true)
		{}
		
		#region overrides
		
		public override bool FilterCallback(INavigatorControl control, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos, object data)
		{
			return OH.HasObjType<IModuleInstanceObject>(mos)
				|| OH.HasObjType<IModuleReferenceObject>(mos)
				|| OH.HasObjType<IModuleSlotObject>(mos)
				|| OH.HasObjType<PELTELOR.ElreVia.Core.Objects.IUnknownObject>(mos);
		}
		
		#endregion
	}
}
