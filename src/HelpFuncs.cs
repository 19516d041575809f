/*
 * Appends exceptions to the log file named by MainFuncs.getLogsPath, one timestamped record per
 * call.
 */
using System;
using System.IO;
using System.Collections.Generic;
using jalrevik;

namespace MessageBeeper
{
	/** 
	 * Загальний клас помічника
	 */
	public class HelpFuncs
	{
		public  HelpFuncs()
		{ }
		
		public static void logException(Exception ex)
		{
			var lPath = MainFuncs.getLogsPath();
			var datePart = System.DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
			var fileData = new List<String>();
			fileData.Add(datePart 
				+ "\t" 
				+ ex.ToString());
			// A separate "\n" item follows each record as a spacer between entries.
			fileData.Add("\n");
			MyFuncs.list_to_file(lPath, fileData, FileMode.Append);
		}
	}
}
