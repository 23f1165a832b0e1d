using System;

using System.Text.RegularExpressions;

namespace ConfigManager.Core
{
	/// <summary>
	/// Evaluates the simple equality conditions used by the instructions.
	/// </summary>
	public class Interpreter
	{
		/// <summary>
		/// Takes an expression and returns either true or false.
		/// Supported formats:
		///		"Value1" == "Value2"
		///		"Value1" != "Value2"
		/// </summary>
		/// <param name="expression"></param>
		/// <returns></returns>
		public static bool Eval(string expression)
		{
			if (expression == null)
				throw new Exception("Invalid format");

			expression = expression.Trim();

			// Strips away quotes if the whole value has been wrapped in quotes, not each operand
			if (expression.StartsWith("\"") && expression.EndsWith("\"") && expression.IndexOf('"', 1) == expression.Length - 1)
				expression = expression.Substring(1, expression.Length - 2);

			// "==" is checked first, so an expression that contains both operators is treated as
			// an equality test.
			if (expression.Contains("=="))
			{
				// Operands are trimmed, so "a == a" gives true; the comparison is ordinal and
				// case-sensitive.
				string[] values = Split(expression, "==", true);
				if (values.Length != 2)
					throw new Exception("Invalid format");

				return (values[0].Trim() == values[1].Trim());
			}
			else if (expression.Contains("!="))
			{
				string[] values = Split(expression, "!=", true);
				if (values.Length != 2)
					throw new Exception("Invalid format");

				return (values[0].Trim() != values[1].Trim());
			}

			throw new Exception("Invalid format");
		}

		/// <summary>
		/// Splits a string up based on the delimiter provided. Delimiters that are wrapped between quote strings
		/// are ignored.
		/// </summary>
		/// <param name="input"></param>
		/// <param name="delimiter"></param>
		/// <param name="ignoreCase"></param>
		/// <returns></returns>
		public static string[] Split(string input, string delimiter, bool ignoreCase)
		{
			// The lookahead accepts a delimiter only when an even number of quotes follows it,
			// which means it lies outside any quoted span. For example, in x="a=b" only the first
			// = splits.
			string pattern = string.Format("{0}(?=(?:[^{1}]*{1}[^{1}]*{1})*(?![^{1}]*{1}))", Regex.Escape(delimiter),
				Regex.Escape("\""));
			RegexOptions options = RegexOptions.Multiline | RegexOptions.Compiled;
			if (ignoreCase)
				options |= RegexOptions.IgnoreCase;

			return Regex.Split(input, pattern, options);
		}

		/// <summary>
		/// Splits a string into a key and value pair based on an equals sign.
		/// </summary>
		/// <param name="str"></param>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static bool TrySplitKeyPair(string str, ref string key, ref string value)
		{
			// The value must hold no unquoted equals sign; otherwise more than two parts come back
			// and the method returns false.
			string[] pair = Split(str, "=", true);
			if (pair.Length != 2)
				return false;

			key = pair[0].Trim();
			value = pair[1].Trim();

			if (value.StartsWith("\"") && value.EndsWith("\""))
				value = value.Substring(1, value.Length - 2);

			return true;
		}

		public static string StripQuotes(string value)
		{
			// A value that is a single quote character also matches, and Substring then throws
			// because the length is negative.
			if (value.StartsWith("\"") && value.EndsWith("\""))
				return value.Substring(1, value.Length - 2);
			else
				return value;
		}
	}
}
