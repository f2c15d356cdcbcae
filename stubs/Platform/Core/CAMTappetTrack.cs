// Stand-in for the platform's CAM library: a track of tappets, ordered by their master positions.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    [Serializable]
    public class CAMTappetTrack : ICAMTappetTrack, ICloneable
    {
        List<CAMTappet> _tappets = new List<CAMTappet>();

        public CAMTappetTrack(int iID)
        {
            ID = iID;
        }

        public int ID { get; private set; }

        public int NumberOfTappets { get { return _tappets.Count; } }

        public ICAMTappet GetTappet(int nIndex)
        {
            return _tappets[nIndex];
        }

        public int GetIndexOfTappet(ICAMTappet tappet)
        {
            return _tappets.IndexOf(tappet as CAMTappet);
        }

        /// <summary>Adds the tappet at its place in the master order.</summary>
        public void AddTappet(CAMTappet tappet)
        {
            int nIndex = _tappets.FindIndex(t => t.X > tappet.X);
            _tappets.Insert(nIndex < 0 ? _tappets.Count : nIndex, tappet);
        }

        public void DeleteTappet(int nIndex)
        {
            _tappets.RemoveAt(nIndex);
        }

        public void DeleteTappet(ICAMTappet tappet)
        {
            _tappets.Remove(tappet as CAMTappet);
        }

        public object Clone()
        {
            CAMTappetTrack clone = (CAMTappetTrack)MemberwiseClone();
            clone._tappets = _tappets.ConvertAll(t => (CAMTappet)t.Clone());
            return clone;
        }
    }
}
