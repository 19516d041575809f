using System;

namespace MessageBeeper
{
	/// <summary>
	/// A newer server version, its change list with line breaks restored, and its download link.
	/// </summary>
	public class NewVersionData
	{
		private string version;
		public string Version {get{return version;}set{version = value;}}
		
		private string changes;
		public string Changes {get{return changes;}set{changes = value;}}
		
		private string link;
		public string Link {get{return link;}set{link = value;}}
		
		public NewVersionData(string version, string changes, string link)
		{
			this.version = version;
			this.changes = changes;
			this.link = link;
		}
	}
}
