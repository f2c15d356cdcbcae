/*
 * Persists trace view settings in the primary project's option storage under a fixed subkey. The
 * settings are the channel mode lists, splitter positions, the geometry of the configuration and
 * statistics windows, and which traces hide instance paths. Every collection setter rebuilds its
 * list or table and keeps only guids of objects that still exist, so stale entries drop out
 * whenever a collection is written. Changes follow a read, modify, write-back pattern through the
 * property setters, and reads fall back to a default when no value of the requested type is
 * stored.
 */
using System.Collections;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;
using System;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.TraceObject;
using System.Linq;


namespace PELTELOR.ElreVia.Trace
{
	internal static class UserProjectOptions
	{
		private static readonly string SUB_KEY = "{5E9339A2-520A-43ad-B252-AA43E5EC3C81}";
		private static readonly string MULTICHANNEL = "MultiChannel";
		private static readonly string SINGLECHANNEL = "SingleChannel";
		private static readonly string SPLITTERPOS = "SplitterPosition";
		private static readonly string CONFIGSPLITTERPOS = "ConfigSplitterPosition";
		private static readonly string CONFIGSIZE_HEIGHT = "ConfigSize_HEIGHT";
		private static readonly string CONFIGSIZE_WIDTH = "ConfigSize_WIDTH";
		private static readonly string HIDEINSTANCEPATHS = "HideInstancePaths";
		private static readonly string STAT_WINDOW_POS_X = "Stat_Window_Pos_X";
		private static readonly string STAT_WINDOW_POS_Y = "Stat_Window_Pos_Y";
		private static readonly string STAT_WINDOW_SIZE_WIDTH = "Stat_Window_Size_Width";
		private static readonly string STAT_WINDOW_SIZE_HEIGHT = "Stat_Window_Size_Height";

		/// <summary>
		/// converts obsolete lists of MultiChannelTraces to SingleChannelTraces by
		/// checking all Trace objects in the project. Traces in the old list of 
		/// MultiChannelTraces will allow the MultiDiagram-functionality, all others
		/// will be added to the list of SingleChannelTraces
		/// </summary>
	    private static void ConvertMultiChannelTraces()
		{
			// The old list is written back empty before the loop. This is required because
			// SetMultiChannel calls this method whenever MultiChannelTraces is non-empty; without
			// emptying it first, the calls would recurse.
			ArrayList oldMultiChannelTraces = MultiChannelTraces;
			MultiChannelTraces = new ArrayList();
			foreach (Guid guidTrace in TraceGuids())
			{
				SetMultiChannel(guidTrace, oldMultiChannelTraces.Contains(guidTrace));
			}
		}

