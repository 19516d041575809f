/*
 * A modal dialog asks for a login, pre-filled by showForm, and passes the typed text to the
 * callback set through InitSaveIt; OK closes the dialog only when that callback returns true, and
 * any exception it throws is logged and shown while the dialog stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MessageBeeper
{
	public class LoginForm : Form
	{
		public delegate bool SaveIt(String loginName);
		
		private Label lblTitle;
		private Label lblLogin;
		private TextBox txtLogin;
		private Button btnOk;
		private Button btnCancel;
		
		private SaveIt saveIt = null;
		private System.ComponentModel.IContainer components = null;
		
		public LoginForm()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}
		
		public void InitSaveIt(SaveIt saveIt)
		{
			this.saveIt = saveIt;
		}
		
		public void showForm(string login)
		{
			txtLogin.Text = login;
			
			ShowDialog();
		}
		
		void BtnOkClick(object sender, EventArgs e)
		{
			try {
				// InitSaveIt must run first: with a null callback this call throws and ends in the
				// catch below.
				if (saveIt(txtLogin.Text)) {
					Close();
				} else {
					MessageBox.Show("Логін не знайдено!");
				}
			} catch (Exception ex) {
				HelpFuncs.logException(ex);
				MessageBox.Show(ex.Message);
			}
		}
		
		void BtnCancelClick(object sender, EventArgs e)
		{
			Close();
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblLogin = new System.Windows.Forms.Label();
			this.txtLogin = new System.Windows.Forms.TextBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblTitle.Location = new System.Drawing.Point(12, 9);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(200, 17);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "Уведіть свій логін на порталі";
			// 
			// lblLogin
			// 
			this.lblLogin.AutoSize = true;
			this.lblLogin.Location = new System.Drawing.Point(12, 41);
			this.lblLogin.Name = "lblLogin";
			this.lblLogin.Size = new System.Drawing.Size(39, 13);
			this.lblLogin.TabIndex = 1;
			this.lblLogin.Text = "Логін:";
			// 
			// txtLogin
			// 
			this.txtLogin.Location = new System.Drawing.Point(62, 38);
			this.txtLogin.Name = "txtLogin";
			this.txtLogin.Size = new System.Drawing.Size(210, 20);
			this.txtLogin.TabIndex = 2;
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(62, 72);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(81, 23);
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.BtnOkClick);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(155, 72);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(81, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Відміна";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.BtnCancelClick);
			// 
			// LoginForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 107);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblLogin);
			this.Controls.Add(this.txtLogin);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LoginForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Логін";
			this.TopMost = true;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
