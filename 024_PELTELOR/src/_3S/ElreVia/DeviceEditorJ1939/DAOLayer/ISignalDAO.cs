using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    /// <summary>
    /// Reads the signals of a J1939 database.
    /// </summary>
    public interface ISignalDAO
    {
        List<Signal> GetAllSignals();

        Signal FindSignalBySPN(uint SPN);

        List<Signal> FindSignalsByPGN(uint PGN);

        List<Signal> FindByText(string stSearchText);

        void Close();

        bool IsClosed();
    }
}
