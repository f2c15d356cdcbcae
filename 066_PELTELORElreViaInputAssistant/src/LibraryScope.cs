using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// The scope of a referenced library: its pre-compile context, the namespace it is referenced
	/// under, and the scopes of the libraries it references in turn (each library once).
	/// </summary>
	public class LibraryScope
	{
		private readonly List<LibraryScope> _subScopes = new List<LibraryScope>();

		public LibraryScope(ILibManItem libManItem, InputAssistantScope iasScope, LDictionary<string, object> htLibrariesFlat)
		{
			string stLibraryPath = iasScope.GetLibraryPath(libManItem);
			Namespace = (libManItem.Namespace ?? libManItem.Name ?? string.Empty).ToUpperInvariant();
			if (string.IsNullOrEmpty(stLibraryPath) || htLibrariesFlat.ContainsKey(stLibraryPath))
				return;
			htLibrariesFlat[stLibraryPath] = this;
			PCC = iasScope.GetPCCByLibraryPath(stLibraryPath);

			ILibManItem[] dependencies = iasScope.GetDependencies(libManItem);
			if (dependencies == null)
				return;
			foreach (ILibManItem dependency in dependencies)
			{
				LibraryScope subScope = new LibraryScope(dependency, iasScope, htLibrariesFlat);
				if (subScope.PCC != null)
					_subScopes.Add(subScope);
			}
		}

		/// <summary>The upper-case namespace of the library.</summary>
		public string Namespace { get; private set; }

		/// <summary>The library's context; null while the library is not loaded.</summary>
		public IPreCompileContext PCC { get; private set; }

		/// <summary>The referenced library with that (upper-case) namespace.</summary>
		public LibraryScope GetLibScopeByNamespace(string stNamespace)
		{
			foreach (LibraryScope subScope in _subScopes)
			{
				if (subScope.Namespace == stNamespace)
					return subScope;
			}
			return null;
		}

		/// <summary>The type declared in this library, else in the libraries it references.</summary>
		public ISignature FindSignature(string stType, out IPreCompileContext pccFound)
		{
			pccFound = null;
			if (PCC != null)
			{
				ISignature sign = PCC.GetSignature(stType);
				if (sign != null)
				{
					pccFound = PCC;
					return sign;
				}
			}
			foreach (LibraryScope subScope in _subScopes)
			{
				ISignature sign = subScope.FindSignature(stType, out pccFound);
				if (sign != null)
					return sign;
			}
			return null;
		}
	}
}
