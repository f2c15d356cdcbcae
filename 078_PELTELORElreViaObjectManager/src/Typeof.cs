using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// The types this plug-in tests objects against, looked up once.
	/// </summary>
	static class Typeof
	{
		public static readonly Type Strings = typeof(Strings);
		public static readonly Type IOrderedSubObjects = typeof(IOrderedSubObjects);
		public static readonly Type IMergeableObject = typeof(IMergeableObject);
		public static readonly Type ITransientObject = typeof(ITransientObject);
		public static readonly Type IFolderObject = typeof(IFolderObject);
	}
}
