using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem.Trace.Common.Task;

namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription
{
    /// <summary>
    /// Ausgestaltung der Schnittstelle <see cref="IAssignmentDescription"/>, falls die jeweilige Konfiguration eine Achse repräsentiert.
    /// 
    /// Diese Schnittstelle ist intern, wird also nicht in den öffentlichen API-Schnittstellen exponiert.
    /// </summary>
    internal interface IAxisSettingsAssignmentDescription : IAssignmentDescription
    {
        /// <summary>
        /// Liefert als Wahrheitswert, ob der Bezug auf die zeitbasierte X-Achse verweist.
        /// </summary>
        bool TimeAxis { get; }
    }
}
