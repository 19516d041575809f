/*
 * Converts a string-to-string dictionary to and from base64 text that holds UTF-8 key:value pairs,
 * each ended by a semicolon, with colons and semicolons inside keys and values escaped as %%A and
 * %%B. encode escapes, joins and base64-encodes; decode undoes those steps in reverse order;
 * getValue reads one entry and falls back to an empty string.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Net.Sockets;
using System.Collections.Generic;

namespace MessageBeeper
{
	/**
	 * Class that encode and decode things in/out base64
	 * Клас, що робить операції енкодування та перекодування в/із base64
	 */
	public class ExtProtocol
	{
				/**
		 * From base64 to Dictionary<string,string
		 */	
		public static Dictionary<string,string> decode(String base64Input) {
			// Whitespace-only input throws here, outside the try, so it is not logged.
			if (base64Input.Trim().Length == 0) {
				throw new Exception("Помилка отримання даних. Дані відсутні.");
			}
			try {
				Dictionary<string,string> reply = new Dictionary<string,string>();
				byte[] encodedDataAsBytes = System.Convert.FromBase64String(base64Input);
				String recoded = System.Text.Encoding.UTF8.GetString(encodedDataAsBytes);
				String[] items = recoded.Split(';');
				foreach (String item in items) {
					String pair = item.Trim();
					if (pair.Length == 0) {
						continue;
					}
					// %%B is undone before the colon split because a restored semicolon is plain
					// text now; %%A is undone only after the split, so an escaped colon never adds
					// a part.
					pair = pair.Replace("%%B",";");
					String[] actual_pair = pair.Split(':');
					// Pairs without exactly one colon are skipped, e.g. "a:b:c" gives three parts
					// and is dropped.
					if (actual_pair.Length != 2) {
						continue;
					}
					actual_pair[0] = actual_pair[0].Replace("%%A",":").Trim();
					actual_pair[1] = actual_pair[1].Replace("%%A",":").Trim();
					// Add throws on a repeated key, even one that only matches after trimming, and
					// the catch turns that into the generic decoding error.
					reply.Add(actual_pair[0],actual_pair[1]);
				}							
				return reply;
			} catch (Exception e) {
				HelpFuncs.logException(e);
				throw new Exception("Помилка декодування даних");
			}
		}
		
		public static String encode(Dictionary<String,String> map) {
			var recoded = new StringBuilder();
			foreach(KeyValuePair<String,String> entry in map) {
				String key = entry.Key.Trim();
				key = key.Replace(":","%%A");
				key = key.Replace(";","%%B");
				String value = entry.Value.Trim();
				value = value.Replace(":","%%A");
				value = value.Replace(";","%%B");
				// Example: key "x:y" with value "1;2" is written as "x%%Ay:1%%B2;".
				recoded.Append(key).Append(':').Append(value).Append(';');
			}
			byte[] encodedDataAsBytes = System.Text.Encoding.UTF8.GetBytes(recoded.ToString());
			return System.Convert.ToBase64String(encodedDataAsBytes);
		}
		
		/// <summary>
		/// A null map, a missing key or a null stored value each give an empty string.
		/// </summary>
		public static String getValue(Dictionary<String,String> map, String key) {
			if (map == null) {
				return "";
			}
			String reply = "";
			map.TryGetValue(key, out reply);
			if (reply == null) {
				reply = "";
			}
		    return reply;
		}
	}
}
