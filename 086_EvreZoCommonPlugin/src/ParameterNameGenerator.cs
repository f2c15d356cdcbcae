/*
 * Turns free-form parameter text into an identifier made only of letters, digits and underscores,
 * with units, signs, ranges and percent signs kept as readable words. GetName chains the steps.
 * TidyString rewrites symbols and spacing, and RemoveKeyWords suffixes a name equal to a reserved
 * word. A leading digit then gets a prefix, and runs of underscores are collapsed and trailing
 * ones trimmed. Each step works on the previous step's output, and nothing here keeps state.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace EvreZo.Common.Plugin
{
	public class ParameterNameGenerator
	{
		/// <summary>
		/// Compared case-insensitively against the whole tidied name, so only an exact match
		/// changes: "Mod" becomes "Mod_param" while "Modulus" is left as is.
		/// </summary>
		public static string[] keywordList = { "abs", "acos", "action", "add", "adr", "and", "andn", "array", "asin", "at",
			"atan", "bitadr", "bool", "by", "byte", "cal", "calc", "calcn", "case", "constant", "cos", "date", "dint", 
			"div", "do", "dt", "dword", "else", "elsif", "end_action", "end_case", "end_for", "end_function", 
			"end_function_block", "end_if", "end_program", "end_repeat", "end_struct", "end_type", "end_var", "end_while", 
			"eq", "exit", "exp", "expt", "false", "for", "function", "function_block", "ge", "gt", "if", "indexof", "int", 
			"jmp", "jmpc", "jmpcn", "ld", "ldn", "le", "limit", "lint", "ln", "log", "lreal", "lt", "ltime", "lword", "max", 
			"method", "min", "mod", "move", "mul", "mux", "ne", "not", "of", "or", "orn", "params", "persistent", "pointer", 
			"program", "r", "read_only", "read_write", "real", "reference", "repeat", "ret", "retain", "retc", "retcn", 
			"return", "rol", "ror", "s", "sel", "shl", "shr", "sin", "sint", "sizeof", "super", "sqrt", "st", "stn", "string", 
			"struct", "super", "sub", "tan", "then", "this", "time", "to", "tod", "true", "trunc", "type", "udint", "uint", 
			"ulint", "until", "usint", "var", "var_access", "var_config", "var_external", "var_global", "var_in_out", "var_input", 
			"var_output", "var_stat", "var_temp", "while", "word", "wstring", "xor", "xorn", "0"};

		public static string GetName(string parameterName)
		{
			string returnString = TidyString(parameterName);
			returnString = RemoveKeyWords(returnString);
			returnString = CheckForStartWithANumber(returnString);
			returnString = RemoveDoubleUnderScores(returnString);
			returnString = RemoveTrailingUnderScores(returnString);
			return returnString;
		}

		private static string RemoveTrailingUnderScores(string codeNameString)
		{
			// An empty string leaves the loop at once; a name made only of underscores ends up
			// empty.
			while ((codeNameString.EndsWith("_")) )
			{
				codeNameString = codeNameString.Substring(0, codeNameString.Length-1);
			}
			return codeNameString;
		}

		private static string RemoveDoubleUnderScores(string codeNameString)
		{
			// Replace is repeated because one pass turns "____" into "__", which needs another
			// pass to reach "_".
			while ((codeNameString.Contains("__")) )
			{
				codeNameString = codeNameString.Replace("__", "_");
			}
			return codeNameString;
		}

		private static string CheckForStartWithANumber(string codeNameString)
		{
			var returnString = codeNameString;
			try
			{
				// The pattern \A\d? matches every input, giving an empty value unless the first
				// character is a digit, so the prefix is added only for a leading digit.
				if ((!string.IsNullOrEmpty(Regex.Match(codeNameString, @"\A\d?").Value)))
				{
					returnString = "param_" + codeNameString;
				}
			}
			catch
			{
				// do nothing
			}
			return returnString;
		}

		/// <summary>
		/// Example: "Speed -5 %" becomes "Speed -5 PCNT", then "Speed -5PCNT", "Speed #-5PCNT",
		/// "Speed _MINUS_5PCNT", "Speed__MINUS_5PCNT" and finally "Speed_MINUS_5PCNT".
		/// </summary>
		public static string TidyString(string sourceString)
		{
			var returnString = sourceString.Replace("%", "PCNT");
			// A leading digit gets an underscore in front, so "0..10 V" ends as "_0TO10V".
			returnString = Regex.Replace(returnString, "(^[0-9])", "_$1");
			// Remove inconsistencies between units
			returnString = Regex.Replace(returnString, "([0-9])\\s(?=V\\b)", "$1", RegexOptions.IgnoreCase);  // 110 V -> 110V
			returnString = Regex.Replace(returnString, "([0-9])\\s(?=ma\\b)", "$1", RegexOptions.IgnoreCase); // 110 ma -> 110ma
			returnString = Regex.Replace(returnString, "([0-9])\\s(?=a\\b)", "$1", RegexOptions.IgnoreCase); // 110 a -> 110a
			returnString = Regex.Replace(returnString, "([0-9])\\s(?=hz\\b)", "$1", RegexOptions.IgnoreCase); // 110 HZ -> 110HZ
			returnString = Regex.Replace(returnString, "([0-9])\\s(?=bps\\b)", "$1", RegexOptions.IgnoreCase); // 110 BPS -> 110BPS
			returnString = Regex.Replace(returnString, "([0-9])\\s(?=kbps\\b)", "$1", RegexOptions.IgnoreCase); // 110 KBPS -> 110KBPS
			returnString = Regex.Replace(returnString, "([0-9])\\s(?=pcnt\\b)", "$1", RegexOptions.IgnoreCase); // 110 % -> 110%(converted 110PCNT) -> 110PCNT
			// The # marker sets apart a minus that precedes a digit, so only signed numbers read
			// as MINUS and every other hyphen becomes an underscore; plus is handled the same way
			// below.
			returnString = Regex.Replace(returnString, "([-][0-9])", "#$1", RegexOptions.IgnoreCase); // -5 -> #-5
			returnString = returnString.Replace("#-", "_MINUS_");     // #-5 -> _MINUS_5
			returnString = returnString.Replace("-", "_");
			returnString = Regex.Replace(returnString, "([+][0-9])", "#$1", RegexOptions.IgnoreCase); // +5 -> #+5
			returnString = returnString.Replace("#+", "_PLUS_");      // #+5 -> _PLUS_5
			returnString = returnString.Replace("+", "_");
			returnString = returnString.Replace("[", "");
			returnString = returnString.Replace("]", "");
			// The double dot must be replaced before the single dot, otherwise "0..10" would
			// become "0PP10" instead of "0TO10".
			returnString = returnString.Replace("..", "TO");
			returnString = returnString.Replace(".", "P");
			returnString = returnString.Replace("\\", "_");
			returnString = returnString.Replace("/", "_");
			returnString = returnString.Replace(" ", "_");
			// Anything still outside letters, digits and underscore, including a leftover #,
			// becomes an underscore.
			returnString = Regex.Replace(returnString, "[^A-Za-z0-9_]", "_");
			returnString = RemoveDoubleUnderScores(returnString);
			return returnString;
		}

		public static string RemoveKeyWords(string sourceString)
		{
			var returnString = sourceString;
			foreach (string keyword in keywordList)
			{
				if (sourceString.ToLowerInvariant() == keyword.ToLowerInvariant())
				{
					returnString = sourceString + "_param";
				}
			}
			return returnString;
		}
	}
}
