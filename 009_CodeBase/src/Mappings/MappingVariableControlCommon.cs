namespace CodeBase.Mappings
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.InputAssistant;
	using PELTELOR.ElreVia.IECTextEditor;
	using static PELTELOR.ElreVia.Core.SystemInstances;

	/// <summary>
	/// it provides common functionality to the controls located in the Mapping folder.
	/// </summary>
	public static class MappingVariableControlCommon
	{
		/// <summary>
		/// Provides items to IntelliSense.
		/// </summary>
		/// <param name="accessPath">Code-Fragment.</param>
		/// <param name="icons">Icons-Array.</param>
		/// <param name="texts">Texts-Array.</param>
		/// <param name="descriptions">Descriptions-Array.</param>
		/// <param name="includeKeywordsIfAppropriate">Keywords-Flag.</param>
		[SuppressMessage(
				"Microsoft.Performance",
				"CA1825:AvoidZeroLengthArrayAllocations",
				Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
		[SuppressMessage(
				"Microsoft.Design",
				"CA1021:AvoidOutParameters",
				Justification = "Out parameters are defined by ElreVia interfaces.")]
		public static void EditorIntellisenseItemsCallback(
			string accessPath,
			out Icon[] icons,
			out string[] texts,
			out string[] descriptions,
			out bool includeKeywordsIfAppropriate)
		{
			// Set the parameter.
			var members = accessPath?.Length > 0 ? accessPath.Split('.') : new string[0];
			// The outputs start as empty arrays so every early return below hands the caller
			// valid, zero-length results rather than unassigned ones.
			var iconEmpty = Engine.Frame.GetCommonIcon(@"Empty.ico");
			icons = new Icon[0];
			texts = new string[0];
			descriptions = new string[0];
			includeKeywordsIfAppropriate = false;

			// Add members to search.
			var matchingString = string.Empty;
			// Rebuilding the path from its split members yields the same text as the input; an
			// empty or null path becomes "." instead.
			if (members.Length > 0)
			{
				for (var index = 0; index < members.Length; index++)
				{
					if (index > 0)
					{
						matchingString += ".";
					}

					matchingString += members[index];
				}
			}
			else
			{
				// With no fragment typed, "." is passed so the search has a non-empty path to look
				// under.
				matchingString = ".";
			}

			// Find the elements.
			var activeApplicationGuid = Engine.Projects.PrimaryProject.ActiveApplication;
			// An empty application GUID means no active application, so no precompile context is
			// requested and no items are offered.
			var precompileContext = (activeApplicationGuid != Guid.Empty)
				? LanguageModelMgr.GetPrecompileContext(activeApplicationGuid)
				: null;
			if (precompileContext == null)
			{
				return;
			}

			var existed = true;
			// The existed flag is an out argument and its result is not used afterwards.
			var elements = precompileContext.FindSubelements(Guid.Empty, matchingString, FindSubelementsFlags.Instances, out existed);
			if (elements == null || elements.Length == 0)
			{
				return;
			}

			// Prepare the instance to show.
			icons = new Icon[elements.Length];
			texts = new string[elements.Length];
			descriptions = new string[elements.Length];

			// Every item gets the same empty icon; only the name and comment come from the
			// language model.
			for (var index = 0; index < elements.Length; index++)
			{
				icons[index] = iconEmpty;
				texts[index] = elements[index].Name;
				descriptions[index] = elements[index].Comment;
			}
		}

		/// <summary>
		/// Invokes the variables input assistant. This explicitly expects to return a <see cref="string"/> value.
		/// </summary>
		/// <param name="handle"><see cref="IWin32Window"/> object supplied to <see cref="IInputAssistantService.Invoke"/> for its parentForm parameter.</param>
		/// <returns>The <see cref="string"/> value returned from input assistant.</returns>
		[SuppressMessage(
			"Microsoft.Design",
			"CA1031:DoNotCatchGeneralExceptionTypes",
			Justification = "The ElreVia documentation does not describe the exceptions that can be thrown by Invoke method. In this sense, we are capturing all exceptions.")]
		public static string TriggerInputAssistant(System.Windows.Forms.IWin32Window handle)
		{
			try
			{
				// Categories are created through the component manager by GUID, so a missing
				// component shows up as an exception and is caught below.
				var variablesCategory =
					ComponentManager.Singleton.CreateInstance<IVariablesInputAssistantCategory>(Guids.ObjectGuids.WatchVariablesInputAssistantCategoryGuid);
				variablesCategory.SetFlag(CategoryFlags.Enable, false);

				var categories = new IInputAssistantCategory[] { variablesCategory };

				int projectHandle = Engine.Projects.PrimaryProject.Handle;

				var inputService = ComponentManager.Singleton.CreateInstance<IInputAssistantService>(Guids.ObjectGuids.InputAssistantServiceGuid);
				// The input assistant's result is cast to string; any failure, including a
				// non-string result, returns null, which callers treat as "no selection".
				return (string)inputService.Invoke(categories, null, null, null, null, null, projectHandle, Guid.Empty, handle);
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
