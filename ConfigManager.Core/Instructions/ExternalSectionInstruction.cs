/*
 * When its condition holds, reads XML from the file named by the required "source" parameter and
 * inserts it after its comment node. An optional "xpath" parameter picks which nodes of that file
 * are copied; without it, the whole file text is inserted. The base Run then removes the comment.
 */
using System;

using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ConfigManager.Core.Instructions
{
	public class ExternalSectionInstruction : XmlInstruction
	{
		private String _source;
		private String _xpath;

		public String Source
		{
			get { return _source; }
			set { _source = value; }
		}

		public String XPath
		{
			get { return _xpath; }
			set { _xpath = value; }
		}

		public ExternalSectionInstruction(XmlDocument xmlDoc, XmlNode node, IDictionary<String, String> parameters)
			: base(xmlDoc, node, parameters)
		{
			if (!parameters.ContainsKey("source"))
				throw new ArgumentException(String.Format(ResourceStrings.MissingParameter, "source"));

			Source = parameters["source"];
			if (parameters.ContainsKey("xpath"))
				XPath = parameters["xpath"];
		}

		public override void Run()
		{
			if (PassesConditions())
			{
				// Open the external file up and read the xml into the document.
				if (String.IsNullOrEmpty(_xpath))
				{
					using (StreamReader r = new StreamReader(Source))
						InsertXmlFragment(r.ReadToEnd(), Node,XmlDoc);
				}
				else
				{
					XmlDocument doc = new XmlDocument();
					doc.XmlResolver = null;
					doc.Load(_source);
					XmlNodeList nodes = doc.SelectNodes(XPath);
					// Each node is inserted directly after the comment, so walking backwards keeps
					// the selected nodes in their source order.
					for (int x = nodes.Count - 1; x >= 0; x--)
						InsertXmlFragment(nodes[x].OuterXml, Node, XmlDoc);
				}
			}

			base.Run();
		}
	}
}
