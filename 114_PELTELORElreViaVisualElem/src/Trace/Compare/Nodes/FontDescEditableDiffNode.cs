/*
 * Represents the font setting of a trace axis in the comparison, holding an IFontDesc, an
 * IFontDescription or a named font description. The constructor picks one as the value and sets
 * the entry to Font or StyleFont. GetString turns that value into semicolon-separated text, and
 * EqualsFlat compares that text. AssignValue writes a value to the time axis or common Y axis of
 * the packet found by GetPacketToModify.
 */
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes
{
    #region Using Directives

    using System.Drawing;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription;
    using PELTELOR.ElreVia.VisualElem.Trace.Variable;

    #endregion

    internal sealed class FontDescEditableDiffNode : EditableDiffNode
    {
        private IFontDesc _fontDesc;
        private IFontDescription _fontDescription;
        private INamedFontDescription _namedFontDescription;

        internal FontDescEditableDiffNode(IDiffGenericContentProviderBase provider, IFontDesc fontDesc, IFontDescription fontDescription, INamedFontDescription namedFontDescription, IAssignmentDescription assignmentDescription)
            : base(provider, fontDesc, ConfigurationEntry.Undefined, assignmentDescription)
        {
            _fontDesc = fontDesc;
            _fontDescription = fontDescription;
            _namedFontDescription = namedFontDescription;
            // A named description wins. Otherwise fontDesc is used, with fontDescription only as a
            // fallback when fontDesc is null, so with all three null the value is null and
            // GetString returns an empty string.
            if (namedFontDescription == null)
            {
                _eConfigurationEntry = ConfigurationEntry.Font;
                if (fontDesc != null)
                    _value = fontDesc;
                else
                    _value = fontDescription;
            }
            else
            {
                _eConfigurationEntry = ConfigurationEntry.StyleFont;
                _value = namedFontDescription;
            }
        }

        /// <summary>
        /// The first matching interface decides the format, so an object implementing several of
        /// them is shown as an IFontDesc.
        /// </summary>
        public override string GetString()
        {
            if (_value is IFontDesc)
            {
                IFontDesc fontDesc = (IFontDesc)_value;
                IFontDesc2 fontDesc2 = fontDesc as IFontDesc2;
                if (fontDesc2 == null)
                {
                    // The (int) cast drops any fractional size, so sizes that differ only in the
                    // fraction display alike and, through EqualsFlat, compare equal.
                    return string.Format("{0};{1}", fontDesc.Name, (int)fontDesc.Size);
                }
                else
                {
                    if (fontDesc2.Flags == 0)
                    {
                        return string.Format("{0};{1}", fontDesc.Name, (int)fontDesc.Size);
                    }
                    else
                    {
                        // Non-zero flags are appended as FontStyleFlags text in a third part, so a
                        // font with flags never equals the same font without flags.
                        FontStyleFlags fontStyleFlags = (FontStyleFlags)fontDesc2.Flags;
                        return string.Format("{0};{1};{2}", fontDesc2.Name, (int)fontDesc2.Size, fontStyleFlags);
                    }
                }
            }
            else if (_value is IFontDescription)
            {
                IFontDescription fontDescription = (IFontDescription)_value;
                // A non-zero AdditionalFontStyle takes the place of Style in the third part; with
                // zero, the standard Style is shown.
                if (fontDescription is IAdditionalFontStyle)
                {
                    if (((IAdditionalFontStyle)fontDescription).AdditionalFontStyle != 0)
                    {
                        return string.Format("{0};{1};{2};{3}", fontDescription.Name, fontDescription.Size, ((IAdditionalFontStyle)fontDescription).AdditionalFontStyle, fontDescription.Color);
                    }
                }
                return string.Format("{0};{1};{2};{3}", fontDescription.Name, fontDescription.Size, fontDescription.Style, fontDescription.Color);
            }
            else if (_value is INamedFontDescription)
            {
                INamedFontDescription namedFontDescription = (INamedFontDescription)_value;
                // A named description is shown by its LocalizedName alone, so two named fonts
                // match whenever their localized names do.
                return namedFontDescription.LocalizedName;
            }
            return base.GetString();
        }

        #region IDiffGenericNode Member

        /// <summary>
        /// Two IFontDesc values, or two values without an IFontDesc, are compared by their text;
        /// an IFontDesc never equals a value of another kind.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            FontDescEditableDiffNode node = other as FontDescEditableDiffNode;

            if (node == null)
            {
                return false;
            }
            else
            {
                IFontDesc fontdesc = _value as IFontDesc;
                IFontDesc otherfont = node._value as IFontDesc;

                if (fontdesc == null && otherfont == null)
                {
                    return GetString().Equals(node.GetString());
                }
                else if (fontdesc != null && otherfont != null)
                {
                    return GetString().Equals(node.GetString());
                }
                else
                    return false;
            }
        }
        #endregion

        /// <summary>
        /// Writes only axis fonts. The plain and style entries share one branch, and the runtime
        /// type of value picks Font or StyleFont, so a value of another type writes nothing. Both
        /// the axis settings and IAxisSettings3 must be present.
        /// </summary>
        public override void AssignValue(IObject modifiableObject, object value)
        {
            ITraceMgrPacket packet = GetPacketToModify(modifiableObject);

            // set axis settings
            IAxisSettings axisSettings = null;
            IAxisSettings3 axisSettings3 = null;
            IAxisSettingsAssignmentDescription axisSettingsAssignment = _assignmentDescription as IAxisSettingsAssignmentDescription;
            if (axisSettingsAssignment != null
                && packet != null)
            {
                if (axisSettingsAssignment != null)
                {
                    // TimeAxis selects the time axis; otherwise the common Y axis is written.
                    if (axisSettingsAssignment.TimeAxis)
                        axisSettings = packet.Appearance.TimeAxis;
                    else
                        axisSettings = packet.Appearance.YAxisCommon;
                    axisSettings3 = axisSettings as IAxisSettings3;
                }
            }

            // modify axis settings
            if (axisSettings != null
                && axisSettings3 != null)
            {
                switch (_eConfigurationEntry)
                {
                    case ConfigurationEntry.Font:
                    case ConfigurationEntry.StyleFont:
                        if (value is IFontDesc)
                        {
                            axisSettings.Font = (IFontDesc)value;
                        }
                        else if (value is INamedFontDescription)
                        {
                            axisSettings3.StyleFont = (INamedFontDescription)value;
                        }
                        break;
                }
            }
        }
    }
}
