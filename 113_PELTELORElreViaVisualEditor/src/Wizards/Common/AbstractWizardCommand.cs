namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.VisualElem.ElementCreation;
	using PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs;
	
	
	
	/// <summary>
	/// Provides a base class for commands that create visual elements within a visual editor. 
	/// </summary>
	/// <remarks>Inherited classes may call one of the CreateXYZVisualElement methods
	/// in order to create the visual element.
	/// </remarks>
	public abstract class AbstractWizardCommand {
		/// <summary>
		/// Component GUIDs used to look up the factories through the component manager; they must
		/// match the registered components.
		/// </summary>
		private static readonly Guid GUID_VISUAL_ELEM_CREATOR_FACTORY = new Guid("{C089B9CC-F170-4570-8EC0-F6ACF1116D4C}");
		private static readonly Guid GUID_COMPLEX_INPUTS_FACTORY = new Guid("{A5EABA99-3712-4780-9C10-937FC16A5BDF}");
		private static readonly Guid GUID_INPUT_ACTION_CREATOR_FACTORY = new Guid("{410DFA50-F29E-4947-B9B8-362591EB4100}");
		
		/// <summary>
		/// Each factory is created lazily on first use and then reused for the lifetime of this
		/// command instance.
		/// </summary>
		private IVisualElemCreatorFactory _visualElemCreatorFactory;
		private IComplexInputCreatorFactory _complexInputsFactory;
		private IInputActionCreatorFactory _inputActionCreatorFactory;
		
		/// <summary>
		/// Gets or sets the visual element creator factory instance to instantiate
		/// visual elements by their type name.
		/// </summary>
		/// <value>The visual element creator factory instance to instantiate
		/// visual elements by their type name.</value>
		protected IVisualElemCreatorFactory VisualElemCreatorFactory {
			get {
				// The factory is created once on first access and cached, so every later call gets
				// the same factory instance.
				if(null == this._visualElemCreatorFactory) {
					this._visualElemCreatorFactory = (IVisualElemCreatorFactory)
													 (ComponentManager.Singleton.CreateInstance(GUID_VISUAL_ELEM_CREATOR_FACTORY));
				}
				return this._visualElemCreatorFactory;
			}
		}
		
		private IComplexInputCreatorFactory ComplexInputCreatorFactory {
			get {
				if(null == this._complexInputsFactory) {
					this._complexInputsFactory = (IComplexInputCreatorFactory)
												  (ComponentManager.Singleton.CreateInstance(GUID_COMPLEX_INPUTS_FACTORY));
				}
				return this._complexInputsFactory;
			}
		}
		
		private IInputActionCreatorFactory InputActionCreatorFactory {
			get {
				if(null == this._inputActionCreatorFactory) {
					this._inputActionCreatorFactory = (IInputActionCreatorFactory)
													   (ComponentManager.Singleton.CreateInstance(GUID_INPUT_ACTION_CREATOR_FACTORY));
				}
				return this._inputActionCreatorFactory;
			}
		}

		#region ICommand Members
		
		/// <summary>
		/// Returns the command invocation string array.
		/// </summary>
		/// <returns>The command invocation string array.</returns>
		/// <remarks>As the execution of a wizard cannot be triggered from the command line
		/// an empty string array is returned.</remarks>
		public string[] CreateBatchArguments() {
			return new string[0];
		}
		
		/// <summary>
		/// Gets a value indicating whether the command is enabled.
		/// </summary>
		/// <value>
		/// 	<see langword="true"/> always as they generally don't require a context.
		/// </value>
		public bool Enabled {
			get {
				return true;
			}
		}
		
		/// <summary>
		/// Called when the command has been added to the user interface.
		/// </summary>
		public void AddedToUI() {
			// do nothing
		}
		
		/// <summary>
		/// Called when the command has been removed from the user interface.
		/// </summary>
		public void RemovedFromUI() {
			// do nothing
		}
		
		/// <summary>
		/// Gets the category ID of the command.
		/// </summary>
		/// <value>The category ID of the command.</value>
		public Guid Category {
			get {
				return VisualEditorCommandCategory.Guid;
			}
		}
		#endregion

		/// <summary>
		/// Creates an instance of visual element of a given type and initializes it with the
		/// given values. 
		/// </summary>
		/// <param name="stElementTypeName">The IEC type name of the visual element to create.</param>
		/// <param name="stElementText">The text to be shown on the visual element.</param>
		/// <param name="stVariableToToggle">The variable to toggle by the visual element.</param>
		/// <param name="sPosX">The visual element's x coordinate.</param>
		/// <param name="sPosY">The visual element's y coordinate.</param>
		/// <param name="editor">The visual editor wihin which the visual element
		/// should be created. Cannot be <see langword="null"/>.</param>
		/// <returns>This method returns a short value which is initialized with the given
		/// x coordinate of the visual element + its width + some space to create a second
		/// visual element with second method call.</returns>
		/// <exception cref="ArgumentException">Exception thrown if the given IEC type name
		/// does not exist within the COMPONENT category.</exception>
		protected short CreateBoolTogglingVisualElement(
			string stElementTypeName, string stElementText, string stVariableToToggle, short sPosX, short sPosY, VisualEditor editor)
		{
			// An empty or null variable creates no element and returns sPosX unchanged, so the
			// caller's next element takes this slot.
			if(!string.IsNullOrEmpty(stVariableToToggle)) {
				const int VISU_ELEM_WIDTH = 90;
				
				IVisualElemCreatorFactory factory = this.VisualElemCreatorFactory;
				IVisualElemCreator creator = factory.CreateInstance(stElementTypeName);
				// Hard cast: the creator for the given type name must support rectangular
				// positioning, otherwise an InvalidCastException is thrown.
				IRectangularElementCreator posCreator = (IRectangularElementCreator)creator;
				posCreator.Position = new Rectangle(sPosX, sPosY, VISU_ELEM_WIDTH, 30);
				// The center is the middle of the 90 x 30 box, e.g. sPosX 10, sPosY 50 gives the
				// point (55, 65).
				posCreator.Center = new Point(sPosX + VISU_ELEM_WIDTH / 2, sPosY + 15);
				// Text is optional; element types without text support simply skip it.
				ITextElementCreator textCreator = creator as ITextElementCreator;
				if(textCreator != null) {
					textCreator.Text = stElementText;
				}
				IComplexInputCreatorFactory complInputCreatorsFactory = this.ComplexInputCreatorFactory;
				// The toggle input is what binds the element to the boolean variable; it must be
				// attached before CreateVisualElement.
				IToggleCreator creatorToggle = (IToggleCreator)complInputCreatorsFactory.CreateInstance("Visu_ToggleInput");
				creatorToggle.Variable = stVariableToToggle;
				creator.AddComplexInput(creatorToggle);
				IVisualElem visualElem = creator.CreateVisualElement(string.Empty);
				editor.AddVisualElement(null, visualElem, false);
				// The returned x leaves a 20-unit gap after the 90-wide element, e.g. 10 becomes
				// 120. The short cast can overflow on very wide layouts.
				sPosX += (short)(VISU_ELEM_WIDTH + 20);
			}
			return sPosX;
		}
		
		/// <summary>
		/// Creates an instance of a visual element displaying a given data source and initializes
		/// it with the given values. 
		/// </summary>
		/// <param name="stElementTypeName">The IEC type name of the visual element to create.</param>
		/// <param name="stVariableToWrite">The data source (e.g. PLC variable) which content the
		/// created visual element shall display.</param>
		/// <param name="sPosX">The visual element's x coordinate.</param>
		/// <param name="sPosY">The visual element's y coordinate.</param>
		/// <param name="editor">The visual editor wihin which the visual element
		/// should be created. Cannot be <see langword="null"/>.</param>
		/// <returns>This method returns a short value which is initialized with the given
		/// x coordinate of the visual element + its width + some space to create a second
		/// visual element with second method call.</returns>
		/// <exception cref="ArgumentException">Exception thrown if the given IEC type name
		/// does not exist within the COMPONENT category.</exception>
		protected short CreateTextVisualElement(
			string stElementTypeName, string stVariableToWrite, short sPosX, short sPosY, VisualEditor editor) 
		{
			// An empty or null variable creates nothing and returns sPosX unchanged.
			if(!string.IsNullOrEmpty(stVariableToWrite)) {
				const int VISU_ELEM_WIDTH = 200;
				
				IVisualElemCreatorFactory factory = this.VisualElemCreatorFactory;
				IVisualElemCreator visualElemCreator = factory.CreateInstance(stElementTypeName);
				Rectangle position = new Rectangle(sPosX, sPosY, VISU_ELEM_WIDTH, 30);
				// Text fields get only a position; other rectangular creators also need an
				// explicit center. Creators of neither kind are left unpositioned.
				if(visualElemCreator is ITextfieldCreator) {
					ITextfieldCreator posCreator = (ITextfieldCreator)visualElemCreator;
					posCreator.Position = position;
				} else if(visualElemCreator is IRectangularElementCreator) {
					IRectangularElementCreator posCreator = (IRectangularElementCreator)visualElemCreator;
					posCreator.Position = position;
					posCreator.Center = new Point(sPosX + VISU_ELEM_WIDTH / 2, sPosY + 15);
				}
				ITextElementCreator iTextCreator = visualElemCreator as ITextElementCreator;
				if(null != iTextCreator) {
					// The "%s" placeholder makes the element show the value of the text variable
					// set below.
					iTextCreator.Text = "%s";
				}
				IAnimatedTextElementCreator iAnimatedTextCreator = visualElemCreator as IAnimatedTextElementCreator;
				if(null != iAnimatedTextCreator) {
					iAnimatedTextCreator.TextVariableExpression = stVariableToWrite;
				}
				IInputActionCreatorFactory inputActionCreatorFac = this.InputActionCreatorFactory;
				IWriteVariableInputActionCreator writeCreator =
					(IWriteVariableInputActionCreator)inputActionCreatorFac.CreateInstance("WriteVariableAction");
				// The write action takes its value from the text-output variable, so the clicked
				// field edits the same variable it displays.
				writeCreator.UseTextoutputVariable = true;
				writeCreator.Variable = stVariableToWrite;
				// The action is added straight into the list returned for the click event, so the
				// creator must hand back its own live list.
				List<IInputActionCreator> lstInputAction = visualElemCreator.GetInputActions("OnMouseClick");
				lstInputAction.Add(writeCreator);
				IVisualElem visualElem = visualElemCreator.CreateVisualElement(string.Empty);
				editor.AddVisualElement(null, visualElem, false);
				// A 200-wide element plus a 20-unit gap, e.g. 10 becomes 230.
				sPosX += (short)(VISU_ELEM_WIDTH + 20);
			}
			return sPosX;
		}
		
		/// <summary>
		/// Gets the visual element member value of the specified <see cref="IVisualElem8"/> as string.
		/// </summary>
		/// <param name="visualElem8">The visual element to get the visual element member from.</param>
		/// <param name="stPath">The path to the visual element member.</param>
		/// <returns>The visual element member as string or <see langword="null"/>.</returns>
		protected string GetVisualElemMemberStringValue(IVisualElem8 visualElem8, string stPath) {
			string stRet = null;
			IVisualElemMember member = visualElem8.GetVisualElemMember(stPath);
			if(null != member) {
				stRet = member.Value as string;
			}
			return stRet;
		}

		/// <summary>
		/// Gets the visual element member value of the specified <see cref="IVisualElem8"/> as short.
		/// </summary>
		/// <param name="visualElem8">The visual element to get the visual element member from.</param>
		/// <param name="stPath">The path to the visual element member.</param>
		/// <returns>The visual element member as short or 0.</returns>
		protected short GetVisualElemMemberShortValue(IVisualElem8 visualElem8, string stPath) {
			short sRet = 0;
			IVisualElemMember member = visualElem8.GetVisualElemMember(stPath);
			if(null != member) {
				// Convert.ToInt16 throws if the member value is out of the short range or not
				// convertible.
				sRet = Convert.ToInt16(member.Value);
			}
			return sRet;
		}
		
		/// <summary>
		/// Sets the visual element member value of the specified <see cref="IVisualElem8"/>.
		/// </summary>
		/// <param name="visualElem8">The visual element where to set the visual element member to.</param>
		/// <param name="stPath">The path to the visual element member where to set the value.</param>
		/// <param name="stValue">The value to set.</param>
		protected void SetVisualElemMemberValue(IVisualElem8 visualElem8, string stPath, string stValue) {
			// Empty or null values are ignored, so this method can never clear a member.
			if(!string.IsNullOrEmpty(stValue)) {
				// The extra arguments request that the member be created when it is missing, so
				// member is expected to be non-null here.
				IVisualElemMember member = visualElem8.GetVisualElemMember(stPath, true, null);
				member.Value = stValue;
			}
		}
		
		/// <summary>
		/// Attempts to find a location for the first visual element,
		/// which overlaps the creation point of the visual element to create relatively the least.
		/// </summary>
		/// <param name="editor">The visual editor within which the wizard is running.</param>
		/// <param name="iX">The x coordinate where to create the virtual element.</param>
		/// <param name="iY">The y coordinate where to create the virtual element.</param>
		/// <param name="iHeight">The height of the virtual element to create.</param>
		/// <param name="iOffsetX">Receives the offset in x-direction of the first element from the given anchor position.</param>
		/// <param name="iOffsetY">Receives the offset in y-direction of the first element from the given anchor position.</param>
		protected void GetFirstElementOffset(VisualEditor editor, short iX, short iY, short iHeight,
											 out short iOffsetX, out short iOffsetY) {
			// The search starts 10 units below the anchor element and moves diagonally in steps of
			// 10 while an existing element occupies that spot.
			iOffsetX = 0;
			iOffsetY = 10;
			Rectangle rect = Rectangle.Empty;
			VisualElementPosition pos = null;
			// Only top-left corners are compared, so a candidate counts as occupied only when an
			// element starts exactly at that point, not when one merely overlaps it.
			Dictionary<VisualElementPosition, object> dicVisuElemPos = new Dictionary<VisualElementPosition, object>();
			IVisualElemList lstVisuElem = editor.CurrentVisualElemList;
			if(null != lstVisuElem) {
				foreach(IVisualElem visualElem in lstVisuElem) {
					// The same rect is reused for every element; GetRect overwrites it on each
					// pass.
					visualElem.GetRect(ref rect, true, true);
					pos = new VisualElementPosition(rect);
					// Elements sharing a top-left corner are stored once; a duplicate key would
					// otherwise make Add throw.
					if(!dicVisuElemPos.ContainsKey(pos)) {
						dicVisuElemPos.Add(pos, null);
					}
				}
				// The loop ends because the set of corners is finite and each step moves to a new
				// diagonal point.
				while(true) {
					// The candidate is checked below the anchor, at y + height + offset. For
					// example, with iY 100, iHeight 30 and the first offset the point is (iX,
					// 140), then (iX + 10, 150).
					rect = new Rectangle(iX + iOffsetX, iY + iHeight + iOffsetY, 1, 1);
					pos = new VisualElementPosition(rect);
					if(dicVisuElemPos.ContainsKey(pos)) {
						iOffsetX = (short) (iOffsetX + 10);
						iOffsetY = (short) (iOffsetY + 10);
					} else {
						break;
					}
				}
			}
		}
		
		
		/// <summary>
		/// Equality and hash are based only on the (Left, Top) text, so the width and height of the
		/// rectangle never matter.
		/// </summary>
		private class VisualElementPosition {
			private Rectangle _position;
			
			internal VisualElementPosition(Rectangle position) {
				this._position = position;
			}
			
			public override int GetHashCode() {
				return this.ToString().GetHashCode();
			}
			
			public override bool Equals(object obj) {
				return obj is VisualElementPosition && this.ToString().Equals(obj.ToString());
			}
			
			public override string ToString() {
				return string.Format("({0}, {1})", this._position.Left, this._position.Top);
			}
		}
	}
}
