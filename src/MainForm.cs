/*
 * Tray-resident window that polls a Checker for feedback and social message counts and pops up
 * with a sound when either count grows. On load it reads the saved login, asks for a new one if
 * checkLogin fails, shows any new-version notice and lays out the controls for the user type.
 * timerCheck drives updateData, which compares each poll with currentResult; timerReAlert reshows
 * the window while messages remain. Closing only minimizes and minimizing hides to the tray,
 * unless reallyClose was set by Quit or a Windows shutdown.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.Media;
using System.Collections.Generic;

namespace MessageBeeper
{
	public class MainForm : Form
	{
		private Label feedLbl;
		private Button btnOpenSocial;
		private Button btnOpenFeedback;
		private Timer timerCheck;
		private ToolStripMenuItem toolStripQuit;
		private ToolStripMenuItem toolStripOpen;
		private Label lblFeedText;
		private Timer timerReAlert;
		private Label socialLbl;
		private Label lblSocialText;
		private Button btnClose;
		private ContextMenuStrip contextMenuTray;
		private NotifyIcon trayIcon;
		private Timer hideTimer;
		/// <summary>
		/// Set only by Quit or a Windows shutdown; while false, FormClosing cancels and minimizes
		/// instead.
		/// </summary>
		private bool reallyClose = false;
		private LoginForm loginForm = null;
		/// <summary>
		/// Last counts seen, the baseline each poll in updateData is compared against.
		/// </summary>
		private CheckResult currentResult = new CheckResult();
		private Checker checker = new Checker();
		private ToolStripMenuItem newLoginToolStripMenuItem;
		private SoundPlayer simpleSound = null;
		private System.ComponentModel.IContainer components = null;
		
		public MainForm()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Restores the full two-row layout and size so the per-type offsets in setVisibleItems
		/// start from the same point each time; without it a second login would shift the controls
		/// twice.
		/// </summary>
		private void setDefaultLayout() {
			socialLbl.Visible = true;
			lblSocialText.Visible = true;
			btnOpenSocial.Visible = true;
			btnOpenFeedback.Visible = true;
			feedLbl.Visible = true;
			lblFeedText.Visible = true;
			socialLbl.Location = new System.Drawing.Point(305, 45);
			lblSocialText.Location = new System.Drawing.Point(16, 45);
			btnOpenSocial.Location = new System.Drawing.Point(329, 45);
			btnOpenFeedback.Location = new System.Drawing.Point(329, 25);
			feedLbl.Location = new System.Drawing.Point(305, 25);
			lblFeedText.Location = new System.Drawing.Point(16, 25);
			btnClose.Location = new System.Drawing.Point(179, 83);
			this.Height = 160;
			this.Width = 443;
 
		}
		
		private void setVisibleItems(UserType userType) {
			// CodeBase is a file URI; its local path gives the program's folder, where the sound
			// files are read from.
			var programFolder = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
			programFolder = programFolder + Path.DirectorySeparatorChar;
			String sndName = "play_short.wav";
			setDefaultLayout();
			// RDA_TRUD keeps the full layout but uses the longer sound; SUPER_USER drops the
			// feedback row and moves the social row up 25 px; HUMAN drops the social row. Any
			// other type keeps the default layout and play_short.wav.
			if (UserType.RDA_TRUD == userType) {
				sndName = "play.wav";
			} else if (UserType.SUPER_USER == userType) {
				btnOpenFeedback.Visible = false;
				feedLbl.Visible = false;
				lblFeedText.Visible = false;
				socialLbl.Top -= 25;
				lblSocialText.Top -= 25;
				btnOpenSocial.Top -= 25;
				socialLbl.Left -= 43;
				btnOpenSocial.Left -= 43;
				btnClose.Left -= 20;
				btnClose.Top -= 30;
				this.Height -= 35;
				this.Width -= 35;
			} else if (UserType.HUMAN == userType) {
				btnOpenFeedback.Visible = false;
				socialLbl.Visible = false;
				lblSocialText.Visible = false;
				btnOpenSocial.Visible = false;
				lblFeedText.Top -= 5;
				feedLbl.Top -= 5;
				btnClose.Left -= 35;
				btnClose.Top -= 30;
				this.Height -= 35;
				this.Width -= 60;
			}
			// A new player is made on every call and replaces the earlier one.
			simpleSound = new SoundPlayer(programFolder + sndName);
		}
		
		/// <summary>
		/// Returns true only when a count rose: social 2 to 3 alerts, while feedback 5 to 4 with
		/// social unchanged does not. The new result becomes the baseline either way, so a drop
		/// followed by a rise alerts again.
		/// </summary>
		private bool updateData()
		{
			bool reply = false;
			CheckResult tempRes = checker.doCheck();
			// Throws after polling but before the baseline and labels change, so the old counts
			// stay shown.
			if (UserType.NULL == checker.UserType) {
				throw new Exception("Не заданий тип користувача!");
			}
			if (tempRes.SocialCount > currentResult.SocialCount
			    || tempRes.FeedbackCount > currentResult.FeedbackCount)
			{
				reply = true;
			}
			currentResult = tempRes;
			feedLbl.Text = currentResult.FeedbackCount.ToString();
			socialLbl.Text = currentResult.SocialCount.ToString();
			return reply;
		}
		
		/// <summary>
		/// Callback handed to LoginForm; returns false to reject a login, or true after saving it,
		/// zeroing the counts and re-laying out the window.
		/// </summary>
		private bool LoginSaveFunc(String loginName) {
			// The login is set for validation; a rejected one gives way to the login before it,
			// checked again for its user type.
			var oldLogin = checker.Login;
			checker.Login = loginName;
			if (!checker.checkLogin()) {
				checker.Login = oldLogin;
				checker.checkLogin();
				return false;
			}
			var data = new List<String>(1);
			data.Add(loginName);
			// A failed save only warns; the login stays in use for this session.
			var saved = jalrevik.MyFuncs.list_to_file(MainFuncs.getSettingsPath(), data);
			if (!saved) {
				MessageBox.Show("Помилка збереження файлу налаштувань!");
			}
			// сначала сбросим в нули
			socialLbl.Text = "0";
			feedLbl.Text = "0";
			// установим видимость ... а для этого надо знать тип пользователя
			setVisibleItems(checker.UserType);
			return true;
		}
		
		private void showLoginRequest() {
			loginForm = new LoginForm();
			loginForm.InitSaveIt(new LoginForm.SaveIt(LoginSaveFunc));
			loginForm.showForm(checker.Login);
		}
		
		private void showNewVersion(NewVersionData versionData) {
			NewVersionForm aNewVersionForm = new NewVersionForm();
			aNewVersionForm.showForm(versionData.Version, versionData.Link, versionData.Changes);
		}
		
		void MainFormLoad(object sender, EventArgs e)
		{
			this.Text = this.Text + "  v" + checker.Version;
			// The hide is queued with BeginInvoke so it runs after Load returns and the form has
			// been shown; hideTimer hides it once more shortly after.
			this.BeginInvoke(((MethodInvoker)(() =>
              {
                  this.Hide();
              })));
			// Both timers are enabled in InitializeComponent; these set 12 s polling and a 10 min
			// re-alert, in milliseconds.
			timerCheck.Interval = 12000;
			timerReAlert.Interval = 600000;
			try {
				checker.Login = MainFuncs.readLogin();
				// The version check and layout still run after the login dialog, using whatever
				// user type checkLogin left.
				if (!checker.checkLogin()) {
					showLoginRequest();
				}
				NewVersionData newVersionData = checker.getNewVersionData();
				if (newVersionData != null) {
					showNewVersion(newVersionData);
				}
				setVisibleItems(checker.UserType);
			} catch (Exception ex) {
				HelpFuncs.logException(ex);
				MessageBox.Show(ex.Message);
			}
			hideTimer.Enabled = true;
		}
		
		void MainFormResize(object sender, EventArgs e)
		{
			 if (FormWindowState.Minimized == this.WindowState)
			        this.Hide();
		}	

		void TrayIconMouseDoubleClick(object sender, MouseEventArgs e)
		{
			try {
				base.Show();
				WindowState = FormWindowState.Normal;
				// Only refreshes the labels; the alert flag it returns is ignored here.
				updateData();
			} catch (Exception ex) {
				HelpFuncs.logException(ex);
				MessageBox.Show(ex.Message);
			}		
		}

		void ToolStripOpenClick(object sender, EventArgs e)
		{
			// Unlike the double-click path, a failed refresh is only logged and the window opens
			// anyway.
			try {
				updateData();
			} catch (Exception ex) {
				HelpFuncs.logException(ex);
			}
			base.Show();
			WindowState = FormWindowState.Normal;
		}		
		
		void ToolStripQuitClick(object sender, EventArgs e)
		{
			reallyClose = true;
			// Mono's NotifyIcon stays out of the components container; left to its finalizer it
			// blocks the exit.
			trayIcon.Dispose();
			Application.Exit();
		}
		
		void MainFormFormClosing(object sender, FormClosingEventArgs e)
		{
			// Setting reallyClose here makes the cancel below skip, so the shutdown is not held
			// up.
			if (e.CloseReason == CloseReason.WindowsShutDown) {
				reallyClose = true;
				Application.Exit();
			}
			if (simpleSound != null) {
				simpleSound.Stop();
			}
			if(!reallyClose)
			{
				e.Cancel = true;
				WindowState = FormWindowState.Minimized;
			}
		}
		
		void BtnCloseClick(object sender, EventArgs e)
		{
			if (simpleSound != null) {
				simpleSound.Stop();
			}
			WindowState = FormWindowState.Minimized;				
		}
		
		void TimerCheckTick(object sender, EventArgs e)
		{
			try {
				// Showing, focusing and the sound happen only when a count rose; errors leave the
				// timer firing on later ticks.
				if (updateData()) {
					base.Show();
					WindowState = FormWindowState.Normal;
					this.BringToFront();
					this.Focus();
					if (simpleSound != null) {
						simpleSound.Play();
					}
				}
			} catch (Exception) {
				// set this... so any Exception don't bring to user's hysterics...
			}			
		}		
		
		void TimerReAlertTick(object sender, EventArgs e)
		{
			// Reuses the last result without polling and plays no sound.
			if ((currentResult != null)  && (currentResult.hasMessages())) {
				base.Show();
				WindowState = FormWindowState.Normal;
				this.BringToFront();
			}
		}		
		
		void newLoginToolStripMenuItemClick(object sender, EventArgs e)
		{
			showLoginRequest();
		}
		
		void HideTimerTick(object sender, EventArgs e)
		{
			// One-shot: hides the form once after load, then turns itself off.
			this.Hide();
			hideTimer.Enabled = false;
		}
		
		void MainFormClick(object sender, EventArgs e)
		{
			if (simpleSound != null) {
				simpleSound.Stop();
			}
		}
		
		void BtnOpenFeedbackClick(object sender, EventArgs e)
		{
			// The login is used as the first part of the host name.
			var url = "http://" 
				+ checker.Login
				+ ".records-hub.example/admin/feedback/feedback_page.php";
			Process.Start(url);
			WindowState = FormWindowState.Minimized;
		}
		
		void BtnOpenSocialClick(object sender, EventArgs e)
		{
			var url = "http://" 
				+ checker.Login
				+ ".records-hub.example/admin/chat/chat_page.php";
			// SUPER_USER gets a fixed central address instead of the login-based one.
			if (checker.UserType == UserType.SUPER_USER) {
				url = "http://central.records-hub.example/admin-m/chat/chat_page.php";
			}			
			Process.Start(url);
			WindowState = FormWindowState.Minimized;
		}		

		protected override void Dispose( bool disposing )
		{
			// Disposes the timers and other items registered in components.
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
				
		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageBeeper.MainForm));
			this.trayIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.contextMenuTray = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripOpen = new System.Windows.Forms.ToolStripMenuItem();
			this.newLoginToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripQuit = new System.Windows.Forms.ToolStripMenuItem();
			this.lblFeedText = new System.Windows.Forms.Label();
			this.feedLbl = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.timerCheck = new System.Windows.Forms.Timer(this.components);
			this.timerReAlert = new System.Windows.Forms.Timer(this.components);
			this.lblSocialText = new System.Windows.Forms.Label();
			this.socialLbl = new System.Windows.Forms.Label();
			this.hideTimer = new System.Windows.Forms.Timer(this.components);
			this.btnOpenFeedback = new System.Windows.Forms.Button();
			this.btnOpenSocial = new System.Windows.Forms.Button();
			this.contextMenuTray.SuspendLayout();
			this.SuspendLayout();
			// 
			// trayIcon
			// 
			this.trayIcon.ContextMenuStrip = this.contextMenuTray;
			this.trayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("trayIcon.Icon")));
			this.trayIcon.Text = "Повідомлення з архівів";
			this.trayIcon.Visible = true;
			this.trayIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TrayIconMouseDoubleClick);
			// 
			// contextMenuTray
			// 
			this.contextMenuTray.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.toolStripOpen,
									this.newLoginToolStripMenuItem,
									this.toolStripQuit});
			this.contextMenuTray.Name = "contextMenuTray";
			this.contextMenuTray.Size = new System.Drawing.Size(151, 70);
			// 
			// toolStripOpen
			// 
			this.toolStripOpen.Name = "toolStripOpen";
			this.toolStripOpen.Size = new System.Drawing.Size(150, 22);
			this.toolStripOpen.Text = "Відкрити";
			this.toolStripOpen.Click += new System.EventHandler(this.ToolStripOpenClick);
			// 
			// newLoginToolStripMenuItem
			// 
			this.newLoginToolStripMenuItem.AutoToolTip = true;
			this.newLoginToolStripMenuItem.Name = "newLoginToolStripMenuItem";
			this.newLoginToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
			this.newLoginToolStripMenuItem.Text = "Інший логін...";
			this.newLoginToolStripMenuItem.Click += new System.EventHandler(this.newLoginToolStripMenuItemClick);
			// 
			// toolStripQuit
			// 
			this.toolStripQuit.Name = "toolStripQuit";
			this.toolStripQuit.Size = new System.Drawing.Size(150, 22);
			this.toolStripQuit.Text = "Вийти";
			this.toolStripQuit.Click += new System.EventHandler(this.ToolStripQuitClick);
			// 
			// lblFeedText
			// 
			this.lblFeedText.AutoSize = true;
			this.lblFeedText.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblFeedText.Location = new System.Drawing.Point(16, 25);
			this.lblFeedText.Name = "lblFeedText";
			this.lblFeedText.Size = new System.Drawing.Size(292, 20);
			this.lblFeedText.TabIndex = 1;
			this.lblFeedText.Text = "Повідомлень по зворотнього зв\'язку:";
			// 
			// feedLbl
			// 
			this.feedLbl.AutoSize = true;
			this.feedLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.feedLbl.Location = new System.Drawing.Point(305, 25);
			this.feedLbl.Name = "feedLbl";
			this.feedLbl.Size = new System.Drawing.Size(18, 20);
			this.feedLbl.TabIndex = 2;
			this.feedLbl.Text = "0";
			// 
			// btnClose
			// 
			this.btnClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.btnClose.Location = new System.Drawing.Point(179, 83);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(81, 27);
			this.btnClose.TabIndex = 3;
			this.btnClose.Text = "Згорнути";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.BtnCloseClick);
			// 
			// timerCheck
			// 
			this.timerCheck.Enabled = true;
			this.timerCheck.Tick += new System.EventHandler(this.TimerCheckTick);
			// 
			// timerReAlert
			// 
			this.timerReAlert.Enabled = true;
			this.timerReAlert.Tick += new System.EventHandler(this.TimerReAlertTick);
			// 
			// lblSocialText
			// 
			this.lblSocialText.AutoSize = true;
			this.lblSocialText.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblSocialText.Location = new System.Drawing.Point(16, 45);
			this.lblSocialText.Name = "lblSocialText";
			this.lblSocialText.Size = new System.Drawing.Size(244, 20);
			this.lblSocialText.TabIndex = 4;
			this.lblSocialText.Text = "Повідомлень з архівної мережі:";
			// 
			// socialLbl
			// 
			this.socialLbl.AutoSize = true;
			this.socialLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.socialLbl.Location = new System.Drawing.Point(305, 45);
			this.socialLbl.Name = "socialLbl";
			this.socialLbl.Size = new System.Drawing.Size(18, 20);
			this.socialLbl.TabIndex = 5;
			this.socialLbl.Text = "0";
			// 
			// hideTimer
			// 
			this.hideTimer.Interval = 50;
			this.hideTimer.Tick += new System.EventHandler(this.HideTimerTick);
			// 
			// btnOpenFeedback
			// 
			this.btnOpenFeedback.Location = new System.Drawing.Point(329, 25);
			this.btnOpenFeedback.Name = "btnOpenFeedback";
			this.btnOpenFeedback.Size = new System.Drawing.Size(81, 21);
			this.btnOpenFeedback.TabIndex = 6;
			this.btnOpenFeedback.Text = "Переглянути";
			this.btnOpenFeedback.UseVisualStyleBackColor = true;
			this.btnOpenFeedback.Click += new System.EventHandler(this.BtnOpenFeedbackClick);
			// 
			// btnOpenSocial
			// 
			this.btnOpenSocial.Location = new System.Drawing.Point(329, 45);
			this.btnOpenSocial.Name = "btnOpenSocial";
			this.btnOpenSocial.Size = new System.Drawing.Size(81, 21);
			this.btnOpenSocial.TabIndex = 7;
			this.btnOpenSocial.Text = "Переглянути";
			this.btnOpenSocial.UseVisualStyleBackColor = true;
			this.btnOpenSocial.Click += new System.EventHandler(this.BtnOpenSocialClick);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(427, 122);
			this.Controls.Add(this.lblSocialText);
			this.Controls.Add(this.lblFeedText);
			this.Controls.Add(this.btnOpenFeedback);
			this.Controls.Add(this.btnOpenSocial);
			this.Controls.Add(this.socialLbl);
			this.Controls.Add(this.feedLbl);
			this.Controls.Add(this.btnClose);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.Text = "Повідомлення з архівів";
			this.TopMost = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainFormFormClosing);
			this.Load += new System.EventHandler(this.MainFormLoad);
			this.Click += new System.EventHandler(this.MainFormClick);
			this.Resize += new System.EventHandler(this.MainFormResize);
			this.contextMenuTray.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
