using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
	/// <summary>
	/// Extension script object for PELTELOR.ElreVia.ProjectExplorer.IUnversionedProject.
	/// </summary>
	[ReleasedInterface]
	public interface IUnversionedProject : IProvidesIsVersioned
	{
		/// <summary>
		/// Imports the project from a uri into an empty .project.
		/// <see cref="IVersionedProject.disconnect"/> will remove it from
		/// the repository.
		/// </summary>
		/// <param name="url">The uri.</param>
		/// <param name="message">The message to use for the import.</param>
		void import(String url, String message);
		
		/// <summary>
		/// Imports the project from a uri into an empty .project.
		/// <see cref="IVersionedProject.disconnect"/> will remove it from
		/// the repository.
		/// </summary>
		/// <param name="url">The uri.</param>
		/// <param name="message">The message to use for the import.</param>
		void import(Uri url, String message);
	}
	
	/// <summary>
	/// Interface with explicit <see cref="IUnversionedProject.import"/> methods, since
	/// import is reserved for Python.
	/// </summary>
	[ReleasedInterface]
	public interface IUnversionedProject2 : IUnversionedProject
	{
		/// <summary>
		/// Imports the project from a uri into an empty .project.
		/// <see cref="IVersionedProject.disconnect"/> will remove it from
		/// the repository.
		/// </summary>
		/// <param name="url">The uri.</param>
		/// <param name="message">The message to use for the import.</param>
		void import_project(String url, String message);
		
		/// <summary>
		/// Imports the project from a uri into an empty .project.
		/// <see cref="IVersionedProject.disconnect"/> will remove it from
		/// the repository.
		/// </summary>
		/// <param name="url">The uri.</param>
		/// <param name="message">The message to use for the import.</param>
		void import_project(Uri url, String message);
	}
}
