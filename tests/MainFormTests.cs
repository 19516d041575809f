using System;
using System.IO;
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
		
		[Fact]
		public void KnownLoginIsSavedWithItsTypeAndAnUnknownRefused()
		{
			using (var form = new MainForm()) {
				Assert.False((bool)Call(form, "LoginSaveFunc", "nobody"));
				Assert.False(File.Exists(MainFuncs.getSettingsPath()));
				
				Assert.True((bool)Call(form, "LoginSaveFunc", "kyiv_rda"));
				Assert.Equal("kyiv_rda", MainFuncs.readLogin());
				Assert.Equal(UserType.RDA_TRUD, Get<Checker>(form, "checker").UserType);
			}
		}
		
		[Fact]
		public void StartWithAStoredLoginSetsTitleAndLayoutThenHides()
		{
			using (var form = Start("central")) {
				Assert.Equal("Повідомлення з архівів  v3.3", form.Text);
				Assert.Equal(UserType.SUPER_USER, Get<Checker>(form, "checker").UserType);
				Assert.False(Get<Label>(form, "feedLbl").Visible);
				Assert.True(Get<Label>(form, "socialLbl").Visible);
				
				Application.DoEvents();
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
	}
}
