/*
 * Runs an EmbeddedSectionInstruction built from the first comment in a test XML file, with an
 * empty parameter dictionary and a snippet passed through Data, then checks the document was
 * changed in place.
 */
using System;
using System.Collections.Generic;
using ConfigManager.Core;
using System.Xml;
using ConfigManager.Core.Instructions;
using NUnit.Framework;

namespace ConfigManager.Tests.Instructions
{
    /// <summary>
    /// Test fixture which tests configuration instructions.
    /// </summary>
    [TestFixture]
    public class EmbeddedSectionTests
    {
        [Test]
        public void RunTest()
        {
            XmlDocument document = new XmlDocument();
            document.Load(@"instructions/EmbeddedSection1.xml");

            // Execute instruction
            XmlNode node = document.SelectNodes("//comment()")[0];
            string data = "<newNode />";
            EmbeddedSectionInstruction instruction = new EmbeddedSectionInstruction(document, node, new Dictionary<string, string>());
            instruction.Data = data;
            instruction.Run();

            // The snippet must end up as a direct child of /root, and the count of zero means no
            // comment of any kind may remain.
            Assert.IsNotNull(document.SelectSingleNode("/root/newNode"), "Embedded Section Instruction was not processed");
            Assert.AreEqual(0, document.SelectNodes("//comment()").Count, "Embedded Section Instruction was not removed.");
        }
    }
}
