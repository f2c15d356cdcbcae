using System;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common.Task
{
    /// <summary>
    /// Wrapper, der die Task-relevanten Informationen weiterreicht.
    /// </summary>
    public interface ITaskWrapper
    {
        /// <summary>
        /// Liefert den Task-Namen.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Liefert, ob der Wrapper gültig ist.
        /// </summary>
        bool Valid { get; }

        /// <summary>
        /// Liest die Zyklus-Zeit der Task in Mikro-Sekunden.
        /// </summary>
        /// <param name="iProjectHandle">Projekt-Handle</param>
        /// <param name="gdApplication">Kennung der Applikation</param>
        /// <returns>
        /// Die Zyklus-Zeit in Mikro-Sekunden oder <c>null</c>.
        /// </returns>
        ulong? GetTaskCycleTimeMicros(int iProjectHandle, Guid gdApplication);
    }
}
