/*
 * Checks Checker against the portal data the Portal base class writes: the version lookup, the
 * per-login counts and their required login, and the message and log entry left when the portal
 * cannot be reached.
 */
using System;
using System.IO;
using System.Net;
using Xunit;

namespace MessageBeeper.Tests
{
	public class CheckerTests : Portal
	{
		[Fact]
		public void NewerVersionGivesItsDataAndTheSameVersionNone()
		{
			var checker = new Checker();
			// The base class starts the data at version 3.3, which is not newer, so the lookup
			// yields null.
			Assert.Null(checker.getNewVersionData());
			
			WriteData("3.4", 0, 0);
			var data = checker.getNewVersionData();
			
			Assert.Equal("3.4", data.Version);
			Assert.Equal("Перша зміна\nДруга зміна", data.Changes);
			Assert.Equal("http://records-hub.example/download.zip", data.Link);
		}
		
		[Fact]
		public void CheckGivesTheLoginsCountsAndNeedsALogin()
		{
			var checker = new Checker();
			var e = Assert.Throws<Exception>(() => checker.doCheck());
			Assert.Equal("Необхідно увести логін!", e.Message);
			
			WriteData("3.3", 2, 5);
			checker.Login = "kyiv_rda";
			var result = checker.doCheck();
			
			Assert.Equal(2, result.FeedbackCount);
			Assert.Equal(5, result.SocialCount);
			
			// This login's request holds '+' in its base64, which a query string reads as a space.
			checker.Login = "полтава";
			Assert.Equal(2, checker.doCheck().FeedbackCount);
		}
		
		[Fact]
		public void UnreachablePortalGivesItsMessageAndALogEntry()
		{
			// The proxy points at a port with no listener, so every request fails.
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + FreePort());
			File.Delete(MainFuncs.getLogsPath());
			var checker = new Checker();
			checker.Login = "kyiv_rda";
			
			var e = Assert.Throws<Exception>(() => checker.checkLogin());
			
			Assert.Equal("Помилка отримання даних від сайту!", e.Message);
			// The log entry begins with a dd.MM.yyyy HH:mm:ss stamp, then a tab and the exception
			// type.
			Assert.Matches(@"^\d\d\.\d\d\.\d{4} \d\d:\d\d:\d\d\tSystem\.Net\.WebException", File.ReadAllText(MainFuncs.getLogsPath()));
		}
	}
}
