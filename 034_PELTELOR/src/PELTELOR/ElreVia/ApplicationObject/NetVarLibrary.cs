/*
 * Locates the network-variable library that the target settings name for one protocol, and reads
 * signatures out of that library's precompiled context. The constructor takes the library name and
 * display name from a NetVarTargetSettings. UpdateLanguageModel finds the matching library in the
 * application's library managers and refreshes the language model of that library's project. The
 * FindX methods and Parameter all go through FindSignature, which resolves the library context
 * once and caches it in _precom for later calls. Parameter merges the attributed inputs of the
 * manager, transmit and receive signatures into one array.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.OnlineCommands;


namespace PELTELOR.ElreVia.ApplicationObject
{
	public class NetVarLibrary : INetVarLibrary
	{
		/// <summary>
		/// Supplies the library name, default name and target settings that are used when the
		/// library context is resolved.
		/// </summary>
		private NetVarTargetSettings _nwTS = null;
		/// <summary>
		/// Cached library context; it stays null until FindSignature resolves it, and a failed
		/// resolve is tried again on the next call.
		/// </summary>
		private IPreCompileContext _precom = null;
		private IMetaObject _moApp = null;

		private string _stLibName = string.Empty;
		private string _stDisplayName = string.Empty;
		private string _stProtocolName = string.Empty;

		public NetVarLibrary(string stProtocol, NetVarTargetSettings nwTS, IMetaObject moApp)
		{
			_stProtocolName = stProtocol;
			_nwTS = nwTS;
			_moApp = moApp;
			_stLibName = nwTS.GetLibrary(stProtocol);
			_stDisplayName = nwTS.GetLibraryDisplayName(stProtocol);
		}

		public string LibraryName
		{
			get
			{
				return _stLibName;
			}
		}

		public string LibraryDisplayName
		{
			get
			{
				return _stDisplayName;
			}
		}

		public bool UpdateLanguageModel(IApplicationObject appl)
		{
			// An empty object guid means the application cannot be looked up, so nothing is
			// updated.
			Guid guidAppl = appl.MetaObject.ObjectGuid;
			if (guidAppl == Guid.Empty)
			{
				return false;
			}

			IMetaObjectStub moApp = APEnvironment.ObjectMgr.GetMetaObjectStub(appl.MetaObject.ProjectHandle, guidAppl);
            foreach (Guid guidSubObj in moApp.SubObjectGuids)
			{
				// Only sub-objects whose type is a library manager are opened; every other child
				// of the application is skipped.
				if (typeof(ILibManObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(appl.MetaObject.ProjectHandle, guidSubObj).ObjectType))
				{
					foreach (ILibManItem libmanitem in (ILibManObject)APEnvironment.ObjectMgr.GetObjectToRead(appl.MetaObject.ProjectHandle, guidSubObj).Object)
					{
						IManagedLibrary lib = null;
						// Placeholder entries are judged by the library they currently resolve to,
						// so a placeholder that points to the configured library also matches.
						if (libmanitem is IPlaceholderLibManItem)
						{
							lib = ((IPlaceholderLibManItem)libmanitem).EffectiveResolution;
						}
						else
						{
							lib = ((IManagedLibManItem)libmanitem).ManagedLibrary;
						}
						// Titles are compared case-insensitively with the name from the target
						// settings, and the first match ends the search whatever its outcome.
						if (lib != null && lib.Title.ToUpperInvariant() == _stLibName.ToUpperInvariant())
						{
							string stFile = APEnvironment.ManagedLibraryMgr.GetFilePath(lib);
							IProject project = APEnvironment.Engine.Projects.GetProjectByPath(stFile);

							// If the library project is not open yet, the item is loaded and the
							// lookup repeated; if that still fails, false is returned and no
							// language model is updated.
							if (project == null)
							{
								libmanitem.Load();
								project = APEnvironment.Engine.Projects.GetProjectByPath(stFile);

								if (project == null)
								{
									return false;
								}
							}

							APEnvironment.Engine.UpdateLanguageModel(project.Handle);

							return true;
						}
					}
				}
			}

			return false;
		}

		public ISignature FindTxDiagnosis()
		{
			return FindSignature("NetVarPDO_Tx_Diagnosis");
		}

		public ISignature FindRxDiagnosis()
		{
			return FindSignature("NetVarPDO_Rx_Diagnosis");
		}

		public ISignature FindDataItemDUT()
		{
			return  FindSignature("NetVarDataItem");
		}

		public ISignature FindNetVarManager()
		{
			return FindSignature("NetVarManager");
		}

		public ISignature FindTxFB()
		{
			return  FindSignature("NetVarPDO_Tx");
		}

		public ISignature FindRxFB()
		{
			return FindSignature("NetVarPDO_Rx");
		}

		public INetVarParameter[] Parameter
		{
			get
			{
				ISignature signNetParaDecl = FindNetVarManager();

				// Without the manager signature, null is returned even when transmit or receive
				// blocks exist.
				if (signNetParaDecl == null)
				{
					return null;
				}

				// Keyed by parameter name, so a name added from an earlier signature is kept and
				// later duplicates are dropped: manager inputs win over the transmit block, which
				// wins over the receive block.
				Hashtable hList = new Hashtable();

				AddNetVarParameter(signNetParaDecl, hList);

				ISignature signTxFB = FindTxFB();

				if (signTxFB != null)
				{
					AddNetVarParameter(signTxFB, hList);
				}

				ISignature signRxFB = FindRxFB();

				if (signRxFB != null)
				{
					AddNetVarParameter(signRxFB, hList);
				}

				// The array follows Hashtable enumeration order, not declaration order.
				NetVarParameter[] netVarPara = new NetVarParameter[hList.Values.Count];
				hList.Values.CopyTo(netVarPara, 0);

				return netVarPara;
			}
		}

		private void AddNetVarParameter(ISignature sign, Hashtable ht)
		{
			foreach (IVariable var in sign.Inputs)
			{
				// Only inputs that carry all three attributes become parameters.
				if (var.HasAttribute(NetVarParameter.NETVARATTR_SETTING) &&
					var.HasAttribute(NetVarParameter.NETVARATTR_DEFAULTVALUE) &&
					var.HasAttribute(NetVarParameter.NETVARATTR_TYPE))
				{
					NetVarParameter para = new NetVarParameter(sign, var);

					if (!ht.ContainsKey(para.Name))
					{
						ht.Add(para.Name, para);
					}
				}
			}
		}

		private ISignature FindSignature(string stAttribute)
		{
			if (_precom == null)
			{
				// Resolved from the display name, which has the form "Name, version (System)" as
				// built by the target settings.
				_precom = GetLibContextByName(_stDisplayName);
				if (_precom == null)
					return null;
			}

			foreach (ISignature signature in _precom.AllSignatures)
			{
				// The first signature in the context with the given attribute is returned, so any
				// later signature with the same attribute is never found.
				if (signature.HasAttribute(stAttribute))
					return signature;
			}

			return null;
		}

		private IPreCompileContext GetLibContextByName(string stLibraryId)
		{
			ILibraryPlaceholderResolution libraryPlaceholderResolution = APEnvironment.CreatePlaceholderResolution();
			if (libraryPlaceholderResolution != null)
			{
				string librarytoken = string.Empty;
				string library = libraryPlaceholderResolution.ResolvePlaceholder(_nwTS.TargetSettings, _nwTS.GetLibrary(_stProtocolName), _nwTS.GetLibraryDefaultName(_stProtocolName), out librarytoken);
				if (!String.IsNullOrEmpty(library))
				{
					// When placeholder resolution yields a library, the identifier returned by the
					// loader replaces the display name before it is parsed below.
					library = APEnvironment.LibraryLoader.LoadSystemPlaceholderLibrary("NetVarUdp", stLibraryId, _moApp.ProjectHandle, _moApp.ObjectGuid, APEnvironment.PlaceholderResolutionTypeGuid, false);
					if (!String.IsNullOrEmpty(library))
					{
						stLibraryId = library; // replace stLib by real library handle
					}

				}
			}

			string stLib;
			string stCat;
			string stComp;

			// A display name that cannot be split into library, category and component gives no
			// context.
			if (!APEnvironment.LibraryLoader.ParseDisplayName(stLibraryId, out stLib, out stCat, out stComp))
			{
				return null;
			}

			IPreCompileContext[] libCtxs = APEnvironment.LanguageModelMgr.LibraryContexts;

			// determine if for library are loaded target specific files
			foreach (IPreCompileContext ctx in libCtxs)
			{
				string stLibT;
				string stCatT;
				string stCompT;

				if (!APEnvironment.LibraryLoader.ParseDisplayName(ctx.LibraryPath, out stLibT, out stCatT, out stCompT) ||
					string.Compare(stLib, stLibT, StringComparison.OrdinalIgnoreCase) != 0 ||
					string.Compare(stComp, stCompT, StringComparison.OrdinalIgnoreCase) != 0 ||
					string.Compare(stCat, stCatT, StringComparison.OrdinalIgnoreCase) != 0)
				{
					continue;
				}
				else
				{
					return ctx;
				}
			}

			// determine if for library are loaded generic files
			foreach (IPreCompileContext ctx in libCtxs)
			{
				string stLibT;
				string stCatT;
				string stCompT;

				// This fallback pass ignores the category, so a context with matching library and
				// component is accepted whatever its category.
				if (!APEnvironment.LibraryLoader.ParseDisplayName(ctx.LibraryPath, out stLibT, out stCatT, out stCompT) ||
					string.Compare(stLib, stLibT, StringComparison.OrdinalIgnoreCase) != 0 ||
					string.Compare(stComp, stCompT, StringComparison.OrdinalIgnoreCase) != 0)
				{
					continue;
				}
				else
				{
					return ctx;
				}
			}

			return null;
		}

	}


}
