/*
 * Builds the paths of the login settings file and the log file in the user's application-data
 * folder, and reads back the saved login.
 */
using System;
using System.IO;
using System.Collections.Generic;
using jalrevik;

namespace MessageBeeper
{
	public class MainFuncs
	{
		public MainFuncs()
		{ }

		public static String getSettingsPath() {
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
			                                             "reminder_login.txt");
		}		
		
		public static String getLogsPath() {
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
			                    "reminder_logs.txt");
		}
		
		/// <summary>
		/// Returns the trimmed first line of the settings file, or an empty string when
		/// file_to_list reports failure or yields no lines.
		/// </summary>
		public static String readLogin() {
			var data = new List<String>(1);
			if (MyFuncs.file_to_list(getSettingsPath(), ref data))
			{
				if (data.Count >= 1)
				{
					return data[0].Trim();
				}
			}
			return "";
		}		
		
	}
}
