using System.Collections;
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// 
	///		<para>Compares dependency nodes by their display names.</para>
	/// </summary>
	/// 
	internal class ManagedLibraryDepNodeComparer: IComparer
	{
		/// <summary>
		/// 
		///		<para>Attribute holds the singleton instance of class 
		///		<see cref="ManagedLibraryDepNodeComparer"/>.</para>
		/// </summary>
		/// 
		public static readonly IComparer Singleton = new ManagedLibraryDepNodeComparer();
		
		/// <seealso cref="IComparer.Compare"/>
		public int Compare(object x, object y)
		{
			// Casting throws InvalidCastException for any other node type.
			ManagedLibraryDepNode depNodeX = (ManagedLibraryDepNode)x;
			ManagedLibraryDepNode depNodeY = (ManagedLibraryDepNode)y;
			
			return string.Compare(depNodeX.DisplayName, depNodeY.DisplayName,
				StringComparison.OrdinalIgnoreCase);
		}
	}
}
