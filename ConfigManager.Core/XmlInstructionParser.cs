using System;

using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace ConfigManager.Core
{
	/// <summary>
	/// Reads instruction comments out of a template and builds the instruction tree.
	/// </summary>
	public class XmlInstructionParser
	{
		private const string HEADER = "#ConfigManager.Net#";

		/// <summary>
		/// Parses the xml document for instructions and returns the list of instructions
		/// found. The xmlDoc is modified using the data from the properties dicitionary.
		/// </summary>
		/// <param name="xmlDoc">Xml document to parse</param>
		/// <param name="properties">Dictionary to replace $Properties</param>
		/// <returns>List of XmlInstruction</returns>
		public static XmlInstruction[] Parse(XmlDocument xmlDoc, IDictionary<String, String> properties)
		{
			List<XmlInstruction> instructions = new List<XmlInstruction>();
			// Comments come back in document order, which lets an open or end section pair nest
			// like brackets.
			XmlNodeList comments = xmlDoc.SelectNodes("//comment()");

			Instructions.OpenSectionInstruction parentInstruction = null;

			foreach (XmlNode comment in comments)
			{
				string instructionFull = comment.Value.Trim();

				// The header match ignores case, so any casing of the header is accepted.
				if (!instructionFull.StartsWith(HEADER, true, CultureInfo.CurrentCulture))
					continue;

				// Case-insensitive; only the leading header is removed.
				instructionFull = Regex.Replace(instructionFull, "^" + HEADER, "", RegexOptions.IgnoreCase).Trim();

				// Placeholders of the form $(key) are matched without regard to case; each value
				// is inserted as written ($ escaped for the replacement), and a value that contains
				// another placeholder may be expanded again by a later key.
				foreach (String key in properties.Keys)
					instructionFull = Regex.Replace(instructionFull, Regex.Escape("$(" + key + ")"), properties[key].Replace("$", "$$"), RegexOptions.IgnoreCase);

				// The name ends at the first space or newline, for example "SETVALUE xpath=..."
				// gives "SETVALUE". A name with nothing after it is the whole text.
				String instructionName = Regex.Replace(instructionFull,"\n"," ").Split(' ')[0];
				instructionName = instructionName.Trim().ToUpper();
				String instructionData = Regex.Replace(instructionFull, "^" + instructionName, "", RegexOptions.IgnoreCase).Trim();

				XmlInstruction instruction;
				switch (instructionName)
				{
					case "ENDOPENSECTION":
						// Closes the innermost open section and returns to its parent; an end
						// comment with no open section throws here.
						parentInstruction.EndNode = comment;
						parentInstruction = (Instructions.OpenSectionInstruction)parentInstruction.ParentInstruction;
						continue;
					case "EMBEDDEDSECTION":
						// The first line holds the parameters and the remaining lines form the XML
						// fragment.
						String[] instData = Regex.Split(instructionData, "\r?\n");
						instruction = new Instructions.EmbeddedSectionInstruction(xmlDoc, comment, ParseParameters(instData[0]));
						StringBuilder sb = new StringBuilder();
						for (int j = 1; j < instData.Length; j++)
							sb.AppendLine(instData[j]);
						((Instructions.EmbeddedSectionInstruction)instruction).Data = sb.ToString();
						break;
					case "EXTERNALSECTION":
						instruction = new Instructions.ExternalSectionInstruction(xmlDoc, comment, ParseParameters(instructionData));
						break;
					case "OPENSECTION":
						instruction = new Instructions.OpenSectionInstruction(xmlDoc, comment, ParseParameters(instructionData));
						break;
					case "SETVALUE":
						instruction = new Instructions.SetValueInstruction(xmlDoc, comment, ParseParameters(instructionData));
						break;
					default:
						throw new ParsingException(String.Format(ResourceStrings.InvalidInstructionName, instructionName));
				}

				// Nested instructions are run by their section, not by the caller.
				if (parentInstruction != null)
				{
					parentInstruction.ChildInstructions.Add(instruction);
					instruction.ParentInstruction = parentInstruction;
				}
				else
					instructions.Add(instruction);

				if (instruction is Instructions.OpenSectionInstruction)
					parentInstruction = (Instructions.OpenSectionInstruction)instruction;
			}

			return instructions.ToArray();
		}

		/// <summary>
		/// Parses all the parameters (delimited by equals signs, having their values between quotes, within
		/// a scope) and builds a dictionary out of them.
		/// </summary>
		/// <param name="instHeader">String holding the parameters.</param>
		/// <returns>Dictionary of parameters based on the instHeader.</returns>
		private static IDictionary<String, String> ParseParameters(string instHeader)
		{
			// Matches name="value" pairs; values are cut at the next quote, so a value cannot
			// contain a quote. A repeated name makes Add throw.
			string regExp = string.Format("(?<name>.*?)={0}(?<val>.*?){0}", Regex.Escape("\""));
			MatchCollection mc = Regex.Matches(instHeader, regExp);
			IDictionary<String, String> parameters = new Dictionary<String, String>();
			foreach (Match m in mc)
				parameters.Add(m.Groups["name"].Value.Trim(), m.Groups["val"].Value);

			return parameters;
		}
	}
}
