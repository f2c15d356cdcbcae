// Stand-in for the platform's declaration editor (the tabular declaration editor plug-in): the part
// of an editor view that edits the declaration of the object that its host editor edits.
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TabularDeclarationEditor
{
    public interface ISwitchableDeclarationEditor
    {
        Control Control { get; }

        /// <summary>Binds the editor to the host editor, which gives the object to read and to modify.</summary>
        void Initialize(IEditor hostEditor);

        /// <summary>Shows the declaration that the object holds now.</summary>
        void Reload();

        /// <summary>Writes the shown declaration into the object and hands it back to the object manager.</summary>
        void Save(bool bCommit);
    }
}
