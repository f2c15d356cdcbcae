/*
 * Lays out a printable summary of one module instance's visu settings and prints it through the
 * page-based print interface. The constructor builds the whole layout once: a bold visu header
 * with the module's visu id, a top-level marker when set, the page visu if any, and each embedded
 * visu with its target, appending chunks to a list while nLine counts lines. PrintPage then passes
 * each page rectangle to the stored SynPrint.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
	public class HMIPrinter : IPrintPainterEx
	{
		private IModuleInstanceObject m_mio;
		private SynPrint m_synPrint = null;

		public HMIPrinter(IModuleInstanceObject mio)
		{
			m_mio = mio;
			ArrayList chunk = new ArrayList();
			int nLine = 0;
			
			ModuleVisuDecl mvd = GenH.VisuDecl(m_mio.MetaData);
			IVisuInstanceData vid = GenH.GetVisuData(m_mio);

			SynPrintH.AddToChunk(chunk, Strings.Print_VISU, null, SynPrintH.BOLD, nLine);
			SynPrintH.AddToChunk(chunk, mvd.Id, " ", SynPrintH.REGULAR, nLine);
			// Each line break advances nLine, which both tags later chunks and gives SynPrint its
			// final line count.
			SynPrintH.AddLineBreakToChunk(chunk, ref nLine);

			// The top-level flag is read from the instance data; where it is unset there, the module
			// declaration decides.
			if (vid.ToplevelTab ?? mvd.ToplevelTab)
			{
				SynPrintH.AddToChunk(chunk, Strings.Print_Visu_Top, "\t", SynPrintH.REGULAR, nLine);
				SynPrintH.AddLineBreakToChunk(chunk, ref nLine);
			}

			string stPageVisu = GenH.GetPageVisu(m_mio);
			// An empty page visu name means none is assigned, so that section is left out.
			if (stPageVisu != "")
			{
				SynPrintH.AddToChunk(chunk, Strings.Print_Visu_Page+":", "\t", SynPrintH.REGULAR, nLine);
				SynPrintH.AddLineBreakToChunk(chunk, ref nLine);
				SynPrintH.AddToChunk(chunk, " "+GenH.GetPageVisu(m_mio), "\t", SynPrintH.ITALIC, nLine);
				SynPrintH.AddLineBreakToChunk(chunk, ref nLine);
			}

			ICollection<IEmbeddedVisuInfo> evis= GenH.GetEmbeddedVisus(m_mio);
			if (evis.Count > 0)
			{
				SynPrintH.AddToChunk(chunk, Strings.Print_Visu_Emb+":", "\t", SynPrintH.REGULAR, nLine);
				SynPrintH.AddLineBreakToChunk(chunk, ref nLine);
				AddEmbeddedVisus(evis, chunk, ref nLine);
			}

			// The untyped chunk list is copied into a typed array for SynPrint.
			SynPrintChunk[] parChunks= new SynPrintChunk[chunk.Count];
			chunk.CopyTo(parChunks);
			m_synPrint = new SynPrint(parChunks, SynPrintH.SnyPrintProperties(),
				0, nLine);
		}

		public void AddEmbeddedVisus(IEnumerable<IEmbeddedVisuInfo> Embs,
			ArrayList chunk, ref int iLine)
		{
			foreach (IEmbeddedVisuInfo evi in Embs)
			{
				SynPrintH.AddToChunk(chunk, " "+evi.VisuName, "\t", SynPrintH.ITALIC, iLine);
				// An empty target prints the next-ancestor text, matching the tree table display.
				if (evi.Target == "")
					SynPrintH.AddToChunk(chunk, Strings.SubEd_Visu_NextAnc, "-->", SynPrintH.ITALIC, iLine);
				else
					SynPrintH.AddToChunk(chunk, evi.Target, "-->", SynPrintH.ITALIC, iLine);
				SynPrintH.AddLineBreakToChunk(chunk, ref iLine);
			}
		}


		public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
		{
			// Without a layout, reports no further page and a consumed height of -1.
			if (m_synPrint != null)
				return m_synPrint.PrintPage(ctx.Graphics, ctx.ThisPageRect, out nConsumedHeight);
			else
			{
				nConsumedHeight = -1;
				return false;
			}
		}
	}
}
