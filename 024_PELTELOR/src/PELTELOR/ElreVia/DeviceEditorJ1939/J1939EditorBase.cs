/*
 * Common base of the J1939 connector editors that keeps the connector id and parent frame in
 * public properties and passes selection requests to the pages each subclass supplies. It hides
 * the generic editor and offers no parameter filter.
 */
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    abstract class J1939EditorBase : IConnectorEditor
    {
        private IConnectorEditorFrame _ParentFrame;
        private int _ConnectorId;

        public int ConnectorId
        {
            get
            {
                return _ConnectorId;
            }
            set
            {
                _ConnectorId = value;
            }
        }

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            set
            {
                _ParentFrame = value;
            }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public abstract IEditorPage[] Pages { get; }

        public bool HideGenericEditor
        {
            get 
            {
                return true;
            }
        }

        public abstract void Reload();
        public abstract void Save(bool bCommit);

        public IEditorPage Select(long lPosition, int nOffset, int nLength)
        {
            // An offset of -1 skips the search and returns null.
            if(nOffset != -1)
            {
                foreach (IEditorPage page in Pages)
                {
                    // Pages are tried in the order Pages returns them, and the first one that
                    // accepts the selection is returned; the offset is narrowed to short.
                    if (page is EditorPageBase && (page as EditorPageBase).TrySelection(lPosition, (short)nOffset, nLength) == true)
                        return page;
                }
            }
            return null;
        }

        public int ComparePositions(long nPosition1, int nOffset1, long nPosition2, int nOffset2)
        {
            // Always 0, so any two positions compare as equal.
            return 0;
        }
    }
}
