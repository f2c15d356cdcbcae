using System;
using System.Collections;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Supported command of ExecuteCommand
	/// </summary>
	internal class ExecuteCommandMapping
	{
		/// <summary>
		///  Mapping
		/// </summary>
		private static Hashtable  s_htEntries;

		public const string ExecuteClientProgram="ExecuteClientProgram";
		public const string ExecutePLCProgram="ExecutePlcProgram";
		public const string SelectRecipeDefinition="SelectRecipeDefinition";
		public const string SelectRecipe="SelectRecipe";
		public const string ReadRecipe="ReadRecipe";
		public const string WriteRecipe="WriteRecipe";
		public const string LoadRecipe="LoadRecipe";
		public const string SaveRecipe="SaveRecipe";
		public const string CreateRecipe="CreateRecipe";
		public const string DeleteRecipe="DeleteRecipe";
		public const string SaveRecipeAs="SaveRecipeAs";
		public const string LoadRecipeFrom="LoadRecipeFrom";
		public const string PrintCommand="Print";
		internal const string NavigateURL="NavigateURL";
		/// <summary>
		/// Get items
		/// </summary>
		/// <param name="stName"></param>
		/// <returns></returns>
		public static ExecuteCommandMappingItem FindByName(string stName)
		{
			// Matches against the localized display name rather than the identifier key, so a
			// caller passing an identifier only succeeds where the resource text equals it.
			// Returns null when nothing matches.
			foreach(ExecuteCommandMappingItem ecItem in s_htEntries.Values)
				if(string.Compare(ecItem.CommandName,stName,StringComparison.OrdinalIgnoreCase)==0 )
					return ecItem;
			return null;
		}
		/// <summary>
		/// Get all items
		/// </summary>
		public static ExecuteCommandMappingItem[] AllItems
		{
			get
			{				
				// Hashtable gives no order, so the array order is not the registration order and
				// can change between runs.
				ExecuteCommandMappingItem[] items=new ExecuteCommandMappingItem[s_htEntries.Values.Count];
				s_htEntries.Values.CopyTo(items,0);
				return items;
			}
		}
		// Initiliaze mapping
		static ExecuteCommandMapping()
		{
			// Keys are the command identifiers; the table ignores case, so identifiers differing
			// only in case would share one entry.
			s_htEntries=new CaseInsensitiveHashtable();

			// old commands			
			s_htEntries[ExecuteClientProgram]=CreateItem(ExecuteClientProgram);
			s_htEntries[ExecutePLCProgram]=CreateItem(ExecutePLCProgram);

			//new commands
			s_htEntries[ReadRecipe]=CreateItem(ReadRecipe);
			s_htEntries[WriteRecipe]=CreateItem(WriteRecipe);
			s_htEntries[CreateRecipe]=CreateItem(CreateRecipe);
			s_htEntries[DeleteRecipe]=CreateItem(DeleteRecipe);
			s_htEntries[SaveRecipeAs]=CreateItem(SaveRecipeAs);
			s_htEntries[LoadRecipeFrom]=CreateItem(LoadRecipeFrom);
			s_htEntries[PrintCommand]=CreateItem(PrintCommand);	
			s_htEntries[NavigateURL]=CreateItem(NavigateURL);	
		}
		
		/// <summary>
		/// Helper method to create a mapping item from the strings.
		/// </summary>
		/// <param name="stIdent">The string identification from the strings</param>
		/// <returns></returns>
		private static ExecuteCommandMappingItem CreateItem(string stIdent)
		{
			// Each identifier needs "_Name" and "_Description" resource entries, e.g. "ReadRecipe"
			// reads "ReadRecipe_Name" and "ReadRecipe_Description".
			string stName=APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),stIdent+"_Name");
			string stDesc=APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),stIdent+"_Description");
			return new ExecuteCommandMappingItem(stName,stDesc,stIdent);
		}
	}

	/// <summary>
	/// Execute mapping item
	/// </summary>
	internal class ExecuteCommandMappingItem
	{
		/// <summary>
		/// Internal Constructor
		/// </summary>
		/// <param name="stName">Name</param>
		/// <param name="stDesc">Description</param>
		/// <param name="stIdent">Identifier</param>
		internal ExecuteCommandMappingItem(string stName,string stDesc, string stIdent)
		{
			_stName=stName;
			_stDescription=stDesc;
			_stIdentifier=stIdent;
		}		
	
		/// <summary>
		/// Name of Command
		/// </summary>
		public string CommandName
		{
			get{ return _stName;}
		}

		/// <summary>
		/// Description of Command
		/// </summary>
		public string CommandDescription
		{
			get{ return _stDescription;}
		}

		/// <summary>
		/// Identifier of Command
		/// </summary>
		public string Identifier
		{
			get{ return _stIdentifier;}
		}

		/// <summary>
		/// Member variables
		/// </summary>
		private string _stName,_stDescription,_stIdentifier;
	}
}
