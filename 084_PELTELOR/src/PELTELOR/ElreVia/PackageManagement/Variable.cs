namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// An environment variable that a process of a package item is started with.
	/// </summary>
	class Variable
	{
		public Variable(string stName, string stValue)
		{
			VariableName = stName;
			Value = stValue;
		}

		public string VariableName { get; set; }

		public string Value { get; set; }

		public override string ToString()
		{
			return VariableName + "=" + Value;
		}
	}
}
