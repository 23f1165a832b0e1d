/*
 * Turns a template XML string into the output configuration. It parses the text, lets
 * XmlInstructionParser expand property placeholders and build the instruction list, and runs each
 * top-level instruction in order. It then writes the document back out as indented UTF-8 text.
 */
using System;

using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace ConfigManager.Core
{
	public class XmlConfigGenerator
	{
		public IDictionary<String, String> PropertiesDictionary
		{
			get { return _properties; }
			set { _properties = value; }
		}

		private IDictionary<String, String> _properties = new Dictionary<String, String>();

		public XmlConfigGenerator()
		{
		}

		public XmlConfigGenerator(IDictionary<String, String> properties)
		{
			_properties = properties;
		}

		public string GenerateConfiguration(string template)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, external DTDs and entities named in the template are not fetched.
			doc.XmlResolver = null;
			doc.LoadXml(template);

			XmlInstruction[] instructions = XmlInstructionParser.Parse(doc,_properties);

			foreach (XmlInstruction i in instructions)
				i.Run();

			MemoryStream ms = new MemoryStream();
			XmlTextWriter writer = new XmlTextWriter(ms, Encoding.UTF8);
			writer.Formatting = Formatting.Indented;
			doc.WriteTo(writer);

			writer.Flush();
			ms.Flush();

			return Encoding.UTF8.GetString(ms.ToArray());
		}
	}
}
