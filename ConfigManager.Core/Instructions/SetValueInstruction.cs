/*
 * When the condition holds, sets the text of the first node that the required "xpath" parameter
 * matches anywhere in the document to the required "value" parameter, then removes its own
 * comment.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;

namespace ConfigManager.Core.Instructions
{
	public class SetValueInstruction : XmlInstruction
	{
		private string _xpath;
		private string _value;

		public string XPath
		{
			get { return _xpath; }
			set { _xpath = value; }
		}

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public SetValueInstruction(XmlDocument xmlDoc, XmlNode node, IDictionary<String, String> parameters)
			: base(xmlDoc, node, parameters)
		{
			if (!parameters.ContainsKey("xpath"))
				throw new ArgumentException(String.Format(ResourceStrings.MissingParameter, "xpath"));
			if (!parameters.ContainsKey("value"))
				throw new ArgumentException(String.Format(ResourceStrings.MissingParameter, "value"));

			XPath = parameters["xpath"];
			Value = parameters["value"];
		}

		public override void Run()
		{
			if (PassesConditions())
			{
				XmlNode node = XmlDoc.SelectSingleNode(_xpath);
				// A missing match is not an error and leaves the document unchanged; InnerText
				// replaces any child elements of the match with plain text.
				if (node != null)
					node.InnerText = _value;
			}

			base.Run();
		}
	}
}
