/*
 * When its condition holds, inserts the XML text held in Data directly after its own comment node,
 * then removes that comment through the base Run.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace ConfigManager.Core.Instructions
{
	public class EmbeddedSectionInstruction : XmlInstruction
	{
		private String _data;

		public String Data
		{
			get { return _data; }
			set { _data = value; }
		}

		public EmbeddedSectionInstruction(XmlDocument xmlDoc, XmlNode node, IDictionary<String, String> parameters)
			: base(xmlDoc, node, parameters)
		{

		}

		public override void Run()
		{
			if (PassesConditions())
				InsertXmlFragment(Data, Node, XmlDoc);
			base.Run();
		}
	}
}
