/*
 * Fills a caller-supplied dictionary with machine, user and OS details plus every process
 * environment variable, each under a key starting "Environment.", so templates can use them as
 * $(key) placeholders.
 */
using System;

using System.Collections.Generic;
using System.Collections;

namespace ConfigManager.Core
{
	public class DefaultProperties
	{
		/// <summary>
		/// Loads the specified properties dictionary with all our default properties.
		/// </summary>
		/// <param name="properties"></param>
		public static void Load(IDictionary<String, String> properties)
		{
			// Add throws on a key that is already present, so the dictionary passed in must not
			// hold any of these names yet.
			properties.Add("Environment.CurrentDirectory", Environment.CurrentDirectory);
			properties.Add("Environment.MachineName", Environment.MachineName);
			properties.Add("Environment.OSVersion", Environment.OSVersion.VersionString);
			properties.Add("Environment.SystemDirectory", Environment.SystemDirectory);
			properties.Add("Environment.UserDomainName", Environment.UserDomainName);
			properties.Add("Environment.UserName", Environment.UserName);

			foreach (String key in Environment.GetEnvironmentVariables().Keys)
				properties.Add("Environment.Variable." + key,
					Environment.GetEnvironmentVariables()[key].ToString());
		}
	}
}
