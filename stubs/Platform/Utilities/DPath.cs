// Stand-in for the platform's utilities: a dotted path (components separated by a character, by
// default '.'); + appends a component, SubPath drops leading components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    public class DPath
    {
        private readonly List<string> _components;
        private readonly char _chSeparator;

        public static DPath Empty { get { return new DPath(); } }

        /// <summary>The path without its first i components.</summary>
        public static DPath SubPath(DPath path, int i)
        {
            return SubPath(path, i, Math.Max(0, path.NumComponents - i));
        }

        /// <summary>n components of the path from the i-th on.</summary>
        public static DPath SubPath(DPath path, int i, int n)
        {
            return new DPath(path._components.Skip(i).Take(n), path._chSeparator);
        }

        public static DPath operator +(DPath path, string stComponent)
        {
            return new DPath(path._components.Concat(new[] { stComponent }), path._chSeparator);
        }

        public static DPath operator +(DPath path1, DPath path2)
        {
            return new DPath(path1._components.Concat(path2._components), path1._chSeparator);
        }

        public DPath(IEnumerable<string> components)
            : this(components, '.')
        {
        }

        public DPath(string stPath, char chSeparator)
            : this(string.IsNullOrEmpty(stPath) ? new string[0] : stPath.Split(chSeparator), chSeparator)
        {
        }

        public DPath(string stPath)
            : this(stPath, '.')
        {
        }

        public DPath()
            : this(new string[0], '.')
        {
        }

        private DPath(IEnumerable<string> components, char chSeparator)
        {
            _components = new List<string>(components);
            _chSeparator = chSeparator;
        }

        public int NumComponents { get { return _components.Count; } }

        public IList<string> Components { get { return _components.AsReadOnly(); } }

        public string this[int i]
        {
            get { return _components[i]; }
            set { _components[i] = value; }
        }

        public override string ToString()
        {
            return string.Join(_chSeparator.ToString(), _components);
        }
        /// <summary>The components joined by stSeparator.</summary>
        public string ToString(string stSeparator)
        {
            return string.Join(stSeparator, _components);
        }
    }
}
