using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualElem.VisualArea;

namespace PELTELOR.ElreVia.VisualElem.VisualEditActions
{
    /// <summary>
    /// Edit-Handler-Schnittstelle, die für die Ausführung von Elementumwandlungsvorgängen  verantwortlich sind
    /// </summary>
    internal interface IVisualElemEditHandler
    {
        /// <summary>
        /// Liefert Wahrheitswert, ob der übergebene Punkt einen Griff berührt und modifzierbar ist.
        /// Wenn ein Griff nicht sichtbar ist, wird diese Funktion FALSCH liefern.
        /// <param name="x">X-Koordinate</param>
        /// <param name="y">Y-Koordinate</param>
        /// </summary>
        bool IsClickedToModify( int x, int y );

        /// <summary>
        /// Liefert den zu verwendenden Cursor, basierend auf Mauscoordinaten, die über einem Element sich befinden.
        /// Außerdem setzt es den CursorState, um anzugeben, welchen Griff/Positionspunkt der Cursor gerade berührt.
        /// <param name="x">X-Koordinate</param>
        /// <param name="y">Y-Koordinate</param>
        /// <param name="csState">Referenz auf einen Cursorzustand</param>
        /// </summary>
        Cursor GetCursor( int x, int y, ref CursorState csState );

        /// <summary>
        /// Behandlung von Mausklicks in Bezug zu Elemente für Modifikationszwecke.
        /// Wenn ein Mausklick im Zusammenhang mit einem Griff geschieht, wird der Click behandelt, wobei der aktuelle Griff auch gezeigt wird.
        /// Wenn die Markierung/Selektion auf diesem Element erst neu ist, werden alle Griffe verwendet und die Markierung wird als aktuelle Selektion etikettiert.
        /// <param name="x">X-Koordinate</param>
        /// <param name="y">Y-Koordinate</param>
        /// <param name="bProcessed">Verarbeitete Variable. Datentyp-Bool, Rückgabewert, wird von außen als Referenztyp übergeben und wird in der Funktion Wert zugewiesen.</param>
        /// </summary>
        IUndoableAction[] HandleMouseDown( int x, int y, ref bool bProcessed );

        /// <summary>
        /// Behandelt Mausbewegungen im Zusammenhang mit Modifikationsvorganges eines Elementes.
        /// Dabei ist es notwendig, den letzten Griff anzuzeigen und die Koordinatenposition zurück zu geben, die als aktuelles Modifikationsverhältnis gebraucht werden.
        /// <param name="x">X-Koordinate</param>
        /// <param name="y">Y-Koordinate</param>
        /// <param name="bProcessed">Verarbeitete Variable. Datentyp-Bool, Rückgabewert, wird von außen als Referenztyp übergeben und wird in der Funktion Wert zugewiesen.</param>
        /// </summary>
        IUndoableAction[] HandleMouseMove( int x, int y, ref bool bProcessed );

        /// <summary>
        /// Behandelt das Loslassen der Maustaste im Zusammenhang mit der Änderung des Elements.
        /// <param name="x">X-Koordinate</param>
        /// <param name="y">Y-Koordinate</param>
        /// <param name="bProcessed">Verarbeitete Variable. Datentyp-Bool, Rückgabewert, wird von außen als Referenztyp übergeben und wird in der Funktion Wert zugewiesen.</param>
        /// </summary>
        IUndoableAction[] HandleMouseUp( int x, int y, ref bool bProcessed );

        /// <summary>
        /// Behandelt Tastaturdrücke in Bezug zu einer Elementmodifizierung.
        /// Wenn die Elementmodifizierung abgeschlossen werden kann, liefert diese Funktion WAHR.
        /// Degegen, wenn diese Funktion FALSCH liefert, wird der Tastaturdruck an nachfolgend registrierte Tastaturbehandler weitergeleitet/delegiert.
        /// <param name="key">Taste (als Enumeration)</param>
        /// <param name="modifiers">Modifikatortaste (als Enumeration)</param>
        /// <param name="iMouseX">X-Koordinate (im Mausdruckbereich)</param>
        /// <param name="iMouseY">Y-Koordinate (im Mausdruckbereich)</param>
        /// </summary>
        bool HandleKeyDown( Keys key, Keys modifiers, int iMouseX, int iMouseY );

        /// <summary>
        /// Behandelt das Loslassen einer Taste.
        /// <param name="key">Taste (als Enumeration)</param>
        /// <param name="modifiers">Modifikatortaste (als Enumeration)</param>
        /// <param name="iMouseX">X-Koordinate (im Mausdruckbereich)</param>
        /// <param name="iMouseY">Y-Koordinate (im Mausdruckbereich)</param>
        /// </summary>
        bool HandleKeyUp( Keys key, Keys modifiers, int iMouseX, int iMouseY );

        /// <summary>
        /// Ermöglicht das Zusätzliche Zeichnen eines jeweiligen Elements, falls jeweilige Element es vorsieht.
        /// <param name="graphics">Graphik-Kontext, -Informationen sind eingekapselt. Z.B. Durchsichtigkeitsattribute, Transformationsmatrix usw.</param>
        /// </summary>
        void DoAdditionalPainting(Graphics graphics);
    }
}
