namespace PELTELOR.ElreVia.VisualElem.Trace.Copy {
    partial class CopyFromTraceDialog
    {
        /// <summary>
        ///        Required designer variable.
        ///    </summary>
        private System.ComponentModel.IContainer components = null;
    }
} // namespace PELTELOR.ElreVia.VisualElem.Trace.Copy
