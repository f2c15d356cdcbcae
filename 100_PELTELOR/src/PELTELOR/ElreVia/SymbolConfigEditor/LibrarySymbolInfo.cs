namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>The namespace of a library and the handle of the project it is loaded as (-1: none).</summary>
	internal class LibrarySymbolInfo
	{
		internal LibrarySymbolInfo(string[] ns, int proj)
		{
			NameSpace = ns;
			ProjectHandle = proj;
		}

		internal string[] NameSpace { get; private set; }

		internal int ProjectHandle { get; private set; }
	}
}
