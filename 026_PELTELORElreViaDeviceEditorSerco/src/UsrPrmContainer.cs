/*
 * Bundles two dictionaries keyed by parameter set index, the configured bytes and the default
 * bytes, with a Symbolic flag. Both dictionaries are kept by reference, so a byte changed through
 * DataImage changes the caller's dictionary. Only Symbolic can be reassigned after construction.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Holds the configured and the default bytes of each proprietary parameter set, by its index.
    /// </summary>
    class UsrPrmContainer : IUsrPrmContainer
    {
        private Dictionary<int, byte[]> _dataImage;
        private Dictionary<int, byte[]> _default;
        private bool _symbolic;

        /// <summary>
        /// No copies are made and nothing is checked, so null dictionaries are stored as given.
        /// </summary>
        public UsrPrmContainer(Dictionary<int, byte[]> dataImage, Dictionary<int, byte[]> defDataImage, bool symbolic)
        {
            _dataImage = dataImage;
            _default = defDataImage;
            _symbolic = symbolic;
        }

        public Dictionary<int, byte[]> DataImage
        {
            get { return _dataImage; }
        }

        public Dictionary<int, byte[]> DefDataImage
        {
            get { return _default; }
        }

        public bool Symbolic
        {
            get { return _symbolic; }
            set { _symbolic = value; }
        }
    }
}
