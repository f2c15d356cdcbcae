using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;


namespace PELTELOR.ElreVia.Composer
{
	public interface IModuleVisuChecker
	{
		/// <summary>
		/// getSlotMaxConnections maps a slot name to its maximum number of connections, isMultiSlot
		/// tells whether it is a multi slot. Problems go to msgs, and the bool is the check result.
		/// </summary>
		bool CheckPageVisu(IDecl dclFBModule, Fun1<string, int> getSlotMaxConnections, Fun1<string, bool> isMultiSlot, string stVisuName, ISourcePos posVisuRef, IList<IMsg> msgs);
		/// <summary>
		/// Same pattern as CheckPageVisu, but it also takes compile info instead of the slot
		/// lookup.
		/// </summary>
		bool CheckEmbeddedVisu(IDecl dclFBModule, string stVisuName, ISourcePos posVisuRef, ICompileInfo ci, IList<IMsg> msgs);
	}
}