		/// <summary>
		/// Lists all guids of trace objects in the current project.
		/// </summary>
		private static IEnumerable<Guid> TraceGuids()
		{
			// find all trace objects
			int nProj = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			// Lazily enumerates every object of the primary project and yields the guids of those
			// whose type can be assigned to ITraceObject.
			foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProj))
			{
				IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, guid);
				if (typeof(ITraceObject).IsAssignableFrom(moStub.ObjectType))
				{
					yield return guid;
				}
			}
		}

	    /// <summary>
		/// Stores the multichannel mode in the option as obsolete. Only used or reading obsolete options, whenever
		/// no mode is defined in the option but in ITraceRecord6.Diagrams.
		/// In future versions, these options will be gone.
		/// </summary>
		[Obsolete("The functionality of storing multichannel mode in the options is obsolete and only supported for compatibility reasons. Please use the mechanisms of ITraceRecord6.Diagrams instead.")]
		public static void SetMultiChannel(Guid gdTrace, bool bMulti)
		{
		    // convert obsolete list to new lists
		    if (MultiChannelTraces.Count != 0)
		        ConvertMultiChannelTraces();
		    
		    // Only the single-channel list is kept, so a trace counts as multi-channel simply by
		    // being absent from it. The list is written back even when nothing changed, which also
		    // prunes guids of deleted objects.
		    ArrayList arrSingle = SingleChannelTraces;
			if (bMulti && arrSingle.Contains(gdTrace))
			{
				arrSingle.Remove(gdTrace);
			}
			else if (!bMulti && !arrSingle.Contains(gdTrace))
			{
				arrSingle.Add(gdTrace);
			}
			SingleChannelTraces = arrSingle;
		}

        /// <summary>
        /// obsolete list of multi-channel traces. Left for compatibility reasons.
        /// </summary>
        private static ArrayList MultiChannelTraces
        {
            get
            {
                return GetValue<ArrayList>(MULTICHANNEL, () => new ArrayList());
            }

            set
            {
                // remove obsolete guids
                ArrayList arrTemp = new ArrayList();
                // Each element is cast to Guid, so a stored non-Guid entry throws
                // InvalidCastException here.
                foreach (Guid gd in value)
                {
                    if (ObjectExists(gd))
                    {
                        arrTemp.Add(gd);
                    }
                }
                OptionKey[MULTICHANNEL] = arrTemp;
            }
        }

		private static ArrayList SingleChannelTraces
		{
			get
			{
			    return GetValue(SINGLECHANNEL, () => new ArrayList());
			}

			set
			{
				// remove obsolete guids
				ArrayList arrTemp = new ArrayList();
				foreach(Guid gd in value)
				{
					if (ObjectExists(gd))
					{
						arrTemp.Add(gd);
					}
				}
				OptionKey[SINGLECHANNEL] = arrTemp;
			}
		}

		public static int GetSplitterPosition(Guid gdTrace)
		{
			Hashtable hash = SplitterPositions;
			if (hash.ContainsKey(gdTrace))
			{
				// Returns -1 when no position is stored for this trace.
				return (int)hash[gdTrace];
			}
			else
			{
				return -1;
			}
		}
		public static void SetSplitterPosition(Guid gdTrace, int iX)
		{
			Hashtable hash = SplitterPositions;
			// The indexer adds a new entry or replaces an existing one, so repeated calls keep a
			// single position per trace.
			hash[gdTrace] = iX;
			SplitterPositions = hash;
		}
		public static int GetConfigSplitterPosition()
		{
			// Returns -1 when no position is stored.
			return GetValue(CONFIGSPLITTERPOS, () => -1);
		}
		public static void SetConfigSplitterPosition(int iPos)
		{
			OptionKey[CONFIGSPLITTERPOS] = iPos;
		}
		public static Size GetConfigSize()
		{
			// Each dimension falls back to 0 independently, so a stored width with no stored
			// height gives a height of 0.
			return new Size( GetValue(CONFIGSIZE_WIDTH, () => 0), GetValue(CONFIGSIZE_HEIGHT, () => 0));
		}
		public static void SetConfigSize(Size sz)
		{
			OptionKey[CONFIGSIZE_WIDTH] = sz.Width;
			OptionKey[CONFIGSIZE_HEIGHT] = sz.Height;
		}
		public static bool GetHideInstancePaths(Guid gdTrace)
		{
			// Only the presence of the key matters; the stored true value is never read.
			return HideInstancePaths.ContainsKey(gdTrace);
		}
		public static void ToggleHideInstancePaths(Guid gdTrace)
		{
			Hashtable hash = HideInstancePaths;
			if (hash.ContainsKey(gdTrace))
			{
				hash.Remove(gdTrace);
			}
			else
			{
				hash.Add(gdTrace, true);
			}
			HideInstancePaths = hash;
		}
		public static bool IsHideInstancePathsKey(IOptionKey key, string stValue)
		{
			IOptionKey parent = key.ParentKey;
			IOptionKey itself = OptionKey;
			// Returns true only when the key sits directly below a root key whose name matches
			// this class's root, the key's own name matches the subkey, and the value name is
			// HideInstancePaths. The check compares names only, not key identity.
			return parent != null && parent.ParentKey == null && parent.Name == itself.ParentKey.Name
				&& key.Name == itself.Name && stValue == HIDEINSTANCEPATHS;
		}

        public static Point GetStatWindowPos()
        {
            // Both coordinates fall back to -1 when they are not stored.
            return new Point(GetValue(STAT_WINDOW_POS_X, () => -1), GetValue(STAT_WINDOW_POS_Y, () => -1));
        }
        public static void SetStatWindowPos(Point p)
        {
            OptionKey[STAT_WINDOW_POS_X] = p.X;
            OptionKey[STAT_WINDOW_POS_Y] = p.Y;
        }

        public static Size GetStatWindowSize()
        {
            // Both dimensions fall back to 0 when they are not stored.
            return new Size(GetValue(STAT_WINDOW_SIZE_WIDTH, () => 0), GetValue(STAT_WINDOW_SIZE_HEIGHT, () => 0));
        }
        public static void SetStatWindowSize(Size sz)
        {
            OptionKey[STAT_WINDOW_SIZE_WIDTH] = sz.Width;
            OptionKey[STAT_WINDOW_SIZE_HEIGHT] = sz.Height;
        }

		static T GetValue<T>(string st, Func<T> def)
		{
			return GetOptionValue(OptionKey, st, def);
		}

        static T GetOptionValue<T>(IOptionKey key, string st, Func<T> def)
        {
            // A value stored with a different type than T also yields the default rather than a
            // cast error.
            if (key.HasValue(st, typeof(T)))
				return (T)key[st];
			else
				return def();
		}

		private static Hashtable SplitterPositions
		{
			get
			{
			    return GetValue(SPLITTERPOS, () => new Hashtable());
			}

			set
			{
				// remove obsolete guids
				Hashtable hashTemp = new Hashtable();
				foreach (DictionaryEntry de in value)
				{
					// Keys are cast to Guid, and values are copied as they are; entries for
					// objects that no longer exist are dropped.
					if (ObjectExists((Guid)de.Key))
					{
						hashTemp.Add(de.Key, de.Value);
					}
				}
				OptionKey[SPLITTERPOS] = hashTemp;
			}
		}

		private static Hashtable HideInstancePaths
		{
			get
			{
			    return GetValue(HIDEINSTANCEPATHS, () => new Hashtable());
			}

			set
			{
				Hashtable hashTemp = new Hashtable();
				foreach (DictionaryEntry de in value)
				{
					// The same pruning applies here as for the splitter positions, so traces that
					// have been deleted lose their hidden state.
					if (ObjectExists((Guid)de.Key))
					{
						hashTemp.Add(de.Key, de.Value);
					}
				}
				OptionKey[HIDEINSTANCEPATHS] = hashTemp;
			}
		}

		private static IOptionKey OptionKey
		{
			get
			{
				// The settings belong to the primary project's option root, not to the user, so
				// each project keeps its own values.
				return APEnvironment.OptionStorage.GetRootKey(Core.Options.OptionRoot.PrimaryProject).CreateSubKey(SUB_KEY);
			}
		}

		private static bool ObjectExists(Guid gd)
		{
			IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
			// With no primary project every guid counts as existing, so the setters then keep all
			// of their entries.
			return (proj == null) ? true : APEnvironment.ObjectMgr.ExistsObject(proj.Handle, gd);
		}
	}
}
