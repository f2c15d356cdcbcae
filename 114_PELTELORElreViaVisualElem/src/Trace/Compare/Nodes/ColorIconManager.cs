/*
 * Makes small square icons filled with one color and caches them by color and size. Singleton
 * creates the only instance. Its constructor starts a Windows Forms timer that empties the shared
 * cache every five seconds, so a later request for the same key renders a new icon.
 * GetIconFromColor renders through MakeCompletelyFilledIcon only when the key is not in the cache.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    using System;
    using System.Collections;

    using System.Windows.Forms;
    using System.Drawing;

    using PELTELOR.ElreVia.PInvoke;

    public class ColorIconManager
    {
        #region Singleton

        /// <summary>
        /// Default instance of the singleton
        /// </summary>
        private static ColorIconManager s_singleton;

        private static System.Windows.Forms.Timer _tmClearCache;

        /// <summary>
        /// Default constructor of the singleton
        /// </summary>
        internal ColorIconManager()
        {
            // Once the singleton exists, a second construction throws. Singleton assigns
            // s_singleton only after this constructor returns, so the first call gets past the
            // check.
            if (s_singleton != null)
                throw new InvalidOperationException("This constructor is for internal use only. Please use the ColorIconManager.Singleton property instead.");

            _tmClearCache	= new System.Windows.Forms.Timer();
            _tmClearCache.Interval	= 5 * 1000; // 5 seconds
            _tmClearCache.Tick	+= new EventHandler(OnClearIconCache);
            _tmClearCache.Start();
        }

        private void OnClearIconCache(object sender, EventArgs e)
        {
            // This drops only the lookup entries. Icons already returned stay with their callers.
            _htIconCache.Clear();
        }

        /// <summary>
        /// Default instance of the singelton
        /// </summary>
        public static ColorIconManager		Singleton
        {
	        get {
		        if (s_singleton == null)
			        s_singleton = new ColorIconManager();
		        return s_singleton;
	        }
        }
        #endregion
        #region Members
        /// <summary>
        /// The cache is static, so every caller shares it. An entry can hold null when GetHicon
        /// returned no handle, and it stays null until the next clear.
        /// </summary>
        private static Hashtable _htIconCache = new Hashtable();

        #endregion

        #region Methods
        private static Icon MakeCompletelyFilledIcon(Color color, int iSize)
        {
            Icon	returnVal	= null;

			using (Bitmap bmp = new System.Drawing.Bitmap(iSize, iSize))
			{
				using (Graphics grfx = System.Drawing.Graphics.FromImage(bmp))
				{
					grfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

					using (Brush br = new SolidBrush(color))
					{
						grfx.FillRectangle(br, 0, 0, iSize, iSize);
					}
					using (Pen p = new Pen(Color.Black))
					{
						// Width and height are reduced by one because the outline reaches one
						// pixel past them. For a size of 16, the border covers pixels 0 through
						// 15.
						grfx.DrawRectangle(p, 0, 0, iSize - 1, iSize - 1);
					}
					grfx.Flush();
				}

				IntPtr	hIcon	= bmp.GetHicon();

				if (IntPtr.Zero != hIcon)
				{
					Icon tmpIcon = System.Drawing.Icon.FromHandle(hIcon);
					// The clone holds its own handle, so the handle from GetHicon can be destroyed
					// right afterwards and the returned icon still works.
					returnVal = (Icon)tmpIcon.Clone();
					User32.DestroyIcon(hIcon);
					tmpIcon.Dispose();
				}
			}
			return returnVal;
        }

        public Icon		GetIconFromColor			(Color color, int iSize)
        {
            // For red at size 16 the key is "Color [Red]_16". A named color and an unnamed color
            // with the same ARGB have different ToString text, so they get separate entries.
            string	stKey	= color.ToString() + "_" + iSize;

            if (!_htIconCache.ContainsKey(stKey))
            {
                Icon icon = MakeCompletelyFilledIcon(color, iSize);
                _htIconCache.Add(stKey, icon);
            }

            return _htIconCache[stKey] as Icon;
        }
        
		#endregion

    }
}
