/*
 * Returns the Value of a module data element when it is an IModuleDataItem, with a fallback when
 * the element is null or of another kind.
 */
using System;

namespace PELTELOR.ElreVia.Composer
{
	internal static class DataH
	{
		public static T ItemValDef<T>(IModuleDataElem de, T def)
		{
			if (de == null)
				return def;
			return ItemValT<T>(de);
		}

		public static Object ItemVal(IModuleDataElem de)
		{
			if (de == null || !(de is IModuleDataItem))
				return null;
			return (de as IModuleDataItem).Value;
		}

		public static T ItemValT<T>(IModuleDataElem de)
		{
			if (de == null || !(de is IModuleDataItem))
				return default(T);
			return (T)(de as IModuleDataItem).Value;
		}

		/// <summary>
		/// Unlike ItemValT, a Value that is null or not a T returns def instead of failing in the
		/// cast.
		/// </summary>
		public static T ItemTypeValDef<T>(IModuleDataElem de, T def)
		{
			if (de == null || !(de is IModuleDataItem) || !((de as IModuleDataItem).Value is T))
				return def;
			return ItemValT<T>(de);
		}
	}
}
