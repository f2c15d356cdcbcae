// Stand-in for the platform's plot library (PELTELOR.ElreVia._PlotLib.PlotLib): the plot settings
// of one appearance, read from and written to a settings table under an index.
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia._PlotLib
{
    public class PlotLib
    {
        private readonly Hashtable _settings = new Hashtable();
        private readonly List<AxisSystemInterface> _axes = new List<AxisSystemInterface>();

        public PlotLib(Hashtable ht, int nIndex)
        {
            string stSuffix = " " + nIndex;
            if (ht != null)
                foreach (DictionaryEntry e in ht)
                {
                    string stKey = e.Key as string;
                    if (stKey != null && stKey.EndsWith(stSuffix))
                        _settings[stKey.Substring(0, stKey.Length - stSuffix.Length)] = e.Value;
                }
            _axes.Add(new AxisSystemInterface());
            _axes.Add(new AxisSystemInterface());
        }

        public string AppearanceName
        {
            get { return _settings["Appearance Name"] as string ?? string.Empty; }
        }

        public bool VisibleEx
        {
            get { return !(_settings["Visible"] is bool) || (bool)_settings["Visible"]; }
        }

        public bool Selected
        {
            get { return _settings["Selected"] is bool && (bool)_settings["Selected"]; }
        }

        public AxisSystemInterface[] GetAxis()
        {
            return _axes.ToArray();
        }

        public void RemoveAxis(int nIndex)
        {
            _axes.RemoveAt(nIndex);
        }

        public void WriteToHashtable(Hashtable ht, int nIndex)
        {
            foreach (DictionaryEntry e in _settings)
                ht[e.Key + " " + nIndex] = e.Value;
        }
    }
}
