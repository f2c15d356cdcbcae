using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.POUObject
{
    /// <summary>
    /// Respresents the one and only <see cref="ILocalizationFactory"/> for all POUs.
    /// </summary>
    [TypeGuid("{7DA9A1EA-1E34-4ECD-BF70-AAA32D8B4680}")]
    public class POUObjectLocalizationFactory : ILocalizationFactory
    {
        #region Implementation of ILocalizationFactory

        /// <summary>
        /// Gets the name of the localization factory.
        /// </summary>
        /// <value>A non-empty string.</value>
        /// <remarks>The name is used only for debugging purposes.</remarks>
        public string Name
        {
            get { return "POU Object Localization Factory"; }
        }

        /// <summary>
        /// Returns a list of all localizable texts that a given object (or a part of it) provides.
        /// </summary>
        /// <param name="obj">An object from a device or a POU (Plc Logic) or an embedded object from any of them.</param>
        /// <param name="args">A reference to the <see cref="LocalizationEventArgs"/> object that was passed to the
        /// event handler.</param>
        /// <returns>A list of texts, or an empty list (never null).</returns>
        /// <remarks>
        /// 	<para>
        /// For a POU, the texts of its embedded interface and implementation are collected.
        /// </para>
        /// </remarks>
        public IList<ILocalizableText> GetLocalizableTexts(IObject obj, LocalizationEventArgs args)
        {
            LList<ILocalizableText> list = new LList<ILocalizableText>();

            // Without a localization manager no texts are gathered, so the caller still gets the
            // empty list instead of null.
            if (APEnvironment.LocalizationManagerOrNull != null)
            {
                // Objects that are not POUs fall through and yield an empty list, matching
                // AcceptsObjectType.
                IPOUObject pou = obj as IPOUObject;
                if (pou != null)
                {
                    // Declaration and body are passed together so one helper call collects the
                    // texts of both embedded objects in this order.
                    list.AddRange(APEnvironment.LocalizationManagerOrNull.Helper.GetLocalizableTextsForEmbeddedObjects(args, new IEmbeddedObject[] { pou.Interface, pou.Implementation }));
                }
            }

            // The result is never null, even when the manager is missing or the object is not a
            // POU.
            return list;
        }

        /// <summary>
        /// Returns <see langword="true"/> if the <see cref="GetLocalizableTexts"/> function is able to handle objects
        /// of the given/derived type.
        /// </summary>
        /// <param name="objectType">An application object type.</param>
        /// <returns><see langword="true"/> if and only if the method <see cref="GetLocalizableTexts"/> is able to handle objects
        /// of this type</returns>
        public bool AcceptsObjectType(Type objectType)
        {
            // IsAssignableFrom also accepts types derived from IPOUObject, so subtypes are handled
            // by this same factory.
            return typeof(IPOUObject).IsAssignableFrom(objectType);
        }

        #endregion
    }
}
