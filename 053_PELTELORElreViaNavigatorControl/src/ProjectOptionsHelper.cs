/*
 * Stores, for each persistence GUID, which objects are expanded, under the current machine project
 * option root. Reading accepts a Hashtable, whose keys are the GUIDs, or an ArrayList, and returns
 * an empty array when neither is stored. Writing always stores an ArrayList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.NavigatorControl
{
    internal abstract class ProjectOptionsHelper
    {
        private static readonly string EXPANDED_OBJECTS = "ExpandedObjects";
        private static readonly string SUB_KEY = "{95105156-E05D-46a3-B18F-ADEA2D442C33}";

        public static Guid[] GetExpandedObjects(Guid persistenceGuid)
        {
            // The Hashtable form is checked first, and only its keys are used.
            if (GetOptionKey(persistenceGuid).HasValue(EXPANDED_OBJECTS, typeof(Hashtable)))
            {
                Hashtable expandedObjects = (Hashtable)GetOptionKey(persistenceGuid)[EXPANDED_OBJECTS];
                Guid[] guids = new Guid[expandedObjects.Count];
                expandedObjects.Keys.CopyTo(guids, 0);
                return guids;
            }
            else if (GetOptionKey(persistenceGuid).HasValue(EXPANDED_OBJECTS, typeof(ArrayList)))
            {
                ArrayList expandedObjects = (ArrayList)GetOptionKey(persistenceGuid)[EXPANDED_OBJECTS];
                Guid[] guids = new Guid[expandedObjects.Count];
                // Every element must be a Guid, or CopyTo into the Guid array fails.
                expandedObjects.CopyTo(guids);
                return guids;
            }
            else
            {
                return new Guid[0];
            }
        }

        public static void SetExpandedObjects(Guid persistenceGuid, Guid[] objectGuids)
        {
            // A null array throws, while an empty array is stored as an empty list.
            if (objectGuids == null)
            {
                throw new ArgumentNullException("objectGuids");
            }
            else
            {
                System.Collections.ArrayList expandedObjects = new System.Collections.ArrayList(objectGuids);
                GetOptionKey(persistenceGuid)[EXPANDED_OBJECTS] = expandedObjects;
            }
        }

        private static IOptionKey GetOptionKey(Guid persistenceGuid)
        {
            IOptionKey projectRootKey = APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentMachineProject);
            // The "B" format writes the GUID in braces, so each persistence GUID gets its own
            // nested key below SUB_KEY.
            return projectRootKey.CreateSubKey(SUB_KEY).CreateSubKey(persistenceGuid.ToString("B"));            
        }

        protected ProjectOptionsHelper()
        {
        }
    }
}
