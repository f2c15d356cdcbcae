using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// A pre-compile context as the input assistant sees it: the context, and for a library the
	/// namespace its items are inserted with, whether they must be qualified, and the library's
	/// name as shown.
	/// </summary>
	public class IAPreCompileContext
	{
		public IAPreCompileContext(IPreCompileContext pcc)
			: this(pcc, null, false, pcc != null ? pcc.LibraryPath : null)
		{
		}

		public IAPreCompileContext(IPreCompileContext pcc, string stNamespace, bool bQualifiedOnly, string stLibraryPath)
		{
			PCC = pcc;
			Namespace = stNamespace;
			QualifiedOnly = bQualifiedOnly;
			LibraryPath = stLibraryPath;
		}

		public IPreCompileContext PCC { get; private set; }

		/// <summary>The library's name as shown; empty for a project context.</summary>
		public string LibraryPath { get; private set; }

		public string Namespace { get; private set; }

		public bool QualifiedOnly { get; private set; }
	}
}
