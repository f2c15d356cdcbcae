using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.CSourceCodeObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.POUObject
{
	#region IPOUWizardPage
	/// <summary>
	/// Represents a page within the POU wizard.
	/// </summary>
	internal interface IPOUWizardPage
	{
		/// <summary>
		/// Gets the control displayed on the page.
		/// </summary>
		/// <value>A reference to a <see cref="Control"/> object.</value>
		Control Control { get; }

		/// <summary>
		/// Gets the control in which the user enters the object name
		/// </summary>
		/// <value>A reference to a <see cref="Control"/> object.</value>
		/// <remarks>
		/// <para>
		/// This control must implement the <see cref="IObjectNameControl"/> interface.
		/// </para>
		/// </remarks>
		Control ObjectNameControl { get; }

		/// <summary>
		/// Gets the selected object factory.
		/// </summary>
		/// <value>Any <see cref="IImplementationObjectFactory"/> implementation.</value>
		IImplementationObjectFactory ImplementationObjectFactory { get; }

		/// <summary>
		/// Gets the selected object factory.
		/// </summary>
		/// <value>Any <see cref="IImplementationObjectFactory"/> implementation.</value>
		IImplementationObjectFactory MethodImplementationObjectFactory { get; }

		/// <summary>
		/// Gets the interface text as entered by the user.
		/// </summary>
		/// <value>A <see cref="string"/>.</value>
		string InterfaceText { get; }

		/// <summary>
		/// Sets the language of the object to be created.
		/// </summary>
		/// <param name="p">The language name.</param>
		void SelectLanguage(string p);

		/// <summary>
		/// Fills the interface text.
		/// </summary>
		/// <param name="stItf">The interface text.</param>
		/// <remarks>
		/// This method is called only once before the wizard starts.
		/// </remarks>
		void FillFromInterfaceText(string stItf);

		/// <summary>
		/// Gets or sets whether the safe POU option is checked
		/// </summary>
		/// <value>A <see cref="bool"/> value.</value>
		bool SafePOU { get; set; }

		/// <summary>
		/// Gets the level (System, SystemKernel, Licensed, Customer...) of the POU.
		/// </summary>
		/// <value>A value of <see cref="POULevel"/>.</value>
		POULevel Level { get; }
	}
	#endregion IPOUWizardPage

	#region IPOUWizardPage2
	/// <summary>
	/// Represents a property object wizard page that offers a second language selection combo box.
	/// </summary>
	internal interface IPOUWizardPage2 : IPOUWizardPage
	{
		/// <summary>
		/// Sets the language for methods of the property.
		/// </summary>
		/// <param name="p">The language name.</param>
		void SelectMethodLanguage(string p);	
	}
	#endregion IPOUWizardPage2

	/// <summary>
	/// Represents the possible types of POU objects.
	/// </summary>
	[TypeGuid("{B77463E8-A299-4dcd-9660-8850043AA05A}")]
	public enum ObjectType 
	{ 
		/// <summary>
		/// Represents a program.
		/// </summary>
		Program, 
		/// <summary>
		/// Represents a function block.
		/// </summary>
		FunctionBlock, 
		/// <summary>
		/// Represents a function.
		/// </summary>
		Function
	}
}
