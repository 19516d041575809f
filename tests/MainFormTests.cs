/*
 * Drives MainForm through its private handlers by reflection, against the data the Portal base
 * class writes: saving a login sets the Checker's user type and which count labels show, a raised
 * count or a waiting message brings the hidden window back, and closing hides it while quitting
 * disposes it.
 */
using System;
using System.IO;
using System.Media;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MessageBeeper.Tests
{
	public class MainFormTests : Portal
	{
		/// <summary>Starts the window as Program does, with a stored login, so no login is asked for.</summary>
		private static MainForm Start(string storedLogin)
		{
			File.WriteAllText(MainFuncs.getSettingsPath(), storedLogin + "\n");
			var form = new MainForm();
			form.Show();
			return form;
		}
		
		/// <summary>Runs the window's messages, as Application.Run would, until it is hidden or 2 s pass.</summary>
		private static void WaitHidden(Form form)
		{
			// 100 rounds of 20 ms give the 2 s limit.
			for (int i = 0; i < 100 && form.Visible; i++) {
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}
		
		[Fact]
		public void KnownLoginIsSavedWithItsTypeAndAnUnknownRefused()
		{
			using (var form = new MainForm()) {
				Assert.False((bool)Call(form, "LoginSaveFunc", "nobody"));
				// The Portal constructor deletes the settings file, so a refused login leaves none
				// behind.
				Assert.False(File.Exists(MainFuncs.getSettingsPath()));
				
				Assert.True((bool)Call(form, "LoginSaveFunc", "kyiv_rda"));
				Assert.Equal("kyiv_rda", MainFuncs.readLogin());
				// The data gives kyiv_rda type rda, which maps to RDA_TRUD; central (admin) maps
				// to SUPER_USER and reader (org) to HUMAN.
				Assert.Equal(UserType.RDA_TRUD, Get<Checker>(form, "checker").UserType);
			}
		}
		
		[Fact]
		public void StartWithAStoredLoginSetsTitleAndLayoutThenHides()
		{
			using (var form = Start("central")) {
				Assert.Equal("Повідомлення з архівів  v3.3", form.Text);
				Assert.Equal(UserType.SUPER_USER, Get<Checker>(form, "checker").UserType);
				// A SUPER_USER sees only the social count.
				Assert.False(Get<Label>(form, "feedLbl").Visible);
				Assert.True(Get<Label>(form, "socialLbl").Visible);
				
				WaitHidden(form);
				Assert.False(form.Visible);
			}
		}
		
		[Fact]
		public void AnotherLoginSwitchesTypeAndLayout()
		{
			using (var form = Start("kyiv_rda")) {
				Assert.True(Get<Label>(form, "feedLbl").Visible);
				Assert.True(Get<Label>(form, "socialLbl").Visible);
				
				Assert.True((bool)Call(form, "LoginSaveFunc", "central"));
				Assert.Equal(UserType.SUPER_USER, Get<Checker>(form, "checker").UserType);
				Assert.False(Get<Label>(form, "feedLbl").Visible);
				Assert.True(Get<Label>(form, "socialLbl").Visible);
				
				Assert.True((bool)Call(form, "LoginSaveFunc", "reader"));
				Assert.Equal(UserType.HUMAN, Get<Checker>(form, "checker").UserType);
				Assert.True(Get<Label>(form, "feedLbl").Visible);
				Assert.False(Get<Label>(form, "socialLbl").Visible);
			}
		}
		
		[Fact]
		public void RaisedCountBringsTheWindowWithTheCountsAndTheTypesSound()
		{
			using (var form = Start("kyiv_rda")) {
				WaitHidden(form);
				Call(form, "TimerCheckTick", form, EventArgs.Empty);
				// Counts still at zero leave the window hidden.
				Assert.False(form.Visible);
				
				WriteData("3.3", 2, 1);
				// Feedback 2 and social 1 exceed the zero counts seen before, so this tick shows
				// the window.
				Call(form, "TimerCheckTick", form, EventArgs.Empty);
				Assert.True(form.Visible);
				Assert.Equal("2", Get<Label>(form, "feedLbl").Text);
				Assert.Equal("1", Get<Label>(form, "socialLbl").Text);
				var sound = Get<SoundPlayer>(form, "simpleSound");
				// The sound file follows the user type: play.wav for RDA_TRUD, and play_short.wav
				// after switching to HUMAN.
				Assert.Equal("play.wav", Path.GetFileName(sound.SoundLocation));
				Assert.True(File.Exists(sound.SoundLocation));
				
				Call(form, "LoginSaveFunc", "reader");
				sound = Get<SoundPlayer>(form, "simpleSound");
				Assert.Equal("play_short.wav", Path.GetFileName(sound.SoundLocation));
				Assert.True(File.Exists(sound.SoundLocation));
			}
		}
		
		[Fact]
		public void ReAlertShowsTheWindowOnlyWhileAMessageWaits()
		{
			using (var form = Start("reader")) {
				WaitHidden(form);
				Call(form, "TimerReAlertTick", form, EventArgs.Empty);
				Assert.False(form.Visible);
				
				WriteData("3.3", 1, 0);
				// updateData loads the waiting message without a tick, so the re-alert has
				// something to show.
				Call(form, "updateData");
				Call(form, "TimerReAlertTick", form, EventArgs.Empty);
				Assert.True(form.Visible);
			}
		}
		
		[Fact]
		public void CloseHidesToTheTrayAndQuitEnds()
		{
			using (var form = Start("central")) {
				// Close only hides the window to the tray; it stays undisposed until the quit menu
				// handler runs.
				form.Close();
				WaitHidden(form);
				Assert.False(form.Visible);
				Assert.False(form.IsDisposed);
				
				Call(form, "ToolStripQuitClick", form, EventArgs.Empty);
				Assert.True(form.IsDisposed);
			}
		}
	}
}
