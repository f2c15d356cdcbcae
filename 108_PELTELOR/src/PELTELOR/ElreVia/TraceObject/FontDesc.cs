using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The font of an axis: its name and size.
    /// </summary>
    [StorageVersion("3.3.0.0")]
    public class FontDesc : GenericObject2, IFontDesc
    {
        [DefaultSerialization("Name")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private string _stName;
        [DefaultSerialization("Size")] [StorageVersion("3.3.0.0")] [DefaultDuplication(DuplicationMethod.ByValue)]
        private float _fSize;

        public FontDesc()
        {
        }

        public FontDesc(string stName, float fSize)
        {
            _stName = stName;
            _fSize = fSize;
        }

        public string Name { get { return _stName; } set { _stName = value; } }

        public float Size { get { return _fSize; } set { _fSize = value; } }
    }
}
