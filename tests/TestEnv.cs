using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MessageBeeper.Tests
{
	/// <summary>
	/// Gives the tests their own ApplicationData folder (on Mono it follows XDG_CONFIG_HOME),
	/// so the user's login and log stay untouched, and the sound-card stand-in stubs/asound.conf.
	/// </summary>
	public abstract class TestEnv
	{
		static TestEnv()
		{
			var dir = Path.Combine(Path.GetTempPath(), "MessageBeeperTests_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
			Environment.SetEnvironmentVariable("ALSA_CONFIG_PATH", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "asound.conf"));
		}
	}
}
