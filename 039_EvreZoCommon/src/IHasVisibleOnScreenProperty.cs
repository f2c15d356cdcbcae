using System;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
	/// <summary>
	/// Defines a object which has a VisibleOnScreen Property
	/// </summary>
     [ReleasedInterface]
     [Obsolete]
     public interface IHasVisibleOnScreenProperty
     {
         /// <summary>
         /// Gets or sets a value indicating whether [visible on screen].
         /// </summary>
         /// <value><c>true</c> if [visible on screen]; otherwise, <c>false</c>.</value>
         bool IgnoreVisibleOnScreen { get; set; }

         /// <summary>
         /// This type is obsolete. Whether the item is shown on screen, unless
         /// IgnoreVisibleOnScreen is set.
         /// </summary>
         bool VisibleOnScreen { get; set; }

         /// <summary>
         /// Gets or sets a value indicating whether this instance is visible.
         /// This is a dodgy hack required to get the screens virtualizing stackpanels to work 
         /// correctly and update the IsVisible Property when they are visible.
         /// Don't use this.
         /// </summary>
         /// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
         bool InsideVirtualizingStackPanel { get; set; }
     }
}
