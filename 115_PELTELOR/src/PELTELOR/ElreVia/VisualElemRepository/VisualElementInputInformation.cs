// An input (a function block of a library
// that a visual element accepts as input), taken from its signature when the element is installed
// and stored with the profile's inputs.
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{8465bc0e-6563-40f8-8f09-4bff2b7fdc0c}")]
    public class VisualElementInputInformation : GenericObject2, IVisualElementInputInformation4
    {
        [DefaultSerialization("TypeName"), DefaultDuplication(DuplicationMethod.Value)]
        private string _stTypeName;

        [DefaultSerialization("Description"), DefaultDuplication(DuplicationMethod.Value)]
        private string _stDescription;

        [DefaultSerialization("InstallationLibrary"), DefaultDuplication(DuplicationMethod.Value)]
        private string _stInstallationLibrary;

        [DefaultSerialization("AdditionalLibraries"), DefaultDuplication(DuplicationMethod.Value)]
        private string[] _stsAddLibs;

        /// <summary>The signature's attributes by name (lower case), with their values.</summary>
        [DefaultSerialization("Attributes"), DefaultDuplication(DuplicationMethod.Deep)]
        private Hashtable _htAttributes = new Hashtable();

        /// <summary>Stored with the profile's inputs, as an element's tree is, for the inputs' configuration.</summary>
        [DefaultSerialization("GenericInputTree")]
        private ITypeNodeTree _tntInput;

        // Do not remove! (necessary for serialization)
        public VisualElementInputInformation()
        {
        }

        public VisualElementInputInformation(ISignature inputSignature, string stLibrary, string[] stsDepLibs)
        {
            _stTypeName = inputSignature.Name;
            _stInstallationLibrary = stLibrary;
            _stsAddLibs = stsDepLibs;
            if (inputSignature.Attributes != null)
            {
                // Keys are lowered here and in HasAttribute and GetAttributeValue, so look-ups
                // ignore case; attributes that differ only in case overwrite each other, the last
                // one winning. If the signature gives no way to read values, each key maps to
                // null, so HasAttribute says true while GetAttributeValue returns null.
                foreach (string stAttribute in inputSignature.Attributes)
                    _htAttributes[stAttribute.ToLowerInvariant()] = inputSignature.GetAttributeValue != null ? inputSignature.GetAttributeValue(stAttribute) : null;
            }
            // This must follow the loop above, because it reads the table the loop fills. A
            // missing description, or one whose value is not a string, becomes the empty string.
            _stDescription = GetAttributeValue("description") ?? string.Empty;
            // Without a generator, _tntInput stays null and GenericInputTree returns null.
            ITypeNodeTreeGenerator generator = APEnvironment.TypeNodeTreeGenerator;
            if (generator != null)
                _tntInput = generator.Generate(inputSignature);
        }

        public string TypeName { get { return _stTypeName; } }

        /// <summary>
        /// Name and TypeName both return the signature's name.
        /// </summary>
        public string Name { get { return _stTypeName; } }

        public string Description { get { return _stDescription; } }

        public string InstallationLibrary { get { return _stInstallationLibrary; } }

        public string[] AdditionalLibraries { get { return _stsAddLibs; } }

        public ITypeNodeTree GenericInputTree { get { return _tntInput; } }

        public bool HasAttribute(string stAttribute)
        {
            // A null name gives false rather than reaching ToLowerInvariant, which would throw.
            return stAttribute != null && _htAttributes.ContainsKey(stAttribute.ToLowerInvariant());
        }

        public string GetAttributeValue(string stAttribute)
        {
            // The Hashtable indexer yields null for a missing key, and the as-cast yields null for
            // a value that is not a string. Either way the caller gets null, the same as for a
            // null name.
            return stAttribute != null ? _htAttributes[stAttribute.ToLowerInvariant()] as string : null;
        }
    }
}
