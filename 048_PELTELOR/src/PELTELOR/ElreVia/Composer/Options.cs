/*
 * Remembers, for each module instance Guid, the subeditor Guid last selected for it. The map lives
 * in the active project's option storage under SUB_KEY as a Hashtable. Both public methods go
 * through the SelectedEditors property, so every call reads the whole map, and every set writes
 * the whole map back.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationComposer;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections;


namespace PELTELOR.ElreVia.Composer
{
    static class Options
    {
        /// <summary>
        /// Read, modify, write: the full map is read, one entry is replaced or added, and the whole
        /// map is stored again, which also runs the setter's filtering.
        /// </summary>
        public static void SetSelectedEditor( Guid gdModuleInstance, Guid gdSubeditor )
        {
            IDictionary<Guid, Guid> eds = SelectedEditors;
            eds[gdModuleInstance] = gdSubeditor;
            SelectedEditors = eds;
        }


        /// <summary>
        /// Returns Guid.Empty when the module instance has no entry.
        /// </summary>
        public static Guid GetSelectedEditor( Guid gdModuleInstance )
        {
            IDictionary<Guid, Guid> eds = SelectedEditors;
            if (eds.ContainsKey(gdModuleInstance))
                return eds[gdModuleInstance];
            else
                return Guid.Empty;
        }

        private static IDictionary<Guid, Guid> SelectedEditors
        {
            get
            {
                if (UserProject.HasValue(SELECTED_EDITOR, typeof(Hashtable)))
                {
                    Hashtable eds = (Hashtable)UserProject[SELECTED_EDITOR];
                    return new DictAdaptor<Guid, Guid>(eds);
                }
                else
                    return new Dictionary<Guid, Guid>();
            }
            // Rebuilds the table from value, keeping only keys for which OH.Exists returns true in
            // the primary project. With no primary project, nProj is -1 and every entry is kept.
            set
            {
                IProject proj = Common.PrimaryProject();
                int nProj = proj != null ? proj.Handle : -1;
                Hashtable ht = new Hashtable();
                foreach (KeyValuePair<Guid, Guid> pair in value)
                    if (nProj == -1 || OH.Exists(nProj, pair.Key))
                        ht.Add(pair.Key, pair.Value);
                UserProject[SELECTED_EDITOR] = ht;
            }
        }

        private static IOptionKey UserProject
        {
            get
            {
                IOptionStorage os = SystemInstances.OptionStorage;
                return os.GetRootKey(OptionRoot.ActiveProject).CreateSubKey(SUB_KEY);
            }
        }

        static readonly string SUB_KEY = "{FF55D8E0-AA1A-46c1-B064-6C4C57ED1CF9}";
        static readonly string SELECTED_EDITOR = "SelectedEditor";
    }
}
