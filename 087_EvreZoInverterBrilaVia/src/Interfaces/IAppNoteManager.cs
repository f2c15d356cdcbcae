// The application notes found under the notes folder.
using System.Collections.Generic;

namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    public interface IAppNoteManager
    {
        List<IAppNote> ApplicationNotes { get; }
    }
}
