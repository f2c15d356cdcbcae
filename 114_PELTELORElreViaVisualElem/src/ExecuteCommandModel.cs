namespace PELTELOR.ElreVia.VisualElem
{
	using System;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core.Objects;

	internal class ExecuteCommandModel : AbstractTreeTableModel
	{
		#region Members

		/// <summary>
		/// Nesting depth of BeginUpdate calls; change events are raised only at zero.
		/// </summary>
		private int _nUpdateCount = 0;
		private bool _bReadOnly = false;

		#endregion

		/// <summary>
		/// Ein Model für den Command-Knoten.
		/// </summary>
		public ExecuteCommandModel()
		{
			// Columns
			UnderlyingModel.AddColumn(Strings.CommandColumn_Title,
				System.Windows.Forms.HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				true);
			UnderlyingModel.AddColumn(Strings.FirstParam_Title,
				System.Windows.Forms.HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				true);
			UnderlyingModel.AddColumn(Strings.SecondParam_Title,
				System.Windows.Forms.HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				true);
		}

		public bool ReadOnly
		{
			get { return _bReadOnly; }
			set { _bReadOnly = value; }
		}
		/// <summary>
		/// Benachrichtigt ueber Aenderung.
		/// </summary>
		/// <param name="e">Argumente.</param>
		public void RaiseValueChanged(TreeTableModelEventArgs e)
		{
			OnCommandValueChanged(e);
		}

		/// <summary>
		/// Markiert das Model, um das Auffangen von Change-Events zu verhindern.
		/// </summary>
		public void BeginUpdate() { ++_nUpdateCount; }

		/// <summary>
		/// Hebt die Markierung zum Verhindern von Change-Events auf.
		/// </summary>
		public void EndUpdate() { _nUpdateCount = Math.Max(0, _nUpdateCount - 1); }

		/// <summary>
		/// Fuegt ein Kommando zum Model hinzu.
		/// </summary>
		/// <param name="index">Index in dem Model an dem der Knoten eingefuegt werden soll.</param>
		/// <param name="stCommand">Kommando.</param>
		/// <param name="stParam1">Erster Parameter.</param>
		/// <param name="stParam2">Zweiter Parameter.</param>
		/// <returns>Den erzeugten Knoten.</returns>
		public ExecuteCommandNode Insert(int index, string stCommand, string stParam1, string stParam2)
		{
			ExecuteCommandNode newNode = new ExecuteCommandNode(this, stCommand, stParam1, stParam2);
			UnderlyingModel.InsertRootNode(index, newNode);
			return newNode;
		}

		/// <summary>
		/// Entfernt einen Knoten.
		/// </summary>
		/// <param name="nIndex">Index des Knoten, welcher geloescht werden
		///   soll.</param>
		public void Remove(int nIndex)
		{
			UnderlyingModel.RemoveRootNode(nIndex);
		}

		/// <summary>
		/// Entfernt einen Knoten.
		/// </summary>
		/// <param name="node">Knoten, welcher geloescht werden soll.</param>
		public void Remove(ExecuteCommandNode node)
		{
			UnderlyingModel.RemoveRootNode(node);
		}


		public string Save()
		{
			return string.Empty;
		}

		/// <summary>
		/// Laedt die Eintraege aus der Kommandoliste.
		/// </summary>
		/// <param name="eco">Die Liste der Kommandos.</param>
		public void Load(ExecuteCommandList eco)
		{
			// BeginUpdate sits inside the try, and EndUpdate runs in finally, so a failing insert
			// cannot leave events suppressed.
			try
			{
				BeginUpdate();

				// A null list leaves the current rows as they are instead of clearing them.
				if (eco != null)
				{
					while (Sentinel.ChildCount > 0) Remove(0);

					for (int i = 0; i < eco.Count; i++)
					{
						ExecuteCommandItem ec = eco[i];

						// Appending at the current child count keeps the rows in the same order as
						// the list.
						Insert(Sentinel.ChildCount, ec.Command, ec.Parameter1, ec.Parameter2);
					}
				}//if (eco != null)
			}
			finally
			{
				EndUpdate();
			}

		}


		/// <summary>
		/// Feuert einen CommandValueChanged Event.
		/// </summary>
		/// <remarks>
		/// Im Nicht-Update Modus wird der Event direkt gefeuert.
		/// </remarks>
		protected void OnCommandValueChanged(EventArgs e)
		{
			// Events raised during an update are dropped, not queued, and nothing fires when
			// EndUpdate brings the count back to zero.
			if (_nUpdateCount == 0)
			{
				// Event feuern
				if (CommandValueChanged != null) CommandValueChanged(this, e);
			}
		}

		#region Events
		public event EventHandler CommandValueChanged;
		#endregion

	}
}
