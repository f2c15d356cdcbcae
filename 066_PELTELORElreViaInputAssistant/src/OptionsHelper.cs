/*
 * Keeps the input assistant dialog's per-user settings under one fixed subkey of the user root of
 * the option storage. Every property reads through Get, which returns the default when no value of
 * exactly the requested type is stored, and writes through Set under the property's own name.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// The input assistant dialog's settings of the user: its size, the tab, category, item and
	/// filters selected last, the columns shown and how items are inserted.
	/// </summary>
	internal static class OptionsHelper
	{
		/// <summary>The tab pages in the order the dialog adds them.</summary>
		internal const int nTABINDEX_TEXTSEARCH = 0;
		/// <summary>
		/// Default of SelectedTab, so the categories page opens when nothing was saved.
		/// </summary>
		internal const int nTABINDEX_CATEGORIES = 1;

		private static readonly string SUB_KEY = "{7D9A4A17-5B1B-4F5C-9E8D-1C8D2A8B6E30}";

		private static IOptionKey OptionKey
		{
			get { return SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
		}

		private static T Get<T>(string stName, T defaultValue)
		{
			IOptionKey key = OptionKey;
			// HasValue also checks the type, so a value stored under the name with another type is
			// ignored and the default returned instead of failing the cast.
			return key.HasValue(stName, typeof(T)) ? (T)key[stName] : defaultValue;
		}

		private static void Set<T>(string stName, T value)
		{
			OptionKey[stName] = value;
		}

		internal static bool HasDialogSize()
		{
			// Only the width is checked; without a saved size DialogSize yields 0 by 0.
			return OptionKey.HasValue("DialogWidth", typeof(int));
		}

		internal static Size DialogSize
		{
			// Kept as width and height: the option storage archives simple values only.
			get { return new Size(Get("DialogWidth", 0), Get("DialogHeight", 0)); }
			set { Set("DialogWidth", value.Width); Set("DialogHeight", value.Height); }
		}

		internal static bool StructuredView
		{
			get { return Get("StructuredView", true); }
			set { Set("StructuredView", value); }
		}

		internal static bool ShowDocumentation
		{
			get { return Get("ShowDocumentation", true); }
			set { Set("ShowDocumentation", value); }
		}

		internal static bool WithArgumentsInImplementation
		{
			get { return Get("WithArgumentsInImplementation", true); }
			set { Set("WithArgumentsInImplementation", value); }
		}

		internal static bool WithArgumentsInDeclaration
		{
			get { return Get("WithArgumentsInDeclaration", false); }
			set { Set("WithArgumentsInDeclaration", value); }
		}

		internal static bool InsertWithNamespace
		{
			get { return Get("InsertWithNamespace", false); }
			set { Set("InsertWithNamespace", value); }
		}

		internal static bool ShowTypeColumn
		{
			get { return Get("ShowTypeColumn", true); }
			set { Set("ShowTypeColumn", value); }
		}

		internal static bool ShowAddressColumn
		{
			get { return Get("ShowAddressColumn", true); }
			set { Set("ShowAddressColumn", value); }
		}

		internal static bool ShowOriginColumn
		{
			get { return Get("ShowOriginColumn", true); }
			set { Set("ShowOriginColumn", value); }
		}

		internal static int SelectedTab
		{
			get { return Get("SelectedTab", nTABINDEX_CATEGORIES); }
			set { Set("SelectedTab", value); }
		}

		internal static string SelectedCategoryName
		{
			get { return Get("SelectedCategoryName", string.Empty); }
			set { Set("SelectedCategoryName", value); }
		}

		internal static string SelectedItem
		{
			get { return Get("SelectedItem", string.Empty); }
			set { Set("SelectedItem", value); }
		}

		/// <summary>The widths of the item view's columns; null while none were saved.</summary>
		internal static int[] ColumnWidths
		{
			get
			{
				string stWidths = Get("ColumnWidths", string.Empty);
				// Stored as comma-joined text: widths 120, 80 and 200 become "120,80,200" and
				// parse back to the same array. An empty string means none were saved.
				return stWidths.Length == 0 ? null : Array.ConvertAll(stWidths.Split(','), int.Parse);
			}
			// A null array and an empty array both store an empty string, so both read back as
			// null.
			set { Set("ColumnWidths", value == null ? string.Empty : string.Join(",", value)); }
		}

		internal static Guid SelectedTextSearchFilter
		{
			get { return Get("SelectedTextSearchFilter", Guid.Empty); }
			set { Set("SelectedTextSearchFilter", value); }
		}

		/// <summary>The scope filter chosen last for the category, kept per category type.</summary>
		internal static Filter GetCategoryFilter(IInputAssistantCategory category)
		{
			if (category == null)
				return Filter.FILTER_NONE;
			// The key is a fixed prefix plus the category's runtime type name, so all categories
			// of one class share one filter. The enum is stored as an int.
			return (Filter)Get("CategoryFilter." + category.GetType().FullName, (int)Filter.FILTER_NONE);
		}

		internal static void SetCategoryFilter(IInputAssistantCategory category, Filter filter)
		{
			if (category != null)
				Set("CategoryFilter." + category.GetType().FullName, (int)filter);
		}
	}
}
