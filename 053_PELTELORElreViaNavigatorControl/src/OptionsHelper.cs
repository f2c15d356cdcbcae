/*
 * Reads and writes navigator options under one sub key of the current user option root: a match
 * rule, a match-case flag, an editor-tracking flag and a list of search strings with the most
 * recent first. Each getter falls back to a default when the value is absent or is stored as
 * another type.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.NavigatorControl
{
	internal abstract class OptionsHelper
	{
		private static readonly string MATCH_RULE = "MatchRule";
		private static readonly string MATCH_CASE = "MatchCase";
		private static readonly string PICK_LIST_ITEMS = "PickListItems";
	    private static readonly string TRACK_ACTIVE_EDITOR = "TrackActiveEditor";
	    private static readonly string SUB_KEY = "{6C5D9272-9FEB-4d87-A9B2-7D83C03CA818}";

		/// <summary>
		/// Defaults to 0 when unset.
		/// </summary>
		public static int MatchRule
		{
			get
			{
				if (OptionKey.HasValue(OptionsHelper.MATCH_RULE, typeof(int)))
				{
					return (int) OptionKey[OptionsHelper.MATCH_RULE];
				}
				else
				{
					return 0;
				}
                        
			}
			set
			{
				OptionKey[OptionsHelper.MATCH_RULE] = value;
			}
		}

		public static bool MatchCase
		{
			get
			{
				if (OptionKey.HasValue(OptionsHelper.MATCH_CASE, typeof(bool)))
				{
					return (bool) OptionKey[OptionsHelper.MATCH_CASE];
				}
				else
				{
					return false;
				}
                        
			}
			set
			{
				OptionKey[OptionsHelper.MATCH_CASE] = value;
			}
		}

		/// <summary>
		/// Returns a new array copy, so changing the array does not change the stored list.
		/// </summary>
		public static string[] PickListItems
		{
			get
			{
				ArrayList stResult = _PickListItems;
				string[] stStrings = new string[stResult.Count];
			    stResult.CopyTo(stStrings, 0);
				return stStrings;
			}
		}

	    /// <summary>
	    /// Unlike the other flags, this one defaults to true.
	    /// </summary>
	    public static bool TrackActiveEditor
	    {
            get
            {
                if (OptionKey.HasValue(OptionsHelper.TRACK_ACTIVE_EDITOR, typeof (bool)))
                {
                    return (bool) OptionKey[OptionsHelper.TRACK_ACTIVE_EDITOR];
                }
                else
                    return true;
            }
            set
            {
                OptionKey[OptionsHelper.TRACK_ACTIVE_EDITOR] = value;
            }
	    }

		/// <summary>
		/// Example: with the list ["abc", "x"], adding "ABC" removes "abc" and gives ["ABC", "x"];
		/// at most one earlier match is removed, and the list is then cut to its 32 newest entries.
		/// </summary>
		public static void AddPickListItem(string stFindWhat)
		{
			// Edits the list that the option key returns in place and never assigns it back.
			ArrayList stResult = _PickListItems;
			for (int i = stResult.Count - 1; i >= 0; i--)
			{
				if (String.Compare(stFindWhat, (string)stResult[i], StringComparison.OrdinalIgnoreCase) == 0)
				{
					stResult.RemoveAt(i);
					break;
				}
			}
			stResult.Insert(0, stFindWhat);
			while (stResult.Count > 32)
			{
				stResult.RemoveAt(stResult.Count - 1);
			}
		}

		private static ArrayList _PickListItems
		{
			get
			{
				// Stores a new empty list if none exists or if the stored value is not an
				// ArrayList.
				if (!OptionKey.HasValue(OptionsHelper.PICK_LIST_ITEMS, typeof(ArrayList)))
				{
					OptionKey[OptionsHelper.PICK_LIST_ITEMS] = new ArrayList();
				}
				return (ArrayList) OptionKey[OptionsHelper.PICK_LIST_ITEMS];
			}
		}


		private static IOptionKey OptionKey
		{
			get
			{
				// Looked up again on every access, with CreateSubKey called each time.
				IOptionKey projectRootKey = APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentUser);
				return projectRootKey.CreateSubKey(SUB_KEY);
			}
		}
		
		protected OptionsHelper()
		{
		}
	}
}
