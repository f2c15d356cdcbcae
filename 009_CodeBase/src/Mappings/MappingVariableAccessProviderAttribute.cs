using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.RegularExpressions;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core;

namespace CodeBase.Mappings
{
	using static PELTELOR.ElreVia.Core.SystemInstances;

	/// <summary>
	/// Provides the logic to set/get the value to/from a device editor.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public sealed class MappingVariableAccessProviderAttribute : Attribute, IValueAccessProviderEx
	{
		/// <summary>
		/// The ElreVia data location data type.
		/// </summary>
		public const string DataLocationType = "localTypes:TYPE_DATA_LOCATION";

		/// <summary>
		/// Lazy match: "ADR(a.b)" captures "a.b"; an inner ")" would end the expression early.
		/// </summary>
		private const string ExpressionRegexText = @"ADR\((?<Expression>.*?)\)";
		private const string BitIndexRegexText = @"(\(\*BitIndex:(?<BitIndex>.*)\*\))?";
		/// <summary>
		/// Literal "0" means no variable; "0(*text*)" carries the text as an error.
		/// </summary>
		private const string NullRegexText = @"(?<Null>0(\(\*(?<Error>.*)\*\))?)";

		[SuppressMessage(
			"Microsoft.Performance",
			"CA1823:AvoidUnusedPrivateFields",
			Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
		private const string EmptyRegexText = @"(?<Empty>\s*)";

		/// <summary>
		/// The alternation has lower precedence than concatenation, so a value is either an ADR
		/// expression with an optional bit index or a null/error form.
		/// </summary>
		private const string ParameterValueRegexText = ExpressionRegexText + BitIndexRegexText + "|" + NullRegexText;

		private static readonly Regex ParameterValueRegex = new Regex(ParameterValueRegexText, RegexOptions.Compiled | RegexOptions.IgnoreCase);

		/// <summary>
		/// Extracts the expression from the value.
		/// </summary>
		/// <param name="value">Value.</param>
		/// <returns>The expression.</returns>
		public static string ExtractExpression(string value)
		{
			var result = string.Empty;
			// A value that matches neither form gives an empty result.
			var match = ParameterValueRegex.Match(value);
			var expressionGroup = match.Groups["Expression"];
			var errorGroup = match.Groups["Error"];
			var bitIndexGroup = match.Groups["BitIndex"];
			if (expressionGroup.Success)
			{
				result = expressionGroup.Value;
				if (bitIndexGroup.Success)
				{
					// The bit index is joined back with a dot: "ADR(x)(*BitIndex:3*)" gives "x.3",
					// the inverse of SetValue.
					result = result + "." + bitIndexGroup.Value;
				}
			}
			else if (errorGroup.Success)
			{
				result = errorGroup.Value;
			}

			return result;
		}

		/// <summary>
		/// Creates a reference to the parameter in the device editor, that holds the address of the variable variable.
		/// </summary>
		/// <param name="paramRef">A reference to a device editor parameter that holds the variable address in its Value property.</param>
		/// <returns>A reference to a device editor parameter that holds the variable address in its Address property.</returns>
		public static ParameterReference GetAddressParameterReference(ParameterReference paramRef)
		{
			// Addresses the "Address" sub-element, nested under any existing sub-element path.
			var subElementPath = string.IsNullOrWhiteSpace(paramRef.SubElementPath) ? "Address" : paramRef.SubElementPath + "/Address";
			return new ParameterReference(
				paramRef.ProjectHandle,
				paramRef.ObjectGuid,
				paramRef.ConnectorId,
				paramRef.ParameterId,
				subElementPath);
		}

		/// <summary>
		/// Formats a value for being shown as text.
		/// </summary>
		/// <param name="value">A value of the type this provider provides access to.</param>
		/// <returns>An empty string since it can not be called inside the parameter edit list dialog.</returns>
		public string FormatValue(object value)
		{
			return string.Empty;
		}

		/// <summary>
		/// Formats a value for being shown as text.
		/// </summary>
		/// <param name="deviceEditor">The device editor in which the parameter with the value is.</param>
		/// <param name="paramRef">A reference to the device editor parameter that holds the variable name.</param>
		/// <param name="value">A value of the type this provider provides access to.</param>
		/// <returns>The formatted value as string.</returns>
		public string FormatValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
		{
			var mappingVariable = ConvertToMappingVariable(value);
			var variableName = mappingVariable.VariableName;
			var hasError = !string.IsNullOrWhiteSpace(mappingVariable.ErrorText);

			GetAddressParameterReference(paramRef);
			if (hasError)
			{
				// Errors are written as "0(*text*)", so ExtractExpression returns the text through
				// the Error group.
				return string.Format(CultureInfo.InvariantCulture, "0(*{0}*)", variableName);
			}

			if (!string.IsNullOrWhiteSpace(variableName))
			{
				// Find last instance of '.' from end of main variable name. It indicates that the part after is a bit index.
				var index = 0;
				var isVariableRelative = variableName.StartsWith("%", StringComparison.Ordinal);
				var lastdot = variableName.LastIndexOf('.');
				// A trailing part after the last dot is treated as a bit index only for names not
				// starting with "%" and only when the dot is neither first nor last.
				var hasBitIndex = !isVariableRelative && lastdot >= 1 && lastdot < variableName.Length - 1;
				var bitIndex = hasBitIndex ? variableName.Substring(lastdot + 1) : null;
				// The bit index must parse as an int; "a.b" stays whole as "ADR(a.b)", while "a.3"
				// becomes "ADR(a)(*BitIndex:3*)".
				var hasValidBitIndex = hasBitIndex ? int.TryParse(bitIndex, out index) : false;
				var mainVariableName = hasValidBitIndex ? variableName.Substring(0, lastdot) : variableName;
				var format = hasValidBitIndex ? "ADR({0})(*BitIndex:{1}*)" : "ADR({0})";
				return string.Format(CultureInfo.InvariantCulture, format, mainVariableName, bitIndex);
			}

			// An empty or whitespace name is stored as "0", the null form.
			return "0";
		}

		/// <summary>
		/// Retrieves the value provided by this instance and sets it to a target object.
		/// </summary>
		/// <param name="deviceEditor">The device editor in which the parameter with the value is.</param>
		/// <param name="paramRef">A reference to the device editor parameter that holds the variable address.</param>
		/// <param name="toObject">The target object that will receive the value (an instance of <see cref="MappingVariable"/>).</param>
		public void SetObjectValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object toObject)
		{
			var mappingVariable = ConvertToMappingVariable(toObject);
			var data = (string)this.GetValue(deviceEditor, paramRef);

			mappingVariable.VariableName = data;
		}

		/// <summary>
		/// Retrieves the value from a device editor.
		/// </summary>
		/// <param name="deviceEditor">The device editor from which to retrieve the value.</param>
		/// <param name="paramRef">A reference to the device editor parameter that holds the variable address.</param>
		/// <returns>The value from the device editor (a string).</returns>
		public object GetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef)
		{
			var paramRefAddress = GetAddressParameterReference(paramRef);
			// A missing address element is read as an empty string, which extracts to an empty
			// name.
			return ExtractExpression(
				deviceEditor.ContainsDataElement(paramRefAddress)
				? deviceEditor.GetDataElementValue(paramRefAddress)
				: string.Empty);
		}

		/// <summary>
		/// Sets a value to the device editor.
		/// </summary>
		/// <param name="deviceEditor">The device editor in which the parameter with the value is.</param>
		/// <param name="paramRef">A reference to the device editor parameter that holds the variable address.</param>
		/// <param name="value">The value (an instance of <see cref="MappingVariable"/>).</param>
		public void SetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
		{
			var mappingVariable = ConvertToMappingVariable(value);
			this.SetValue(deviceEditor, paramRef, mappingVariable.VariableName, !string.IsNullOrWhiteSpace(mappingVariable.ErrorText));
		}

		/// <summary>
		/// Sets a value to the device editor.
		/// </summary>
		/// <param name="deviceEditor">The device editor in which the parameter with the value is.</param>
		/// <param name="paramRef">A reference to the device editor parameter that holds the variable address.</param>
		/// <param name="variableName">The variable name.</param>
		/// <param name="isError">A value indicating whether to set an error value.</param>
		[SuppressMessage(
			"Microsoft.Performance",
			"CA1822:MarkMembersAsStatic",
			Justification = "This method will be kept non-static.")]
		public void SetValue(DeviceEditorWrapper deviceEditor, ParameterReference paramRef, string variableName, bool isError = false)
		{
			var paramRefAddress = GetAddressParameterReference(paramRef);
			if (isError)
			{
				// No availability to find a better wildcard.
				string error = string.Format(CultureInfo.InvariantCulture, "0(*{0}*)", variableName);
				deviceEditor.SetDataElementValue(error, paramRefAddress);
			}
			else if (!string.IsNullOrWhiteSpace(variableName))
			{
				// Find last instance of '.' from end of main variable name. It indicates that the part after is a bit index.
				var index = 0;
				var isVariableRelative = variableName.StartsWith("%", StringComparison.Ordinal);
				var lastdot = variableName.LastIndexOf('.');
				var hasBitIndex = !isVariableRelative && lastdot >= 1 && lastdot < variableName.Length - 1;
				var bitIndex = hasBitIndex ? variableName.Substring(lastdot + 1) : null;
				var hasValidBitIndex = hasBitIndex ? int.TryParse(bitIndex, out index) : false;
				var mainVariableName = hasValidBitIndex ? variableName.Substring(0, lastdot) : variableName;
				var format = hasValidBitIndex ? "ADR({0})(*BitIndex:{1}*)" : "ADR({0})";
				string result = string.Format(CultureInfo.InvariantCulture, format, mainVariableName, bitIndex);
				deviceEditor.SetDataElementValue(result, paramRefAddress);
			}
			else
			{
				deviceEditor.SetDataElementValue("0", paramRefAddress);
			}
		}

		/// <summary>
		/// Converts/Casts an instance of <see cref="object"/> to a <see cref="MappingVariable"/> instance.
		/// </summary>
		/// <param name="obj">The <see cref="object"/>.</param>
		/// <returns>The <see cref="MappingVariable"/> instance.</returns>
		private static MappingVariable ConvertToMappingVariable(object obj)
		{
			if (obj == null)
			{
				// Every MappingVariable entry point rejects null and any other type with an
				// exception.
				throw new ArgumentNullException(nameof(obj));
			}

			if (!(obj is MappingVariable mappingVariable))
			{
				throw new ArgumentException("The argument 'obj' must be a MappingVariable instance.", nameof(obj));
			}

			return mappingVariable;
		}
	}
}
