/*
 * Rewrites an XML configuration file in place from default properties plus command-line overrides.
 * The first argument is either a switch, matched case-insensitively, or the file path, and the
 * remaining arguments override defaults key by key. The file is read whole, transformed by the
 * generator, then written back to the same path, and any exception prints its message and the
 * usage text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ConfigManager.Core;

namespace ConfigManager.Console
{
    class ConsoleDriver
    {
        public static void Main(string[] args)
        {
            try
            {
                if (args.Length == 0)
                    throw new CommandLineArgsException(ResourceCommandLineStrings.NoConfigFileProvided);
                else
                    if (args[0].ToUpper() == "--HELP")
                        System.Console.Out.WriteLine(ResourceCommandLineStrings.Usage);
                    else
                        if (args[0].ToUpper() == "--PROPERTIES")
                            PrintProperties();
                        else
                        {
                            IDictionary<string, string> config = new Dictionary<string, string>();
                            // Defaults load first so overrides can follow and replace them.
                            DefaultProperties.Load(config);

                            // Starts at index 1 because index 0 holds the file path; a repeated
                            // key keeps its last value.
                            for (int i = 1; i < args.Length; i++)
                            {
                                string key = null;
                                string value = null;

                                if (!Interpreter.TrySplitKeyPair(args[i], ref key, ref value))
                                    throw new CommandLineArgsException(ResourceCommandLineStrings.InvalidFormat);
                                else
                                    config[key] = value;
                            }

                            XmlConfigGenerator generator = new XmlConfigGenerator(config);

                            string xmlConfig = null;

                            // The reader is disposed before the writer opens, so the same path can
                            // be read and then overwritten.
                            using (StreamReader input = new StreamReader(args[0]))
                                xmlConfig = input.ReadToEnd();

                            xmlConfig = generator.GenerateConfiguration(xmlConfig);

                            // Opening the writer truncates the file, so if generation throws
                            // above, the original file stays untouched.
                            using (StreamWriter output = new StreamWriter(args[0]))
                                output.Write(xmlConfig);
                        }
            }
            catch (Exception e)
            {
                // Usage follows every caught error, including a missing file or a failed
                // generation, not only bad arguments.
                System.Console.Error.WriteLine(e.Message);
                System.Console.Out.WriteLine(ResourceCommandLineStrings.Usage);
            }
        }

        public static void PrintProperties()
        {
            IDictionary<string, string> config = new Dictionary<string, string>();
            DefaultProperties.Load(config);

            foreach (string key in config.Keys)
                System.Console.Out.WriteLine(key + "=" + config[key]);
        }
    }
}
