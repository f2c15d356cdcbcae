using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
	///<summary>
	///Defines the IO of an instance of a module, controller or device
	///IGenDevInstRefDemandObj: only for package documentation
	///</summary>
	public class GenDevInstRefDemandObj : GenDevInstRefObj, IGenDevInstRefDemandObj
	{
	
		/// <summary>
		/// An instance reference whose declaration is a demand declaration.
		/// </summary>
		public GenDevInstRefDemandObj(IGenDevInstRefDemandDecl decl, IGenDevModuleObj instance)
			: base(decl, instance)
		{
		}
		
		public IGenDevInstRefDemandDecl DemandDecl
		{
			get
			{
				// Returns null when Decl is not a demand declaration.
				return Decl as IGenDevInstRefDemandDecl;
			}
		}
	}
}
