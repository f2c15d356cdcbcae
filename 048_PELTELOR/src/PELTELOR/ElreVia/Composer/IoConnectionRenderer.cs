/*
 * Renders I/O connections as text in the tree table. StringRenderer remembers the node that each
 * base call is about to draw, so ConvertToString, which receives only the value, can pass that
 * node on to ConvertToString2. IoConnectionRenderer uses the node to resolve direct connections
 * and takes its colouring from IoRenderer.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Application;

namespace PELTELOR.ElreVia.Composer
{
	internal abstract class StringRenderer : LabelTreeTableViewRenderer
	{
		TreeTableViewNode m_node;

		public StringRenderer() : base(false)
		{
			m_node = null;
		}

		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			// This must be set before the base call, because that call reaches ConvertToString,
			// which reads m_node.
			this.m_node = node;
			base.DrawCell(node, nColumnIndex, g);
		}

		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			this.m_node = node;
			return base.GetPreferredWidth(node, nColumnIndex, g);
		}

		public override string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
		{
			this.m_node = node;
			return base.GetStringRepresentation(node, nColumnIndex);
		}

		protected override string ConvertToString(object value)
		{
			return ConvertToString2(m_node, value);
		}

		protected abstract string ConvertToString2(TreeTableViewNode node, object value);
	}

	internal class IoConnectionRenderer : StringRenderer
	{
		public static IoConnectionRenderer Singleton = new IoConnectionRenderer();

		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			return IoRenderer.Singleton.GetForeColor(node, nColumnIndex);
		}

		protected override string ConvertToString2(TreeTableViewNode node, object value)
		{
			IIoConnection ioc = (IIoConnection)value;
			// A missing connection shows the not-set text, and a connection whose object can no
			// longer be resolved shows an empty cell instead of throwing.
			if (ioc == null)
				return Strings.SubEd_Io_NotSet;

			IoNode nd = (IoNode)node.View.GetModelNode(node);
			try {
				return DisplayConnection(nd, ioc);
			} catch (InvalidObjectGuidException) {
				return "";
			}
		}

		public static string DisplayConnection(IoNode nd, IIoConnection ioc)
		{
			// Direct connections are shown relative to the node's toplevel instances and
			// repository; every other kind formats itself.
			var iocD = ioc as IIoDirectConnection;
			if (iocD != null)
				return IOH.DisplayDirectIo(nd.GetToplevel(), nd.Repository, nd.GetModuleInstance(), iocD);

			return ioc.Display();
		}
	}
}
