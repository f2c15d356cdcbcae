/*
 * Stores the message view's column layout as per-user options: three column widths and an array of
 * column indices, each under its own value name in one fixed subkey of the user option root. Every
 * property reaches that subkey through OptionKey. Getters fall back to 0 or null when no value of
 * the expected type is stored, and setters write the given value unchanged.
 */
using System;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.MessageView
{
	internal static class OptionsHelper
	{
		private static readonly String PROJECT_COLUMN_WIDTH = "ProjectColumnWidth";
		private static readonly String OBJECT_COLUMN_WIDTH = "ObjectColumnWidth";
		private static readonly String POSITION_COLUMN_WIDTH = "PositionColumnWidth";
		private static readonly String VIEW_COLUMN_INDICES = "ViewColumnIndices";
		
		private static readonly String SUB_KEY = "{C34498B3-5AE4-418B-B625-1C998D487302}";

		/// <summary>
		/// Evaluated again on every access by calling CreateSubKey on the user root, so no key is
		/// held between calls.
		/// </summary>
		private static IOptionKey OptionKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
			}
		}

		internal static Int32 ProjectColumnWidth
		{
			get
			{
				IOptionKey key = OptionKey;
				// A missing value, or one stored with a type other than Int32, gives 0, so callers
				// must read 0 as "no saved width".
				if (key.HasValue(PROJECT_COLUMN_WIDTH, typeof(Int32)) == false)
					return 0;
				else
					return (Int32)key[PROJECT_COLUMN_WIDTH];
			}
			set
			{
				OptionKey[PROJECT_COLUMN_WIDTH] = value;
			}
		}

		internal static Int32 ObjectColumnWidth
		{
			get
			{
				IOptionKey key = OptionKey;
				if (key.HasValue(OBJECT_COLUMN_WIDTH, typeof(Int32)) == false)
					return 0;
				else
					return (Int32)key[OBJECT_COLUMN_WIDTH];
			}
			set
			{
				OptionKey[OBJECT_COLUMN_WIDTH] = value;
			}
		}

		internal static Int32 PositionColumnWidth
		{
			get
			{
				IOptionKey key = OptionKey;
				if (key.HasValue(POSITION_COLUMN_WIDTH, typeof(Int32)) == false)
					return 0;
				else
					return (Int32)key[POSITION_COLUMN_WIDTH];
			}
			set
			{
				OptionKey[POSITION_COLUMN_WIDTH] = value;
			}
		}

		internal static Int32[] ViewColumnIndices
		{
			get
			{
				IOptionKey key = OptionKey;
				// Gives null, not an empty array, when nothing of type Int32[] is stored, so
				// callers must check for null.
				if (key.HasValue(VIEW_COLUMN_INDICES, typeof(Int32[])) == false)
					return null;
				else
					return (Int32[])key[VIEW_COLUMN_INDICES];
			}
			set
			{
				OptionKey[VIEW_COLUMN_INDICES] = value;
			}
		}
	}
}
