/*
 * Serves as the command-line entry point for the installer's finalization step. It lower-cases and
 * logs the arguments, then dispatches on the first matching switch among /uninstall, /install,
 * /removeplugin and /addplugin to AddinHelper. Every exception is logged, and the process always
 * exits with code 0.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Shared.Helpers;

namespace InstallFinalize
{
	internal class Program
	{
		private static void Main(string[] args)
		{
			try
			{
				// Lower-casing makes the switches case-insensitive, but it also lower-cases values
				// read through GetParamValue, such as file paths.
				var processedArgs = args.Select(x => x.ToLower());
				InstallLogger.Log(Shared.Constants.ProductInfo.FriendlyName);
				InstallLogger.Log($"{Process.GetCurrentProcess().MainModule.FileName} {String.Join(" ", args)}");

				if (processedArgs.Contains("/uninstall"))
				{
					AddinHelper.Uninstall();

					// After the registry entries are removed, this launches the program named by
					// /uninstallfilename:<path>, but only if that file exists.
					var uninstallFileName = GetParamValue(processedArgs, "uninstallfilename");
					if ((uninstallFileName != null) && File.Exists(uninstallFileName))
					{
						Process.Start(uninstallFileName);
					}
				}
				else if (processedArgs.Contains("/install"))
				{
					InstallLogger.Log($"Installer file name: \"{GetParamValue(processedArgs, "setupfilename")}\"");
					AddinHelper.Install();
					AddinHelper.RemoveFromDisabledItems();
				}
				else if (processedArgs.Contains("/removeplugin"))
				{
					AddinHelper.Uninstall();
				}
				else if (processedArgs.Contains("/addplugin"))
				{
					// Only the current user's hive is touched here, unlike /install, which writes
					// both hives.
					AddinHelper.Install(Registry.CurrentUser);
					AddinHelper.RemoveFromDisabledItems(Registry.CurrentUser);
				}
			}
			catch(Exception ex)
			{
				InstallLogger.Log(ex);
			}

			// The blank log line separates this run from the next one in the log.
			InstallLogger.Log("");
			Environment.Exit(0);
		}

		/// <summary>
		/// Returns the text after "/name:" from the first argument that starts with it, or null if
		/// none does. For example, "/setupfilename:c:\setup.exe" gives "c:\setup.exe". paramName
		/// must be lower-case because the arguments already are.
		/// </summary>
		private static string GetParamValue(IEnumerable<string> processedArgs, string paramName)
		{
			string result = null;
			var paramString = $"/{paramName}:";
			var paramArg = processedArgs.FirstOrDefault(x => x.StartsWith(paramString));
			if (paramArg != null)
			{
				result = paramArg.Substring(paramString.Length);
			}

			return result;
		}
	}
}
