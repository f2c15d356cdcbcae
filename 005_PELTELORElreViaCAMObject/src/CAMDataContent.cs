/*
 * Holds the main parts of one cam definition in public fields that the constructor fills in one
 * step: name, area, periodic flag and period, point and segment lists, continuity requirements,
 * tappet tracks and properties.
 */
using System.Windows.Forms;
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CAMObject
{
    /// <summary>
    /// Internal class containing principal Cam Elements data.
    /// </summary>
    internal class CAMDataContent : ICAMDataContent
    {
        public string _Name;
        public CAMArea _Dimension;
        public bool _Periodic;
        public double _Period;
        public ArrayList _Points;
        public ArrayList _Segments;
        public uint _ContinuityRequirements;
        public ArrayList _TappetTracks;
        public CAMProperty _Properties;

        /// <summary>
        /// Stores the passed references as they are, so the ArrayLists stay shared with the caller,
        /// and any later change to them shows through these fields.
        /// </summary>
        public CAMDataContent(
            string Name,
            CAMArea Dimension,
            bool Periodic,
            double Period,
            ArrayList Points,
            ArrayList Segments,
            uint ContinuityRequirements,
            ArrayList TappetTracks,
            CAMProperty Properties)
        {
            this._Name = Name;
            this._Dimension = Dimension;
            this._Periodic = Periodic;
            this._Period = Period;
            this._Points = Points;
            this._Segments = Segments;
            this._ContinuityRequirements = ContinuityRequirements;
            this._TappetTracks = TappetTracks;
            this._Properties = Properties;
        }

    }

}
