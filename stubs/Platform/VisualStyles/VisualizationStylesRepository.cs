// Stand-in for the platform's visualization styles repository (the styles plug-in is not in this
// repo): the system instance that keeps the folders styles are installed in, in order. Reading
// and installing style files belongs to the styles plug-in: here no style is installed, so none
// is found, and installing or creating one is refused.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualStyles
{
    [SystemInterface("PELTELOR.ElreVia.VisualStyles.IVisualizationStylesRepository")]
    public class VisualizationStylesRepository : IVisualizationStylesRepository
    {
        private readonly SourceList _sources = new SourceList();

        public IRepositorySources Sources
        {
            get { return _sources; }
        }

        public event EventHandler InstallationChanged;

        public IVisualizationStyle InstallVisualizationStyle(object repoSource, string stFilePath)
        {
            throw new NotSupportedException("The visualization styles plug-in is not here: " + stFilePath + " is not installed");
        }

        public void UninstallVisualizationStyle(object repoSource, object stStyleDisplayName)
        {
        }

        public IVisualizationStyle CreateVisualizationStyle(object extractedLocalPath)
        {
            throw new NotSupportedException("The visualization styles plug-in is not here: no style is read from " + extractedLocalPath);
        }

        public IVisualizationStyle FindStyle(string displayName, object mainRepos)
        {
            return null;
        }


        private class Source : IRepositorySource
        {
            public string Name { get; set; }

            public string RootFolder { get; set; }

            public bool Internal { get; set; }

            public string GetFilePath(IIdentification identification)
            {
                return Path.Combine(RootFolder, identification.DisplayName);
            }
        }

        private class SourceList : IRepositorySources
        {
            private readonly List<IRepositorySource> _list = new List<IRepositorySource>();

            public IRepositorySource this[int nIndex]
            {
                get { return _list[nIndex]; }
            }

            public int Count
            {
                get { return _list.Count; }
            }

            public IRepositorySource AddRepositorySource(string stName, string stRootFolder, bool bInternal)
            {
                var source = new Source { Name = stName, RootFolder = stRootFolder, Internal = bInternal };
                _list.Add(source);
                return source;
            }

            public void RemoveRepositorySource(IRepositorySource source, bool bDestroy)
            {
                _list.Remove(source);
                if (bDestroy && Directory.Exists(source.RootFolder))
                    Directory.Delete(source.RootFolder, true);
            }

            public void MoveRepositorySource(IRepositorySource source, int nIndex)
            {
                _list.Remove(source);
                _list.Insert(nIndex, source);
            }

            public IEnumerator<IRepositorySource> GetEnumerator()
            {
                return _list.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
