namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// The edit commands a page offers (delete, select all), each with the state that tells
    /// whether it is available.
    /// </summary>
    public interface ICommands
    {
        bool CanDelete { get; }

        bool CanSelectAll { get; }

        void SelectAll();

        void DeleteSelectedItems();
    }
}
