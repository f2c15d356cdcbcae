/*
 * A POU object that records which kind of check function it is in one persisted field and leaves
 * parent validation to a shared helper.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.POUObject
{
	[TypeGuidAttribute("{C3FC9989-E24B-4002-A2C7-827A0A2595F4}")]
	[StorageVersionAttribute("3.3.0.0")]
	public class POUObjectCheckFunction : POUObject
	{
		/// <summary>
		/// Persisted under the name SpecialFunc and copied shallowly when the object is duplicated.
		/// </summary>
		[DefaultSerializationAttribute("SpecialFunc")]
		[StorageVersionAttribute("3.3.0.0")]
		[DefaultDuplicationAttribute(DuplicationMethod.Shallow)]
		private CheckFunctionSelection _cfs;

		/// <summary>
		/// Reads and writes the field directly, without validating the value.
		/// </summary>
		public override CheckFunctionSelection KindOfCheckFunction
		{
			get
			{
				return _cfs;
			}
			set
			{
				_cfs = value;
			}
		}

		/// <summary>
		/// Allowed parents are decided entirely by the Common helper, not by this class.
		/// </summary>
		public override bool AcceptsParentObject(IObject parentObject)
		{
			return Common.CheckPouAcceptsParentObject(parentObject);
		}
	}
}
