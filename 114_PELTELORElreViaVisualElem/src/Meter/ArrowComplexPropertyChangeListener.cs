/*
 * Checks the meter's arrow start and end angles while one of them is being edited in the property
 * view. PropertyChanged acts only on the two angle paths. It passes the pending value to
 * CheckStartEndArrow, which pairs that value with the other angle's stored value read from the
 * element members. If the pair breaks the ordering rule or the 350 span rule, a warning is shown
 * and the ref value is replaced before the caller keeps it.
 */
namespace PELTELOR.ElreVia.VisualElem.Meter
{
    using System;

    using Core;
    using Core.Components;
    using PropertyView;

    /// <summary>
    /// Listener that is called as soon as Arrow properties change.
    /// </summary>
    [TypeGuid("{AD5258A9-0279-4c40-9740-9729B4D3588B}")]
    internal sealed class ArrowComplexPropertyChangeListener : IComplexPropertyChangeListener
    {
        /// <summary>
        /// Complete property paths of the two angles. They are matched against
        /// typeNode.CompletePath both here and in CheckStartEndArrow.
        /// </summary>
        private static readonly string PATH_ANGLE_START = "m_Arrow.iArrowStart";
        private static readonly string PATH_ANGLE_END = "m_Arrow.iArrowEnd";

        /// <summary>
        /// Used as a set: only the keys matter, and every value is null.
        /// </summary>
        private static readonly System.Collections.Hashtable ARROW_PATHS = new System.Collections.Hashtable();

        static ArrowComplexPropertyChangeListener()
        {
            ARROW_PATHS.Add(PATH_ANGLE_END, null);
            ARROW_PATHS.Add(PATH_ANGLE_START, null);
        }

        /// <see cref="VisualElem.Meter.ComplexPropertyChangeListener.PropertyChanged"/>
        public bool PropertyChanged(
            IVisualElemMemberProvider visualElemMemberProvider,
            Guid guidOwningObject,
            IPropertyViewNode propertyViewNode,
            ITypeNode typeNode,
            long lTypeNodeId,
            ITypeNodeTree typeNodeTree,
            ref object currentValue)
        {
            // The result is true for either angle path, even when CheckStartEndArrow leaves
            // currentValue unchanged. Any other path is ignored and gives false.
            bool retVal = false;

            string completePath = typeNode.CompletePath;
            if (ARROW_PATHS.ContainsKey(completePath))
            {
                this.CheckStartEndArrow(visualElemMemberProvider, typeNode, ref currentValue);
                retVal = true;
            }

            return retVal;
        }

        /// <see cref="VisualElem.Meter.ComplexPropertyChangeListener.Replace"/>
        public void Replace(
            int nPositionOffset,
            int nLength,
            string stReplacement,
            IVisualElemMemberProvider visualElemMemberProvider,
            Guid guidOwningObject,
            ITypeNode typeNode,
            long lTypeNodeId,
            ITypeNodeTree typeNodeTree)
        {
        }

        private object GetVisualElemMemberValue(IVisualElemMemberProvider visualElemMemberProvider, string stPath, ITypeNode typeNode, object currentValue)
        {
            object retVal = null;
            IVisualElemMember visualElemMember = visualElemMemberProvider.GetVisualElemMember(stPath, true, currentValue);

            if (visualElemMember != null)
            {
                // The member is written only when stPath is the path being edited and a value is
                // supplied. Every call in CheckStartEndArrow either reads the other angle or
                // passes null, so those calls only read.
                if (stPath.Equals(typeNode.CompletePath))
                {
                    if (currentValue != null)
                    {
                        visualElemMember.Value = currentValue;
                    }
                }

                retVal = visualElemMember.Value;
            }

            return retVal;
        }

        private int GetAngleStart(IVisualElemMemberProvider visualElemMemberProvider, ITypeNode typeNode, object currentValue)
        {
            int retVal = 0;
            object value = this.GetVisualElemMemberValue(visualElemMemberProvider, PATH_ANGLE_START, typeNode, currentValue);
            if (value != null)
            {
                // Stored angles may be Int16 or Int32. A missing member, or a value of any other
                // type, yields 0.
                if (value is Int16)
                {
                    retVal = (Int16)value;
                }

                if (value is Int32)
                {
                    retVal = (Int32)value;
                }
            }

            return retVal;
        }

        private int GetAngleEnd(IVisualElemMemberProvider visualElemMemberProvider, ITypeNode typeNode, object currentValue)
        {
            int retVal = 0;
            object value = this.GetVisualElemMemberValue(visualElemMemberProvider, PATH_ANGLE_END, typeNode, currentValue);
            if (value != null)
            {
                if (value is Int16)
                {
                    retVal = (Int16)value;
                }

                if (value is Int32)
                {
                    retVal = (Int32)value;
                }
            }

            return retVal;
        }

        private void CheckStartEndArrow(IVisualElemMemberProvider visualElemMemberProvider, ITypeNode typeNode, ref object currentValue)
        {
            int start = 0;
            int end = 0;

            // Replacement applied when start falls below end. It moves the edited angle 10 past
            // the other angle.
            int correction = 0;

            bool checkEndForCorrectionValue = false;
            bool checkStartForCorrectionValue = false;
            // Only an Int16 pending value is examined. For any other type start and end stay 0, so
            // neither rule below fires.
            if (PATH_ANGLE_START.Equals(typeNode.CompletePath))
            {
                checkEndForCorrectionValue = true;
                if (currentValue is Int16)
                {
                    start = (Int16)currentValue;
                    end = this.GetAngleEnd(visualElemMemberProvider, typeNode, currentValue);

                    // set value for end arrow because start arrow is currently beeing changed
                    correction = end + 10;
                }
            }
            else if (PATH_ANGLE_END.Equals(typeNode.CompletePath))
            {
                checkStartForCorrectionValue = true;
                if (currentValue is Int16)
                {
                    end = (Int16)currentValue;
                    start = this.GetAngleStart(visualElemMemberProvider, typeNode, currentValue);

                    // set value for start arrow because end arrow is currently beeing changed
                    correction = start - 10;
                }
            }

            // Start must not be below end. Example: setting start to 30 while end is 90 gives 30 <
            // 90, so currentValue becomes 90 + 10 = 100.
            if (start < end)
            {
                APEnvironment.MessageService.Warning(Strings.StartAngleLessEndAngle_Message, string.Empty, null);
                currentValue = correction;
            }

            // The span start - end may be at most 350. This test uses the uncorrected start and
            // end. Example: setting end to 20 while start is 400 gives 380, so currentValue
            // reverts to the stored end, read with a null value so nothing is written.
            if ((start - end) > 350)
            {
                APEnvironment.MessageService.Warning(Strings.AngleRangeGreater350_Message, string.Empty, null);
                if (checkEndForCorrectionValue)
                {
                    currentValue = this.GetAngleStart(visualElemMemberProvider, typeNode, null);
                }

                if (checkStartForCorrectionValue)
                {
                    currentValue = this.GetAngleEnd(visualElemMemberProvider, typeNode, null);
                }
            }
        }
    }
}
