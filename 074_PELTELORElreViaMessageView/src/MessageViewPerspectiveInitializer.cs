using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.MessageView
{
	/// <summary>
	/// Keeps the message view open in a perspective.
	/// </summary>
	[TypeGuid("{BF56B8CC-6394-4C4A-840F-83D8FC9011F1}")]
	public class MessageViewPerspectiveInitializer : PELTELOR.ElreVia.Core.Views.IPerspectiveInitializer
	{
		#region IPerspectiveInitializer Members

		/// <summary>
		/// When a the perspective is opened, this method is called in order to initialize
		/// the perspective with some views at a fixed position.
		/// </summary>
		/// <param name="perspective">The perspective being initialized.</param>
		/// <returns>The list of initial views for the perspective.</returns>
		public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Views.IView> OpenViews(PELTELOR.ElreVia.Core.Views.IPerspective perspective)
		{
			// Adds no views of its own, so this initializer never opens the message view. It only
			// keeps it open through ShouldRemainOpen.
			yield break;
		}


		/// <summary>
		/// This method is called when a perspective is activated. If there are views in the
		/// perspective that do NOT implement <see cref="IPerspectiveView"/> and this method returns false
		/// for those views they will be closed.
		/// </summary>
		/// <param name="perspective">The activated perspective.</param>
		/// <param name="view">A view in the activated perspective to check whether it should remain open.</param>
		/// <returns>True if the view should remain open, false otherwise.</returns>
		public bool ShouldRemainOpen(PELTELOR.ElreVia.Core.Views.IPerspective perspective, PELTELOR.ElreVia.Core.Views.IView view)
		{
			// Only a MessageView is kept open. Every other view gets false here.
			return (view is MessageView);
		}

		#endregion
	}
}
