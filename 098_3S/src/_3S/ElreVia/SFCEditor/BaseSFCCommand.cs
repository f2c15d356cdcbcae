using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SFCEditor
{
	/// <summary>
	/// Base of the commands of the SFC editor: they stand in the SFC category and are enabled while
	/// an SFC editor has the focus.
	/// </summary>
	public abstract class BaseSFCCommand
	{
		public Guid Category
		{
			get { return TypeGuidAttribute.FromType(typeof(SFCCommandCategory)).Guid; }
		}

		public abstract string Name { get; }

		public string ToolTipText
		{
			get { return Name; }
		}

		public virtual Icon SmallIcon
		{
			get { return null; }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public virtual bool Enabled
		{
			get { return Common.FocusedSFCEditor != null; }
		}

		public virtual bool IsVisible(bool bContextMenu)
		{
			return true;
		}

		/// <summary>The commands take no arguments.</summary>
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}
	}
}
