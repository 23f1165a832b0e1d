/*
 * Runs an ExternalSectionInstruction built from the first comment in a test XML file, with its
 * source parameter naming a fragment file, and checks that Run changed the loaded document.
 */
using System.Collections.Generic;
using System.Xml;
using ConfigManager.Core.Instructions;
using NUnit.Framework;

namespace ConfigManager.Tests.Instructions
{
    /// <summary>
    /// Test fixture which tests configuration instructions.
    /// </summary>
    [TestFixture]
    public class ExternalSectionTests
    {
        [Test]
        public void EmbedExternalFile()
        {
            XmlDocument document = new XmlDocument();
            document.Load(@"instructions/ExternalSection1.xml");

            // Execute instruction
            XmlNode node = document.SelectNodes("//comment()")[0];
            IDictionary<string, string> parameters = new Dictionary<string, string>();
            // The path is relative, so like the Load call above it resolves against the test run's
            // current directory.
            parameters.Add("source", @"instructions/ExternalSectionFragment.xml");

            ExternalSectionInstruction instruction = new ExternalSectionInstruction(document, node, parameters);
            instruction.Run();

            Assert.IsNotNull(document.SelectSingleNode("/root/external/externalNode"));
        }
    }
}
