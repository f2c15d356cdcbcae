/*
 * Holds the value and default byte images of configuration data, keyed by an integer index,
 * together with the flag for showing enum entries by name.
 */
using System.Collections.Generic;
using Controls = PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    class UsrPrmContainer : IUsrPrmContainer
    {
        private Dictionary<int, byte[]> _dataImage;
        private Dictionary<int, byte[]> _default;
        private bool _symbolic;

        public UsrPrmContainer(Dictionary<int, byte[]> dataImage, Dictionary<int, byte[]> defDataImage, bool symbolic)
        {
            // The dictionaries are stored as passed, so later changes the caller makes to them are
            // seen here.
            _dataImage = dataImage;
            _default = defDataImage;
            _symbolic = symbolic;
        }

        #region IUsrPrmContainer Member

        public Dictionary<int, byte[]> DataImage
        {
            get
            {
                return _dataImage;
            }
            set
            {
                _dataImage = value;
            }
        }

        public Dictionary<int, byte[]> DefDataImage
        {
            get
            {
                return _default;
            }
            set
            {
                _default = value;
            }
        }
  
        /// <summary>
        /// Each key of the value image must also exist in the default image, and the default array
        /// must not be longer than the value array, or CopyTo throws. An empty value image does
        /// nothing.
        /// </summary>
        public void SetToDefault()
        {
            // Copies the defaults into the value arrays, so later value edits leave the arrays
            // that DefDataImage returns as they are.
            foreach (int i in _dataImage.Keys)
                _default[i].CopyTo(_dataImage[i], 0);
        }

        public bool Symbolic
        {
            get
            {
                return _symbolic;
            }
            set
            {
                _symbolic = value;
            }
        }
        #endregion
    }
}
