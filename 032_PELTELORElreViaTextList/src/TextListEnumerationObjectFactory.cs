/*
 * Registers the text list enumeration object type by supplying its name, namespace and small icon,
 * and restricts parents through Common.AcceptsParentObject. It builds new objects either empty or
 * from a batch argument list whose second entry is the declaration text. Most of the optional
 * properties return null.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Utilities;

using System;
using System.Collections;
using System.Drawing;
using System.Resources;
using ResourceManager = System.Resources.ResourceManager;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TextList
{
    [TypeGuid("{37565764-7926-4CBF-ADD4-69941ADAE133}")]
    public class TextListEnumerationObjectFactory : IObjectFactory
    {
        public string Description => null;

        /// <summary>
        /// Lists the types of the enumeration object's removed-row list and of its declaration
        /// object.
        /// </summary>
        public Type[] EmbeddedObjectTypes
        {
            get
            {
                return new Type[] {typeof(ArrayList),
                                   typeof(IVarDeclObject)};
            }
        }

        public Icon LargeIcon => null;

        public string Name => Strings.TextListEnumerationObjectName;

        public Guid Namespace => TextListEnumerationObject.NamespaceGuid;

        public string ObjectBaseName => null;

        public Control ObjectNameControl => null;

        public Type ObjectType => typeof(TextListEnumerationObject);

        public Icon SmallIcon
        {
            get
            {
                // The icon is fetched by resource name through the engine's resource manager,
                // relative to this factory's type.
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TextList.Resources.TextListEnumerationSmall.ico");
            }
        }

        public Control WizardPage => null;

        public bool AcceptsParentObject(IObject parentObject)
        {
            return Common.AcceptsParentObject(parentObject);
        }

        public IObject Create()
        {
            return new TextListEnumerationObject();
        }

        ResourceManager _resourceMgr = new ResourceManager(typeof(Strings));

        /// <summary>
        /// Creates a textlist enumeration object from a batch argument list
        /// </summary>
        /// <param name="stBatchArguments">batchArgument array; the entry at index 1 holds the declaration text</param>
        /// <returns>the created object</returns>
        public IObject Create(string[] stBatchArguments)
        {
            // stBatchArguments needs at least two entries, and a null second entry gives an empty
            // declaration.
            TextListEnumerationObject textListEnumObject = new TextListEnumerationObject();
            System.Diagnostics.Debug.Assert(textListEnumObject.Interface is ITextVarDeclObject);
            ((ITextVarDeclObject)(textListEnumObject.Interface)).TextDocument.Text = stBatchArguments[1] == null ? String.Empty : stBatchArguments[1];

            return textListEnumObject;
        }

        /// <summary>
        /// Nothing happens after creation.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
        }
    }
}
