/*
 * Keeps the composer's module registry in three separate stores: qualified module paths,
 * declarations keyed by project handle and module name, and module objects keyed
 * case-insensitively by qualified path. AddModulePath, AddDecl and SetModuleMetaData each fill one
 * store. They report a duplicate as an error in the caller's message list instead of throwing, and
 * the first entry is kept. Only SetModuleMetaData and Swap raise ModulesChanged. The static Find
 * helpers search a single module's declarations by Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    internal class ModuleRepository : IModuleRepositoryW, IModuleRepository2
    {
        /// <summary>
        /// A plain List, so AddModulePath's Contains compares paths with default case-sensitive
        /// string equality, unlike the case-insensitive keys of m_modules.
        /// </summary>
        List<string> m_modulePathes;
        Dictionary<string, IModule> m_modules;
        /// <summary>
        /// Keyed by the pair (project handle, module name); CmpMDecl decides whether two keys are
        /// equal.
        /// </summary>
        Dictionary<Pair<int, string>, IMDecl> m_mdecls;

        /// <summary>
        /// Created on first access to Singleton. The public constructor still allows separate
        /// instances, such as the one passed to Swap.
        /// </summary>
        static ModuleRepository s_single;
        public static ModuleRepository Singleton
        {
            get
            {
                if (s_single == null)
                    s_single = new ModuleRepository();
                return s_single;
            }
        }

        public ModuleRepository()
        {
            StringComparer comparer = StringComparer.InvariantCultureIgnoreCase;
			m_modules = new Dictionary<string, IModule>(comparer);
            m_mdecls = new Dictionary<Pair<int, string>, IMDecl>(new CmpMDecl());
            m_modulePathes = new List<string>();
        }

        public void AddModulePath(int nProj, MDecls.MDeclInfo mdclinfo, List<IMsg> msgs)
        {
            // The path is the namespace LibH derives for the declaring project, followed by the
            // module name.
            String stModulePath = (LibH.GetNamespaceFromLibHandle(nProj, Guid.Empty, mdclinfo.mdclSyn.Pos.ProjectHandle) + mdclinfo.mdclSyn.ModuleName.Name).ToString();
            if (m_modulePathes.Contains(stModulePath))
            {
                String stMsg = String.Format(Strings.MRep_DuplicateModule_1, stModulePath);
                msgs.Add(new Msg(ELogSeverity.Error, stMsg, mdclinfo.mdclSyn.Pos));                
            }
            else 
                m_modulePathes.Add(stModulePath);
                
        }

        public System.Collections.Generic.IList<string> AllModulePathes
        {
            get { return m_modulePathes.AsReadOnly(); }
        }

        public void AddDecl(IMDecl mdcl, List<IMsg> msgs)
        {
            int nProj = mdcl.DeclSyn.Pos.ProjectHandle;
            var modTag = Fun.Pair<int, string>(nProj, mdcl.DeclSyn.ModuleName.Name);
            if (m_mdecls.ContainsKey(modTag))
            {
                string stMsg = String.Format(Strings.MRep_DuplicateModule_1, modTag.second);
                msgs.Add(new Msg(ELogSeverity.Error, stMsg, mdcl.DeclSyn.Pos));
            }
            else
                m_mdecls.Add(modTag, mdcl);
        }


		/// <summary>
		/// Empties all three stores without raising ModulesChanged.
		/// </summary>
		public void Clear() 
		{
            m_mdecls.Clear();
            m_modules.Clear();
            m_modulePathes.Clear();
		}

        public void SetModuleMetaData(int nProj, IEnumerable<IModule> mmd, IList<IMsg> msgs)
        {
            // Only m_modules is replaced; the declaration and path stores keep their contents.
            // When two modules map to the same path, the first is kept and the second yields an
            // error at its declaration position.
            m_modules.Clear();

            foreach (IModule md in mmd)
            {
				string stModulePath = GenH.GetQualifiedModulePath(nProj, md);
                if (m_modules.ContainsKey(stModulePath))
                {
                    string stMsg = String.Format(Strings.MRep_DuplicateModule_1, stModulePath);
                    msgs.Add(new Msg(ELogSeverity.Error, stMsg, md.Declaration.DeclSyn.Pos));
                }
                else
                    m_modules.Add(stModulePath, md);
            }

            RaiseModulesChanged();
        }

        public System.Collections.Generic.IEnumerable<IModule> AllModules
        {
            get { return m_modules.Values; }
        }

        /// <summary>
        /// Toplevel modules are those whose ToplevelInfo is non-null.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IModule> ToplevelModules
        {
            get 
            { 
                var mtf = new Fun1<IModule, bool>(md => md.ToplevelInfo != null);
                return Fun.Filter<IModule>(mtf, m_modules.Values);                 
            }
        }

        /// <summary>
        /// Returns null for an unknown path, matching without regard to case. A null path makes
        /// TryGetValue throw ArgumentNullException.
        /// </summary>
        public IModule Find(String stModulePath)
        {
            IModule module = null;
            if (!m_modules.TryGetValue(stModulePath, out module))
            {
                return null;
            }
            return module;
        }


		public event Proc1<IModuleRepository> ModulesChanged;

        /// <summary>
        /// Checks both arguments for null, then searches md.Slots using GenH.StrEqCI as the Id
        /// match test.
        /// </summary>
        public static IModuleSlotDecl FindSlot(IModule md, String stSlotId)
        {
            if (md == null)
                throw new ArgumentNullException("md");
            if (stSlotId == null)
                throw new ArgumentNullException("stSlotId");

            var cmp = new Fun1<IModuleSlotDecl, bool>(sd => GenH.StrEqCI(stSlotId, sd.Id));
            return Fun.Find<IModuleSlotDecl>(cmp, md.Slots);
        }

        public static IModuleIoDecl2 FindIo(IModule md, String stIoId)
        {
            if (md == null)
                throw new ArgumentNullException("md");
            if (stIoId == null)
                throw new ArgumentNullException("stIoId");

			var cmp = new Fun1<IModuleIoDecl, bool>(iod => GenH.StrEqCI(stIoId, iod.Id));
			// The match is cast to IModuleIoDecl2, so an IO declaration that doesn't implement it
			// throws InvalidCastException.
			return (IModuleIoDecl2)Fun.Find<IModuleIoDecl>(cmp, md.Ios);
        }

        public static IModuleParamDecl FindParam(IModule md, String stParamId)
        {
            if (md == null)
                throw new ArgumentNullException("md");
            if (stParamId == null)
                throw new ArgumentNullException("stParamId");

            var cmp = new Fun1<IModuleParamDecl, bool>(pd => GenH.StrEqCI(stParamId, pd.Id));
            return Fun.Find<IModuleParamDecl>(cmp, md.Params);
        }

        public static IModuleInstRefDecl FindInstRef(IModule md, String stId)
        {
            if (md == null)
                throw new ArgumentNullException("md");
            if (stId == null)
                throw new ArgumentNullException("stId");

            var cmp = new Fun1<IModuleInstRefDecl, bool>(rid => GenH.StrEqCI(stId, rid.Id));
            return Fun.Find<IModuleInstRefDecl>(cmp, md.InstanceRefs);
        }

        public IMDecl FindDecl(int nProj, String stModuleName)
        {
            if (stModuleName == null)
                throw new ArgumentNullException("stModulePath");

			IMDecl mdecl = null;
			if (!m_mdecls.TryGetValue(Fun.Pair<int, string>(nProj, stModuleName), out mdecl))
            {
                return null;
            }
            return mdecl;
        }

        /// <summary>
        /// The null test covers the case where nothing has subscribed.
        /// </summary>
        void RaiseModulesChanged()
        {
            if (ModulesChanged != null)
                ModulesChanged(this);
        }

        /// <summary>
        /// Exchanges the references of all three stores, not their contents, so each repository
        /// keeps its own ModulesChanged subscribers. Both events fire only after all three swaps,
        /// so handlers never see a mix of old and new stores.
        /// </summary>
        public void Swap(ModuleRepository mrepTmp)
        {
            Swap(ref mrepTmp.m_modules, ref this.m_modules);
            Swap(ref mrepTmp.m_mdecls, ref this.m_mdecls);
            Swap(ref mrepTmp.m_modulePathes, ref this.m_modulePathes);

            this          .RaiseModulesChanged();
            mrepTmp.RaiseModulesChanged();
        }


        private static void Swap<T>(ref T t1, ref T t2)
        {
            T tmp = t1;
            t1 = t2;
            t2 = tmp;
        }
    }
}
