namespace CodeBase.DeviceBinding
{
	using System;

	/// <summary>
	/// This attribute is informative.
	/// It tells that the class controls the fields it implements.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class EverythingOrNothingAttribute : Attribute
	{
	}
}
