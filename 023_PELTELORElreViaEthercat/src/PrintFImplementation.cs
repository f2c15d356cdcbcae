using System;
using System.Globalization;
using System.Text;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Fills the printf-style placeholders of a diagnosis message text with decoded values, in
	/// order: %d/%i/%u (integer), %x/%X (hexadecimal), %f (number), %c (character), %s (text) and
	/// %% (a percent sign); flags, width and precision digits between % and the type are read and
	/// kept as a width. A placeholder without a value stays as written.
	/// </summary>
	internal class PrintFImplementation
	{
		private readonly string _stFormat;

		public PrintFImplementation(string stFormatString)
		{
			_stFormat = stFormatString ?? string.Empty;
		}

		public string Printf(params object[] args)
		{
			StringBuilder sb = new StringBuilder();
			int iArg = 0;
			int i = 0;
			while (i < _stFormat.Length)
			{
				char c = _stFormat[i];
				if (c != '%' || i + 1 >= _stFormat.Length)
				{
					sb.Append(c);
					i++;
					continue;
				}
				int j = i + 1;
				while (j < _stFormat.Length && "-+ #0123456789.lh".IndexOf(_stFormat[j]) >= 0)
					j++;
				if (j >= _stFormat.Length)
				{
					sb.Append(_stFormat, i, _stFormat.Length - i);
					break;
				}
				char type = _stFormat[j];
				if (type == '%')
				{
					sb.Append('%');
				}
				else if ("diuxXfcs".IndexOf(type) >= 0 && args != null && iArg < args.Length)
				{
					string stFlags = _stFormat.Substring(i + 1, j - i - 1);
					sb.Append(Pad(Format(type, args[iArg++]), stFlags));
				}
				else
				{
					sb.Append(_stFormat, i, j - i + 1);
				}
				i = j + 1;
			}
			return sb.ToString();
		}

		private static string Format(char type, object value)
		{
			if (value == null)
				return string.Empty;
			switch (type)
			{
				case 'x':
				case 'X':
					if (value is IFormattable && !(value is float) && !(value is double))
						return ((IFormattable)value).ToString(type.ToString(), CultureInfo.InvariantCulture);
					break;
				case 'c':
					if (value is byte || value is sbyte || value is ushort || value is short)
						return ((char)Convert.ToInt32(value)).ToString();
					break;
			}
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private static string Pad(string stValue, string stFlags)
		{
			bool bLeft = stFlags.IndexOf('-') >= 0;
			bool bZero = stFlags.StartsWith("0") || stFlags.Replace("-", "").StartsWith("0");
			string stWidth = string.Empty;
			foreach (char c in stFlags)
			{
				if (c == '.')
					break;
				if (char.IsDigit(c) && !(stWidth.Length == 0 && c == '0'))
					stWidth += c;
			}
			int iWidth;
			if (!int.TryParse(stWidth, out iWidth) || stValue.Length >= iWidth)
				return stValue;
			return bLeft ? stValue.PadRight(iWidth) : stValue.PadLeft(iWidth, bZero ? '0' : ' ');
		}
	}
}
