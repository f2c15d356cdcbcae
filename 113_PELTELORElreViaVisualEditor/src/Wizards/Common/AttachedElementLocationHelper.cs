/*
 * Works out, checks and looks up where an attached element sits relative to a base element.
 * DetermineLocation classifies two rectangles into an AttachedElementLocation, IsOverlapping tests
 * whether a set of such locations claims the same slot twice, and FindLocation picks the matching
 * entry from a list of descriptions. The methods share no state.
 */
namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	
	/// <summary>
	/// Provides helper methods for attached element locations.
	/// </summary>
	internal static class AttachedElementLocationHelper {
		
		/// <summary>
		/// Detects whether the locations given in a collection overlap.
		/// </summary>
		/// <param name="locations">The locations where to detect.</param>
		/// <returns><see langword="true"/> if the locations overlap; otherwise <see langword="false"/>.</returns>
		internal static bool IsOverlapping(ICollection<AttachedElementLocation> locations) {
			// The dictionary is used only as a set of occupied slots, and the values are never
			// read.
			Dictionary<AttachedElementLocation, object> dicLocations = new Dictionary<AttachedElementLocation, object>();
			try {
				foreach(AttachedElementLocation location in locations) {
					// Each of the four plain sides stands for both of its aligned slots, so Above
					// occupies AboveLeftAligned and AboveRightAligned. For example, {Above,
					// AboveLeftAligned} is overlapping, while {Above, Below} is not.
					switch(location) {
						case AttachedElementLocation.Above:
							dicLocations.Add(AttachedElementLocation.AboveLeftAligned, null);
							dicLocations.Add(AttachedElementLocation.AboveRightAligned, null);
							break;
						case AttachedElementLocation.Below:
							dicLocations.Add(AttachedElementLocation.BelowLeftAligned, null);
							dicLocations.Add(AttachedElementLocation.BelowRightAligned, null);
							break;
						case AttachedElementLocation.Left:
							dicLocations.Add(AttachedElementLocation.LeftTopAligned, null);
							dicLocations.Add(AttachedElementLocation.LeftBottomAligned, null);
							break;
						case AttachedElementLocation.Right:
							dicLocations.Add(AttachedElementLocation.RightTopAligned, null);
							dicLocations.Add(AttachedElementLocation.RightBottomAligned, null);
							break;
						// Undefined claims no slot, so any number of Undefined entries never
						// counts as overlapping.
						case AttachedElementLocation.Undefined:
							// do nothing
							break;
						default:
							// Aligned locations occupy only their own slot.
							dicLocations.Add(location, null);
							break;
					}
				}
			} catch(ArgumentException) {
				// Dictionary.Add throws ArgumentException on a duplicate key, and that exception
				// is how a slot claimed twice is detected. An empty collection returns false.
				return true;
			}
			return false;
		}
		

		/// <summary>
		/// Tests run in a fixed order and the first match wins: same X and width first, then same Y
		/// and height, then same left edge, same right edge, same top edge and same bottom edge. If
		/// the rectangles overlap along the tested axis, or no edge matches, the result stays
		/// Undefined.
		/// </summary>
		internal static AttachedElementLocation DetermineLocation(Rectangle elementPosition, Rectangle attachedElementPosition) {
			AttachedElementLocation location = AttachedElementLocation.Undefined;
			if(location == AttachedElementLocation.Undefined) {
				if(elementPosition.Width == attachedElementPosition.Width && elementPosition.X == attachedElementPosition.X) {
					// Touching edges count as apart. For example, element (0,0,100,30) and
					// attached (0,30,100,30) give 0+30 <= 30, which yields Below.
					if(elementPosition.Height + elementPosition.Y <= attachedElementPosition.Y) {
						location = AttachedElementLocation.Below;
					} else if(attachedElementPosition.Y + attachedElementPosition.Height <= elementPosition.Y) {
						location = AttachedElementLocation.Above;
					}
				}
			}
			if(location == AttachedElementLocation.Undefined) {
				if(elementPosition.Height == attachedElementPosition.Height && elementPosition.Y == attachedElementPosition.Y) {
					if(elementPosition.Width + elementPosition.X <= attachedElementPosition.X) {
						// Right means the attached rectangle lies wholly to the right of the
						// element. Left means it lies wholly to the left.
						location = AttachedElementLocation.Right;
					} else if(attachedElementPosition.X + attachedElementPosition.Width <= elementPosition.X) {
						location = AttachedElementLocation.Left;
					}
				}
			}
			if(location == AttachedElementLocation.Undefined) {
				// This step is reached only when the widths differ, or the rectangles overlap
				// vertically, because a full-width match was already classified above.
				if(elementPosition.X == attachedElementPosition.X) {
					if(elementPosition.Height + elementPosition.Y <= attachedElementPosition.Y) {
						location = AttachedElementLocation.BelowLeftAligned;
					} else if(attachedElementPosition.Y + attachedElementPosition.Height <= elementPosition.Y) {
						location = AttachedElementLocation.AboveLeftAligned;
					}
				}
			}
			if(location == AttachedElementLocation.Undefined) {
				// Both right edges are equal here, so the rectangles are right-aligned even when
				// their widths differ.
				if(elementPosition.X + elementPosition.Width == attachedElementPosition.X + attachedElementPosition.Width) {
					if(elementPosition.Height + elementPosition.Y <= attachedElementPosition.Y) {
						location = AttachedElementLocation.BelowRightAligned;
					} else if(attachedElementPosition.Y + attachedElementPosition.Height <= elementPosition.Y) {
						location = AttachedElementLocation.AboveRightAligned;
					}
				}
			}
			if(location == AttachedElementLocation.Undefined) {
				if(elementPosition.Y == attachedElementPosition.Y) {
					if(elementPosition.Width + elementPosition.X <= attachedElementPosition.X) {
						location = AttachedElementLocation.RightTopAligned;
					} else if(attachedElementPosition.X + attachedElementPosition.Width <= elementPosition.X) {
						location = AttachedElementLocation.LeftTopAligned;
					}
				}
			}
			if(location == AttachedElementLocation.Undefined) {
				if(elementPosition.Y + elementPosition.Height == attachedElementPosition.Y + attachedElementPosition.Height) {
					if(elementPosition.Width + elementPosition.X <= attachedElementPosition.X) {
						location = AttachedElementLocation.RightBottomAligned;
					} else if(attachedElementPosition.X + attachedElementPosition.Width <= elementPosition.X) {
						location = AttachedElementLocation.LeftBottomAligned;
					}
				}
			}
			return location;
		}

		internal static AttachedElementLocationDescription FindLocation(
			AttachedElementLocation location, ICollection<AttachedElementLocationDescription> possibleElementLocations
		) {
			foreach(AttachedElementLocationDescription description in possibleElementLocations) {
				// A linear scan returns the first description with an equal Location, so a
				// duplicate entry later in the list is never returned.
				if(description.Location == location) {
					return description;
				}
			}
			// When nothing matches, a new Undefined description is returned rather than null.
			return AttachedElementLocationDescription.CreateInstance(AttachedElementLocation.Undefined);
		}
	}
}
