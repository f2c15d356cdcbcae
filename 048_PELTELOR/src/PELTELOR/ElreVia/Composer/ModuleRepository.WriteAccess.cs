/*
 * Declares a per-module documentation provider and the write side of the module repository:
 * clearing it, setting metadata and adding declarations or module paths, with problems collected
 * in message lists.
 */
using System.Collections.Generic;
using System.Dynamic;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.Composer
{
	public delegate string DocuProvider(IModule md);
	
	interface IModuleRepositoryW : IModuleRepository2, IModuleRepository
	{
		void Clear();
		void SetModuleMetaData(int nProj, IEnumerable<IModule> mmd, IList<IMsg> msgs);
		void AddDecl(IMDecl mdcl, List<IMsg> msgs);
		void AddModulePath(int nProj, MDecls.MDeclInfo mdclinfo, List<IMsg> msgs);
	}
}
