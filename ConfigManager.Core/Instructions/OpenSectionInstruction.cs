/*
 * Brackets the nodes between its comment and a matching end comment. When the condition holds, its
 * nested instructions run; otherwise every sibling between the two comments is removed. Both
 * comments are then deleted, so EndNode must be set before Run.
 */
using System;

using System.Collections.Generic;
using System.Xml;

namespace ConfigManager.Core.Instructions
{
	public class OpenSectionInstruction : XmlInstruction
	{
		private XmlNode _endNode;

		public XmlNode EndNode
		{
			get { return _endNode; }
			set { _endNode = value; }
		}

		public List<XmlInstruction> ChildInstructions
		{
			get { return _childInstructions; }
			set { _childInstructions = value; }
		}

		private List<XmlInstruction> _childInstructions = new List<XmlInstruction>();

		public OpenSectionInstruction(XmlDocument xmlDoc, XmlNode node, IDictionary<String, String> parameters)
			: base(xmlDoc, node, parameters)
		{

		}

		public override void Run()
		{
			if (PassesConditions())
			{
				foreach (XmlInstruction i in ChildInstructions)
					i.Run();
			}
			else
			{
				bool endNodeFound = false;
				XmlNodeList siblings = Node.ParentNode.ChildNodes;
				// Walks from the last sibling so that removals leave lower indexes valid; nodes
				// after EndNode are skipped, and deletion stops at Node.
				for (int j = siblings.Count - 1; j >= 0; j--)
				{
					if (!endNodeFound)
					{
						if (siblings[j] == EndNode)
							endNodeFound = true;
					}
					else
					{
						if (siblings[j] == Node)
							break;

						DeleteNode(siblings[j]);
					}
				}
			}

			DeleteNode(EndNode);
			base.Run();
		}
	}
}
