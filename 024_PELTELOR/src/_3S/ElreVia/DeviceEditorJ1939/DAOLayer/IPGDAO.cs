/*
 * Declares read access to J1939 parameter groups: all of them, a PGN range, one PGN or a text
 * search, plus loading signal relations for one or many groups, and closing.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer
{
    /// <summary>
    /// Reads the parameter groups of a J1939 database.
    /// </summary>
    public interface IPGDAO
    {
        List<ParameterGroup> GetAllPGs();

        List<ParameterGroup> GetAllPGsByRange(uint uiPGNMin, uint uiPGNMax);

        ParameterGroup FindPGByPGN(uint PGN);

        void LoadSignalRelations(List<ParameterGroup> list);

        void LoadSignalRelations(ParameterGroup PG);

        List<ParameterGroup> FindByText(string stSearchText);

        void Close();

        bool IsClosed();
    }
}
