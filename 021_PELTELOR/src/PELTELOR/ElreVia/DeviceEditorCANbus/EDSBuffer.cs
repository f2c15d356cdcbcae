/*
 * Caches the most recently loaded EDS file, its repository file reference, and the object
 * dictionary built for it with a given module list. The file objects are compared by reference and
 * the module lists by module ID. The first SaveToBuffer overload must record an EDS before the
 * second overload can store a dictionary for it.
 */
using System;
using System.Collections;
using System.Xml.Schema;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public static class EDSBuffer
    {
        static ICanEdsFile LastEDSLoaded;
        static IRepositoryFileReference LastFileRef;
        static ObjectDictionary LastOD;
        static ArrayList LastModules;

        public static void SaveToBuffer(ICanEdsFile eds, IRepositoryFileReference fileref)
        {
            // Switching to a different file reference or EDS object drops the cached dictionary.
            // The module list is kept, but it only matters together with a dictionary.
            if (fileref != LastFileRef || eds != LastEDSLoaded)
            {
                LastOD = null;
            }
            LastEDSLoaded = eds;
            LastFileRef = fileref;
        }

        /// <summary>
        /// Ignored unless eds is the same object recorded by the first overload.
        /// </summary>
        public static void SaveToBuffer(ICanEdsFile eds, ArrayList submodules, ObjectDictionary OD)
        {
            if (eds == LastEDSLoaded)
            {
                LastOD = OD;
                LastModules = submodules;
            }
        }

        public static ICanEdsFile GetEDSFile(IRepositoryFileReference fileref)
        {
            if (fileref == LastFileRef)
            {
                return LastEDSLoaded;
            }
            return null;
        }

        /// <summary>
        /// Returns the cached dictionary only for the same EDS object and when both module lists
        /// are null or match by length and by module ID at every position. Otherwise it returns
        /// null.
        /// </summary>
        public static ObjectDictionary GetObjectDictionary(ICanEdsFile eds, ArrayList submodules)
        {
            bool bFound = false;
            if (eds == LastEDSLoaded)
            {
                if (submodules != null && LastModules != null && submodules.Count == LastModules.Count)
                {
                    bFound = true;
                    for (int i = 0; i < submodules.Count; i++)
                    {
                        RemoteModules current = submodules[i] as RemoteModules;
                        RemoteModules mod = LastModules[i] as RemoteModules;
                        if (current.uiModuleID != mod.uiModuleID)
                        {
                            bFound = false;
                            break;
                        }
                    }
                }
                if (submodules == null && LastModules == null)
                {
                    bFound = true;
                }
            }
            if (bFound)
            {
                return LastOD;
            }
            return null;
        }

        public static void ClearObjectDictionary()
        {
            LastOD = null;
        }

        public static void Clear()
        {
            LastEDSLoaded = null;
            LastFileRef = null;
            LastOD = null;
            LastModules = null;
        }
    }
}
