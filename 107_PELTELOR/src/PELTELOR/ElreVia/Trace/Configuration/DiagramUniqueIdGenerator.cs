using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Trace.Configuration
{
    ///<summary>
    /// An unique Id generator for diagrams.
    ///</summary>
    internal sealed class DiagramUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
    {
        private const string DIAGRAM_PREFIX = "Diagram ";

        ///<summary/>
        public DiagramUniqueIdGenerator() : base() { }

        ///<summary>
        /// Excludes already uses suffixes.
        ///</summary>
        ///<param name="diagrams"></param>
        internal void Initialize(ITraceDiagramCollection diagrams)
        {
            if (diagrams != null)
            {
                foreach(ITraceDiagram diagram in diagrams)
                {
                    // StartsWith uses the current culture. Only a suffix that is entirely an
                    // unsigned number reserves an id, so "Diagram 2" does but "Diagram 2a" does
                    // not.
                    if (diagram.Name.StartsWith(DIAGRAM_PREFIX))
                    {
                        string stSuffix = diagram.Name.Substring(DIAGRAM_PREFIX.Length);
                        UInt32 nId = 0;
                        if (UInt32.TryParse(stSuffix, out nId))
                        {
                            base.Use(nId);
                        }
                    }
                }
            }
        }

        ///<summary>
        /// Used to return the next free (diagram) name.
        ///</summary>
        ///<returns></returns>
        internal string GetUniqueName()
        {
            // The number comes from the base generator, which skips the ids reserved in
            // Initialize.
            return DIAGRAM_PREFIX + base.GetNext(true);
        }
    }
}
