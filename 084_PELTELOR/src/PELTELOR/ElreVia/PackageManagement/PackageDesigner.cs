using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Delegate for handling the file open and file save event.
	/// </summary>	
	/// <param name="sender">Object - Invoker of the event</param>
	/// <param name="e">FileEventArgs - event argument containing the file path</param>
	public delegate void FileOperationEventHandler(object sender, FileEventArgs e);

	/// <summary>
	/// View of the Package Designer Control.
	/// <seealso cref="FileOperationEventHandler"/>
	/// </summary>
	internal interface IPackageDesignerView : IView
	{
		/// <summary>
		/// Invoked when the package shall be checked
		/// </summary>
		event EventHandler CheckPackage;

		/// <summary>
		/// Invoked when the package shall be saved
		/// </summary>
		event FileOperationEventHandler SavePackage;

		/// <summary>
		/// Invoked when a new package shall be created
		/// </summary>
		event EventHandler NewPackage;

		/// <summary>
		/// Invoked when the element factories shall be created
		/// </summary>
		event EventHandler CreateFactories;

		/// <summary>
		/// Invoked when a node shall be deleted
		/// </summary>
		event EventHandler DeleteNode;

		/// <summary>
		/// Invoked when the context menu shall be displayed
		/// </summary>
		event EventHandler DisplayContextMenu;

		/// <summary>
		/// Invoked when a package shall be opened
		/// </summary>
		event FileOperationEventHandler OpenPackage;
		#region Tree view and installation

		/// <summary>
		/// Event gets fired when copying a Element occurs (TreeView)
		/// </summary>
		event EventHandler TreeViewNodeCopy;

		/// <summary>
		/// Event gets fired when pasting a Element occurs (TreeView)
		/// </summary>
		event EventHandler TreeViewNodePaste;

		/// <summary>
		/// Event gets fired when cutting a Element occurs (TreeView)
		/// </summary>
		event EventHandler TreeViewNodeCut;

		/// <summary>
		/// Event gets fired when deleting a Element occurs (TreeView)
		/// </summary>
		event EventHandler TreeViewNodeDelete;


		/// <summary>
		/// Raised when the user asks to install the package; the presenter handles it, and the view
		/// only forwards the request.
		/// </summary>
		event EventHandler InstallPackage;

		/// <summary>
		/// Raised when the user asks to uninstall the package; whether the button is clickable is
		/// governed by UninstallButtonEnabled, not by this event.
		/// </summary>
		event EventHandler UninstallPackage;

		/// <summary>
		/// Carries a FileEventArgs so the handler receives the target path of the archive, unlike
		/// the install and uninstall events, which pass plain EventArgs.
		/// </summary>
		event FileOperationEventHandler ArchiveToPackage;
		#endregion

		/// <summary>
		/// Event gets fired when the user wishes to save the complete package unzipped
		/// </summary>
		event FileOperationEventHandler SavePackageUnzipped;

		/// <summary>
		/// List of element factories of a package
		/// </summary>
		/// <value>
		/// The encapsulated List&lt;IElementFactory&gt; instance on the view side
		/// </value>
		List<IElementFactory> Factories { get; set; }

		/// <summary>
		/// Property for retrieving the selected node
		/// </summary>
		TreeNode TreeViewSelectedNode { get; }

		/// <summary>
		/// Tree view of the package elements
		/// </summary>
		TreeView Tree { get; }

		/// <summary>
		/// Property grid of the selected element
		/// </summary>
		PropertyGrid PropertyGrid { get; }

		/// <summary>
		/// Table control of the strings
		/// </summary>
		TableControl StringTableControl { get; set; }

		/// <summary>
		/// Table control of the files
		/// </summary>
		TableControl FileTableControl { get; set; }

		#region Gets, Sets
		/// <summary>
		/// Stub for the View regarding the enabling and disabling of the install button of the treeview
		/// </summary>
		bool InstallButtonEnabled { get; set; }
		/// <summary>
		/// Stub for the View regarding the enabling and disabling of the Uninstall butoon of the treeview
		/// </summary>
		bool UninstallButtonEnabled { get; set; }
		#endregion

		/// <summary>
		/// Shows the Messages in the console
		/// </summary>
		/// <param name="stText">Text of the messgae</param>
		/// <param name="stCaption">Caption of the Message (Error, warning...)</param>
		/// <param name="choice">Possible Choices of for the Message</param>
		/// <param name="defaultResult">Default Choice for the Message</param>
		/// <param name="stMessageKey">Message key</param>
		/// <see cref="PromptChoice"/>
		/// <returns>User's selection represented as a PromptResult object</returns>
		PromptResult ShowMessage(string stText, string stCaption, PromptChoice choice, PromptResult defaultResult, string stMessageKey);
		/// <summary>
		/// Prints the messages to the output windoe
		/// </summary>
		/// <param name="stMessage">Message text</param>
		/// <param name="stMessageKey">Message key</param>
		void ShowInformation(string stMessage, string stMessageKey);
		/// <summary>
		/// Prompts the user to choose whether the changes should be stored before continuing.
		/// </summary>
		/// <param name="stMessage">A custom message that prompts the user to store the changes</param>
		/// <param name="choice">Determines the provided choices.</param>
		/// <param name="defaultResult">Contains the default result when the user is disabled to see this message.</param>
		/// <param name="stStoreResultText">Contains the text that will be displayed to ask the user to enable/disable this message.</param>
		/// <param name="stStoredResultKey">Key that will be used to store the answer. This key has to be globally created by the plugin that invokes this method.</param>
		/// <param name="stMessageKey">The key that identifies the message.</param>
		/// <param name="messageArguments">Arguments that will replace the '{0}', '{1}', ... in the message.</param>
		/// <returns>Returns the action that shall be taken.</returns>
		PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments);
	}
}
