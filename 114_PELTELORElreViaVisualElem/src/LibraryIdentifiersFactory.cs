using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// A factory class that produces an implementation of ILibraryIdentifiers
    /// </summary>
    public static class LibraryIdentifiersFactory
    {
        /// <summary>
        /// Create an implementation of ILibraryIdentifiers (depending on the compiler version,
        /// <see cref="NamespacePrefixedLibraryIdentifiers"/> or <see cref="PublishSymbolsLibraryIdentifiers"/>)
        /// </summary>
        /// <remarks>
        /// if the implementation object is not equal to the last implementation object,
        /// the <see cref="LibraryIdentifersChanged"/> is raised.
        /// </remarks>
        public static ILibraryIdentifiers CreateLibraryIdentifiers()
        {
            ILibraryIdentifiers newTs;
            if(!(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 20)))
                newTs = new PublishSymbolsLibraryIdentifiers();
            else
                newTs = new NamespacePrefixedLibraryIdentifiers("VisuElems.");
                
            // The event is raised only when an earlier result exists and differs from the new one;
            // the first call never raises it.
            if (s_lastIdentifiers != null)
                if (!newTs.Equals(s_lastIdentifiers))
                {
                    s_lastIdentifiers = newTs;
                    RaiseLibraryIdentifersChanged();
                }
            // The newest result is always remembered, so the next call compares against it.
            s_lastIdentifiers = newTs;
            return newTs;
        }

        /// <summary>
        /// see CreateLibraryIdentifiers()
        /// </summary>
        public static event EventHandler LibraryIdentifersChanged
        {
            // Handlers are held weakly, so subscribers are not kept alive by this static event;
            // CombineUnique adds the same handler only once.
            add { _ehLibraryIdentifiersChanged = WeakMulticastDelegate.CombineUnique(_ehLibraryIdentifiersChanged, value); }
            remove { _ehLibraryIdentifiersChanged = WeakMulticastDelegate.Remove(_ehLibraryIdentifiersChanged, value); }
        }
        private static void RaiseLibraryIdentifersChanged()
        {
            if (_ehLibraryIdentifiersChanged != null)
                _ehLibraryIdentifiersChanged.Invoke(new object[] { null, EventArgs.Empty });
        }

        static ILibraryIdentifiers s_lastIdentifiers;
        static WeakMulticastDelegate _ehLibraryIdentifiersChanged;
    }
}
