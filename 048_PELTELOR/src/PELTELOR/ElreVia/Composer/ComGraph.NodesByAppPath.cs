/*
 * Keeps one ComNode per application path and creates each node on its first request, so repeated
 * lookups of the same path share a node. Paths are compared with the invariant culture ignoring
 * case, so "PLC.App" and "plc.app" reach the same node.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Abbildung der Kommunikationsprozessoren (Applikationen).
    /// Im Gegensatz zu den Objektklassen hier ohne Archivierung,
    /// das muß der Aufrufer übernehmen.
    /// </summary>
    internal class ComGraph : IComGraph
    {
        /// <summary>
        /// Dictionary Pfad,Node
        /// </summary>
        Dictionary<string, ComNode> m_diGraph;

        public ComGraph()
        {
            StringComparer comparer = StringComparer.InvariantCultureIgnoreCase;

            m_diGraph = new Dictionary<string, ComNode>(comparer);
        }

        #region IComGraph Members

        public IComNode this[string stAppPath]
        {
            get { return GetNodeForAppW(stAppPath); }
        }

        #endregion

        /// <summary>
        /// Never returns null for a non-null path: a missing node is created, stored under the
        /// given spelling and returned, while a null path makes the dictionary throw
        /// ArgumentNullException.
        /// </summary>
        public ComNode GetNodeForAppW(string stAppPath)
        {
            ComNode c;
            if (m_diGraph.TryGetValue(stAppPath, out c))
            {
                return c;
            }
            c = new ComNode(stAppPath);
            m_diGraph.Add(stAppPath, c);
            return c;
        }
    }
}
