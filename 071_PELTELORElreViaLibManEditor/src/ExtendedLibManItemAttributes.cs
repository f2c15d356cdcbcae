/*
 * Copies six boolean flags between a library manager item and a standalone snapshot object. Each
 * flag is declared on one of five optional item interfaces, so reading and writing both probe the
 * item with `as` and touch only the interfaces it implements. Equals and GetHashCode compare
 * snapshots by the six flag values alone.
 */
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class ExtendedLibManItemAttributes
    {
        public bool Optional { get; set; }
        public bool QualifiedOnly { get; set; }
        public bool LinkAllContent { get; set; }
        public bool SystemLibrary { get; set; }
        public bool HideWhenReferencedAsDependency { get; set; }
        public bool PublishSymbolsInContainer { get; set; }

        /// <summary>
        /// The first interface supplies two flags, HideWhenReferencedAsDependency and
        /// PublishSymbolsInContainer. Each of the other four supplies one flag. Any flag whose
        /// interface the item lacks reads as false. A null item makes every cast null, so it yields
        /// an all-false snapshot rather than throwing.
        /// </summary>
        public static ExtendedLibManItemAttributes CreateFromItem(ILibManItem lmi)
        {
            IExtendedLibManItemAttributes lmiO = lmi as IExtendedLibManItemAttributes;
            IExtendedLibManItemAttributes2 lmiO2 = lmi as IExtendedLibManItemAttributes2;
            IExtendedLibManItemAttributes3 lmiO3 = lmi as IExtendedLibManItemAttributes3;
            IExtendedLibManItemAttributes4 lmiO4 = lmi as IExtendedLibManItemAttributes4;
            IExtendedLibManItemAttributes5 lmiO5 = lmi as IExtendedLibManItemAttributes5;
            var item = new ExtendedLibManItemAttributes
            {
                Optional = (lmiO5 != null ? lmiO5.Optional : false),
                QualifiedOnly = (lmiO4 != null ? lmiO4.QualifiedOnly : false),
                LinkAllContent = (lmiO3 != null ? lmiO3.LinkAllContent : false),
                SystemLibrary = (lmiO2 != null ? lmiO2.SystemLibrary : false),
                HideWhenReferencedAsDependency = (lmiO != null ? lmiO.HideWhenReferencedAsDependency : false),
                PublishSymbolsInContainer = (lmiO != null ? lmiO.PublishSymbolsInContainer : false)
            };
            return item;
        }

        /// <summary>
        /// Flags are written only through interfaces the item implements; the others are skipped
        /// without error. As a result, a value set here can be lost on an item that lacks its
        /// interface. A null item leaves every cast null, so nothing is written.
        /// </summary>
        public void WriteToItem(ILibManItem lmi)
        {
            IExtendedLibManItemAttributes lmiO = lmi as IExtendedLibManItemAttributes;
            IExtendedLibManItemAttributes2 lmiO2 = lmi as IExtendedLibManItemAttributes2;
            IExtendedLibManItemAttributes3 lmiO3 = lmi as IExtendedLibManItemAttributes3;
            IExtendedLibManItemAttributes4 lmiO4 = lmi as IExtendedLibManItemAttributes4;
            IExtendedLibManItemAttributes5 lmiO5 = lmi as IExtendedLibManItemAttributes5;
            if (lmiO != null)
            {
                lmiO.HideWhenReferencedAsDependency = HideWhenReferencedAsDependency;
                lmiO.PublishSymbolsInContainer = PublishSymbolsInContainer;
            }
            if (lmiO2 != null)
                lmiO2.SystemLibrary = SystemLibrary;
            if (lmiO3 != null)
                lmiO3.LinkAllContent = LinkAllContent;
            if (lmiO4 != null)
                lmiO4.QualifiedOnly = QualifiedOnly;
            if (lmiO5 != null)
                lmiO5.Optional = Optional;
        }

        /// <summary>
        /// Returns false for null or for an object that is not an ExtendedLibManItemAttributes;
        /// otherwise all six flags must match.
        /// </summary>
        public override bool Equals(object obj)
        {
            ExtendedLibManItemAttributes o = obj as ExtendedLibManItemAttributes;
            return o != null &&
            o.HideWhenReferencedAsDependency == this.HideWhenReferencedAsDependency &&
            o.LinkAllContent == this.LinkAllContent &&
            o.Optional == this.Optional &&
            o.PublishSymbolsInContainer == this.PublishSymbolsInContainer &&
            o.QualifiedOnly == this.QualifiedOnly &&
            o.SystemLibrary == this.SystemLibrary;
        }

        /// <summary>
        /// Starts from the runtime type's hash and XORs one fixed constant for each flag that is
        /// true, so equal flag sets hash alike. With only Optional set, the result is the type hash
        /// ^ -1412376807.
        /// </summary>
        public override int GetHashCode()
        {
            var res = this.GetType().GetHashCode();
            if (HideWhenReferencedAsDependency)
                res ^= 1204813993;
            if (LinkAllContent)
                res ^= -1881721371;
            if (Optional)
                res ^= -1412376807;
            if (PublishSymbolsInContainer)
                res ^= -818850166;
            if (QualifiedOnly)
                res ^= 552618075;
            if (SystemLibrary)
                res ^= 1515808630;
            return res;
        }
    }
}
