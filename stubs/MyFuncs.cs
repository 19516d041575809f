// Stand-in for the maker's helper library jalrevik (served by no registry): only the members
// the program calls, written from its callers. Files are read and written as UTF-8 lines.
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace jalrevik
{
	public class MyFuncs
	{
		public static bool list_to_file(String path, List<String> data)
		{
			return list_to_file(path, data, FileMode.Create);
		}
		
		public static bool list_to_file(String path, List<String> data, FileMode mode)
		{
			try {
				using (var writer = new StreamWriter(new FileStream(path, mode, FileAccess.Write), new UTF8Encoding(false))) {
					foreach (String line in data) {
						writer.WriteLine(line);
					}
				}
				return true;
			} catch (Exception) {
				return false;
			}
		}
		
		public static bool file_to_list(String path, ref List<String> data)
		{
			try {
				data.Clear();
				data.AddRange(File.ReadAllLines(path, Encoding.UTF8));
				return true;
			} catch (Exception) {
				return false;
			}
		}
	}
}
