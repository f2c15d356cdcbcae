/*
 * A network-list item that holds an embedded ST implementation object. The object is serialized
 * under the key "STSnippet" and deep-copied on duplication. The field starts out null and is
 * filled either by Initialize, which creates a fresh object through the environment, or through
 * the Snippet setter.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Compile;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
    /// TypeGuid attribute.
    /// </summary>
    [TypeGuid("{B2131366-6917-4304-87A9-64C0585560A8}")]
    // enables storage of version 3.5.6 which lacks localize-strings
    [StorageVersion("3.5.6.0")]
    class STSnippet : AbstractNWLItem, ISTSnippet
    {
        #region fields

        [DefaultSerialization("STSnippet")]
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
        [StorageVersion("3.5.6.0")]
        [StorageDefaultValue(null)]
        private ISTImplementationObject _stSnippet = null;

        #endregion
        #region ISTSnippet members

        ISTImplementationObject ISTSnippet.Snippet
        {
            get { return _stSnippet; }
            set { _stSnippet = value; }
        }
        #endregion

        public void Initialize()
        {
            // Replaces any existing snippet with a new one. Without this call, the getter returns
            // null unless a value was set or loaded.
            _stSnippet = APEnvironment.CreateSTImplementationObject();
        }        
    }
}
