/*
 * Reacts to a change of the time resolution property by rescaling every stored time in the
 * m_paTimes array. When the new resolution is microseconds, each value is multiplied by 1000.
 * Otherwise each value is divided by 1000. Array slots are looked up by formatted member path
 * until a lookup returns null.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Time
{
	[TypeGuid("{F5216668-7FA1-4559-AA44-8E449E2CAD3B}")]
	internal sealed class ResolutionPropertyChangeListener : IComplexPropertyChangeListener
	{
		public bool PropertyChanged(IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject,
			IPropertyViewNode propertyViewNode, ITypeNode typeNode, long lTypeNodeId, ITypeNodeTree typeNodeTree,
			ref object currentValue)
		{
			// The default is false, so a null or non-Int32 new value counts as "not microseconds"
			// and the values are divided.
			bool bResolutionIsMicroseconds = false;
			if(currentValue != null && currentValue is Int32)
			{
				bResolutionIsMicroseconds = ((int)TimeBase.TIMEBASE_1_US == (Int32)currentValue);
			}
			int i = 0;
			IVisualElemMember visualElemMember = null;
			string stMultiplicationBase = "m_Times.m_Times.m_paTimes.[{0}].m_liTime";
			// This is a do-while, so index 0 is always queried, even when the array is empty. The
			// loop ends at the first index whose member lookup returns null, so a gap in the
			// indices stops the rescale there.
			do
			{
				visualElemMember = visualElemMemberProvider.GetVisualElemMember(string.Format(stMultiplicationBase, i), false, null);
				if(visualElemMember != null)
				{
					// Only members holding a boxed Int64 are rescaled. Members of other types are
					// left untouched, but the loop still moves on to the next index.
					if(visualElemMember.Value != null && visualElemMember.Value is Int64)
					{
						long lValue = (long)visualElemMember.Value;
						if(bResolutionIsMicroseconds)
						{
							lValue *= TimeConstants.MICROSECONDS_PER_MILLISECOND;
						}
						else
						{
							// Integer division truncates, so 1500 µs becomes 1 ms and the 500 µs
							// are lost.
							lValue /= TimeConstants.MICROSECONDS_PER_MILLISECOND;
						}
						visualElemMember.Value = lValue;
					}
				}
				++i;
			} while(visualElemMember != null);
			return false;
		}

		public void Replace(int nPositionOffset, int nLength, string stReplacement,
			IVisualElemMemberProvider visualElemMemberProvider, Guid guidOwningObject, ITypeNode typeNode,
			long lTypeNodeId, ITypeNodeTree typeNodeTree)
		{
			
		}
	}
}
