/*
 * Abstract base for visual editor renderers. Drawing operations such as clipping, invalidation,
 * clearing and painting are left to subclasses. The class itself only holds per-renderer state and
 * an attached data object. It also forwards the user's antialiasing preference from OptionHelper.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Attributes;           //AttributeHandler
using PELTELOR.ElreVia.Core.Commands;             //MethodCommand
using PELTELOR.ElreVia.Core.Components;           //TypeGuid
using PELTELOR.ElreVia.Core.Documents;            // IDocument
using PELTELOR.ElreVia.Core.Objects;              //Tree<IObject>
using System.Drawing;
using System.Drawing.Drawing2D;                     // GraphicsPath
using System.Drawing.Text;                          // TextLayout
using System.Drawing.Imaging;                       // ColorMatrix

namespace PELTELOR.ElreVia.VisualEditor
{
    [StorageVersion("3.3.0.0")]
    [TypeGuid("{F2FF1E2A-EB8F-4C81-A658-C22DD4D5CC7A}")]
    public abstract class BaseRenderer : GenericObject2, IVisualEditorRenderer, IRendererExtension
    {
        /// <summary>
        /// Created once per instance and never replaced, so VisuState always returns the same
        /// object for a renderer.
        /// </summary>
        private VisuState m_VisuState = new VisuState();
        /// <summary>
        /// Starts as null and stays so until a caller assigns Data; nothing in this class reads it.
        /// </summary>
        private IVisuStateData _data;
        protected BaseRenderer() : base(){ }

        public virtual IVisuState VisuState
        {
            get { return m_VisuState; }
        }
        #region IVisualEditorRenderer Members

        public abstract void ClearToBackground(Rectangle rect);

        public abstract void AddInvalidRect(Rectangle rect);

        public abstract void UnClipRect(Rectangle rect);

        public abstract void ClipRect(Rectangle rect);

        public abstract void Paint(Graphics g);

        #endregion

        #region IRendererExtension Members

        public IVisuStateData Data
        {
            get { return _data; }
            set { _data = value; }
        }
        #endregion

        #region Antialiased drawing

        /// <summary>
        /// Returns true if Antialiased drawing is desired.
        /// </summary>
        public bool AntialiasedDrawing
        {
            // The underlying user option defaults to true, so this returns false only after false
            // has been stored explicitly.
            get { return OptionHelper.AntialiasedDrawing; }
        }
        #endregion
    }
}
