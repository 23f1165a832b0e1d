using System;

using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace ConfigManager.Core
{
	/// <summary>
	/// Base for every template instruction; Node is the instruction comment itself, which Run
	/// always removes once the instruction has executed.
	/// </summary>
	public class XmlInstruction
	{
		private XmlDocument _xmlDoc;
		private XmlNode _node;
		private String _condition;

		protected XmlDocument XmlDoc
		{
			get { return _xmlDoc; }
			set { _xmlDoc = value; }
		}

		public XmlNode Node
		{
			get { return _node; }
			set { _node = value; }
		}

		public String Condition
		{
			get { return _condition; }
			set { _condition = value; }
		}

		public XmlInstruction ParentInstruction
		{
			get { return _parentInstruction; }
			set { _parentInstruction = value; }
		}

		private XmlInstruction _parentInstruction = null;

		/// <summary>
		/// Only a "condition" parameter is read here; subclasses read their own keys from the same
		/// dictionary.
		/// </summary>
		protected XmlInstruction(XmlDocument xmlDoc, XmlNode node, IDictionary<String, String> parameters)
		{
			if (xmlDoc == null) throw new ArgumentNullException("xmlDoc");
			if (node == null) throw new ArgumentNullException("node");
			if (parameters == null) throw new ArgumentNullException("parameters");

			XmlDoc = xmlDoc;
			Node = node;

			if (parameters.ContainsKey("condition"))
				Condition = parameters["condition"];
		}

		/// <summary>
		/// Executes the instruction
		/// </summary>
		public virtual void Run()
		{
			// Removes the instruction comment so it does not appear in the generated output.
			DeleteNode(Node);
		}

		/// <summary>
		/// Checks whether the condition expressions evaluates to true or false.
		/// </summary>
		/// <returns></returns>
		protected bool PassesConditions()
		{
			// A missing or empty condition means the instruction always applies.
			if (String.IsNullOrEmpty(Condition))
				return true;

			return Interpreter.Eval(Condition);
		}

		/// <summary>
		/// Inserts the specified xml fragment at the specified location.
		/// </summary>
		/// <param name="xmlData">Xml fragment to insert.</param>
		/// <param name="location">Xml element to insert after.</param>
		/// <param name="xmlDoc">Xml document to append to.</param>
		protected void InsertXmlFragment(string xmlData, XmlNode location, XmlDocument xmlDoc)
		{
			// A fragment may hold several sibling elements; all of them are inserted after
			// location, keeping their order.
			XmlDocumentFragment frag = xmlDoc.CreateDocumentFragment();
			frag.InnerXml = xmlData;
			location.ParentNode.InsertAfter(frag, location);
		}

		/// <summary>
		/// Deletes the specified node.
		/// </summary>
		/// <param name="node">Node to delete.</param>
		protected void DeleteNode(XmlNode node)
		{
			// Throws if the node has already been detached, because ParentNode is then null.
			node.ParentNode.RemoveChild(node);
		}
	}
}
