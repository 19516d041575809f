using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace MessageBeeper.Tests
{
	/// <summary>
	/// Starts the portal stand-in (stubs/portal.py) on its own data file and routes the
	/// program's requests to it through the proxy setting, as the README's start command does.
	/// </summary>
	public class Portal : TestEnv, IDisposable
	{
		private readonly Process process;
		private readonly string dataFile = Path.GetTempFileName();
		
		public Portal()
		{
			WriteData("3.3", 0, 0);
			var port = FreePort();
			process = Process.Start(new ProcessStartInfo("python3", "portal.py " + port + " \"" + dataFile + "\"") {
				UseShellExecute = false,
				WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
			});
			for (int i = 0; i < 100 && !Accepts(port); i++) {
				Thread.Sleep(100);
			}
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
			File.Delete(MainFuncs.getSettingsPath());
		}
		
		/// <summary>Writes the stand-in's data: one user of each type and the Cyrillic полтава, of type rda; feedback counts go to kyiv_rda, полтава and reader, social counts to kyiv_rda, полтава and central.</summary>
		public void WriteData(string version, int feedback, int social)
		{
			File.WriteAllText(dataFile,
				"version=" + version + "\n"
				+ "downloadLink=http://records-hub.example/download.zip\n"
				+ "changes=Перша зміна\nchanges=Друга зміна\n"
				+ "user=kyiv_rda rda " + feedback + " " + social + "\n"
				+ "user=полтава rda " + feedback + " " + social + "\n"
				+ "user=central admin 0 " + social + "\n"
				+ "user=reader org " + feedback + " 0\n");
		}
		
		public static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
		
		private static bool Accepts(int port)
		{
			try {
				using (var client = new TcpClient("127.0.0.1", port)) {
					return true;
				}
			} catch (SocketException) {
				return false;
			}
		}
		
		/// <summary>Calls a private method of the program, as its own events do.</summary>
		public static object Call(object target, string name, params object[] args)
		{
			try {
				return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
			} catch (TargetInvocationException e) {
				throw e.InnerException;
			}
		}
		
		public static T Get<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}
		
		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
			File.Delete(dataFile);
		}
	}
}
