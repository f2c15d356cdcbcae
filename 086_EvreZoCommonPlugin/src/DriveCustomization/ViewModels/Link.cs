/*
 * Diagram link view model between two DiagramItemBaseProxy endpoints, carrying a Guid, MacroId,
 * Name and LinkType; only Name raises a property-changed notification when set.
 */
using System;

using Telerik.Windows.Controls.Diagrams.Extensions.ViewModels;

namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels {
	public class Link : LinkViewModelBase<DiagramItemBaseProxy> {

		private string name;

		public Guid Guid { get; set; }
		public int MacroId { get; set; }
		public string Name {
			get => name;
			set {
				name = value;
				OnPropertyChanged("Name");
			}
		}
		public LinkType Type { get; set; }

		public Link() {
		}
		/// <summary>
		/// Hands both endpoints to the base view model.
		/// </summary>
		public Link(DiagramItemBaseProxy source, DiagramItemBaseProxy target) : base(source, target) {
		}
	}
}
