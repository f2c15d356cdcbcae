// Stand-in for the platform's list of recent projects (the "Load and save" options): at most ten
// paths with their read-only flag, the latest first.
using System;
using System.Collections;

namespace PELTELOR.ElreVia.Core.OptionPages
{
    public class PickList
    {
        const string VALUE = "PickList";
        public const int MaxCount = 10;

        static ArrayList Entries
        {
            get
            {
                var key = OptionsHelper.Key;
                return key.HasValue(VALUE, typeof(ArrayList)) ? (ArrayList)key[VALUE] : new ArrayList();
            }
            set { OptionsHelper.Key[VALUE] = value; }
        }

        public int Count
        {
            get { return Entries.Count; }
        }

        public string GetPath(int nIndex)
        {
            return (string)((ArrayList)Entries[nIndex])[0];
        }

        public bool GetReadOnly(int nIndex)
        {
            return (bool)((ArrayList)Entries[nIndex])[1];
        }

        /// <summary>Puts the path first (once: an earlier entry of it goes).</summary>
        public void Add(string stPath, bool bReadOnly)
        {
            ArrayList entries = Entries;
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                if (string.Equals((string)((ArrayList)entries[i])[0], stPath, StringComparison.OrdinalIgnoreCase))
                    entries.RemoveAt(i);
            }
            entries.Insert(0, new ArrayList { stPath, bReadOnly });
            if (entries.Count > MaxCount)
                entries.RemoveRange(MaxCount, entries.Count - MaxCount);
            Entries = entries;
        }

        public void Remove(int nIndex)
        {
            ArrayList entries = Entries;
            entries.RemoveAt(nIndex);
            Entries = entries;
        }
    }
}
