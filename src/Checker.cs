using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;

namespace MessageBeeper
{
	/// <summary>
	/// Client for the portal's checkMessage endpoint: update check, login lookup and new-message
	/// counts.
	/// </summary>
	public class Checker
	{
		private string requestAddr = "http://portal.example/admin-m/chat/checkMessage.php";
		
		private string version = "3.3";
		public string Version {get{return version;}}
		
		private UserType userType = UserType.NULL;
		public UserType UserType{get{return userType;}}
		
		private string login = "";
		public string Login {get{return login;}set{login = value;}}
		
		public NewVersionData getNewVersionData(){
			bool doCheck = checkConnection();
			
			if (!doCheck)
				return null;
			
			Dictionary<string, string> hash = new Dictionary<string, string>(2);
			
			hash.Add("version", this.version);
			hash.Add("type", "getActualVersion");
			string field = ExtProtocol.encode(hash);
			
			string request = requestAddr+"?data="+Uri.EscapeDataString(field);

			Dictionary<string, string> responceData = parsedResponce(request);
			
			string curVersion = ExtProtocol.getValue(responceData, "version");
			
			// Versions compare as hundredths, so "3.3" becomes 330 while "3.10" parses as 3.1 and
			// becomes 310; checked makes oversized values throw.
			int version = checked((int)Math.Round(Double.Parse(this.version, CultureInfo.InvariantCulture)*100));
			int serverVersion = checked((int)Math.Round(Double.Parse(curVersion, CultureInfo.InvariantCulture)*100));
			
			// Only a strictly higher server version returns data; an equal or lower one returns
			// null.
			doCheck = serverVersion > version;
			
			if (doCheck) {
				string link = ExtProtocol.getValue(responceData, "downloadLink");
				string changes = ExtProtocol.getValue(responceData, "changes");
				// "%%C" in the change list becomes a line break for display on the form.
				changes = changes.Replace("%%C", "\n");
				
				return new NewVersionData(curVersion, changes, link);
			}
			
			return null;
		}
		
		public bool checkLogin()
		{
			// An empty login returns false without a request, whereas doCheck throws for it.
			if (login == "")
				return false;
			
			bool checkConn = checkConnection();
			if (!checkConn)
				throw new Exception("Відсутній зв'язок з мережею Інтернет!");
			
			Dictionary<string, string> hash = new Dictionary<string, string>(3);
			hash.Add("version", version);
			hash.Add("type", "getLoginInfo");
			hash.Add("login", login);
			string field = ExtProtocol.encode(hash);
			
			string request = requestAddr+"?data="+Uri.EscapeDataString(field);
			
			Dictionary<string, string> responceData = parsedResponce(request);
			
			// Reset first so a missing or unknown type string leaves NULL instead of the previous
			// login's type.
			userType = UserType.NULL;
			string sUserType = ExtProtocol.getValue(responceData, "userType").ToLower();
			
			if (sUserType != "") {
				if (sUserType == "rda" || sUserType == "trud")
					userType = UserType.RDA_TRUD;
				else if (sUserType == "superuser" || sUserType == "admin" || sUserType == "user")
					userType = UserType.SUPER_USER;
				else if (sUserType == "human" || sUserType == "org")
					userType = UserType.HUMAN;
			}
			
			// The user type is set even when the login is not found; only the exact string "true"
			// counts as found.
			if (ExtProtocol.getValue(responceData, "userFound") == "true") {
				return true;
			}
			
			return false;
		}
		
		public CheckResult doCheck()
		{
			bool doCheck = login != "";
			if (!doCheck)
				throw new Exception("Необхідно увести логін!");
			
			doCheck = checkConnection();
			if (!doCheck)
				throw new Exception("Відсутній зв'язок з мережею Інтернет!");
			
			Dictionary<string, string> hash = new Dictionary<string, string>(3);
			
			hash.Add("version", version);
			hash.Add("type", "getNewFeedbackAndSocial");
			hash.Add("login", login);
			
			string field = ExtProtocol.encode(hash);
			string request = requestAddr+"?data="+Uri.EscapeDataString(field);

			Dictionary<string, string> responceData = parsedResponce(request);
			
			string feedback = ExtProtocol.getValue(responceData, "newFeedMessageCnt");
			string social = ExtProtocol.getValue(responceData, "newSocialMessageCnt");
			
			CheckResult checkResult = new CheckResult();
			
			// Non-numeric count text makes Convert.ToInt32 throw a FormatException.
			checkResult.FeedbackCount = Convert.ToInt32(feedback);
			checkResult.SocialCount = Convert.ToInt32(social);
			
			return checkResult;
		}
		
		private Dictionary<string, string> parsedResponce(string url)
		{
			string res = requestResponse(url);
			
			return ExtProtocol.decode(res);
		}
		
		private string requestResponse(string url)
		{
			WebClient webClient = new WebClient();
			// Every request carries the login and client version in the user-agent header.
			webClient.Headers.Add("user-agent", "Mozilla/4.0 (.NET CLR 2.0.3705; Login: "+login+", version: "+version+")");
			Stream requestStream = null;
			
			try{
				requestStream = webClient.OpenRead(url);
				StreamReader sr = new StreamReader(requestStream);
				
				string pageText = sr.ReadToEnd();
				
				requestStream.Close();
				
				// Line breaks are stripped so ExtProtocol.decode always receives the response as
				// one line.
				pageText = pageText.Replace("\r", "").Replace("\n", "");
				
				sr.Close();
				
				return pageText;
			}
			catch (Exception e){
				// The caught exception is logged, then replaced by a generic message meant for the
				// user.
				HelpFuncs.logException(e);
				throw new Exception("Помилка отримання даних від сайту!");
			}
			finally {
				// Also closes the stream when reading fails before the explicit Close above.
				if (requestStream != null)
					requestStream.Close();
				webClient.Dispose();
			}
		}
		
		private static bool checkConnection()
		{
			return true;
		}
	}
}
