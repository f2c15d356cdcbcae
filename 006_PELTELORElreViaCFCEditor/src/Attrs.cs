using System;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Delegate handling of an AttributsChanged event.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
	internal delegate void AttributsChangedEventHanlder(object sender, EventArgs e);
	
	/// <summary>
	/// Gathers and stores various attributs of CFC objects.
	/// </summary>
	internal abstract class Attrs
	{
		#region construction

		/// <summary>
		/// Initializes the <see cref="Attrs"/> class.
		/// </summary>
		static Attrs()
		{
			// Update runs here so that Font is set before any member reads it. Any handler added
			// later does not see this first change.
			Update();
		}

		#endregion
				
		#region event handling

		/// <summary>
		/// Updates all attributes.
		/// </summary>
		internal static void Update()
		{
			//test if font or fontsize has changed
			Font newFont = new Font(OptionsHelper.Font, OptionsHelper.FontSize);
			// Fonts are compared by their ToString text. A new Font with the same name, size and
			// style counts as unchanged and raises no event.
			if(Font == null || Font != null && newFont.ToString() != Font.ToString())
			{
				Font = newFont;
				OnAttributsChanged(EventArgs.Empty);
			}
		}

		#endregion

		#region properties

		
		/// <summary>
		/// Gets or sets the font.
		/// </summary>
		/// <value>The font.</value>
		internal static Font Font
		{
			get;
			set;
		}

		#endregion

		#region events
		/// <summary>
		/// Occurs when the attributes changed.
		/// </summary>
		internal static event AttributsChangedEventHanlder AttributsChanged;

		/// <summary>
		/// Raises the <see cref="AttributsChanged"/> event.
		/// </summary>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected static void OnAttributsChanged(EventArgs e)
		{
			if(AttributsChanged != null)
				AttributsChanged(new object(),e);
		}
		#endregion
	}
}
