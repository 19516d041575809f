using System;
using System.Drawing;
using System.Windows.Forms;

namespace MessageBeeper
{
	/// <summary>
	/// Modal, topmost prompt offering a newer version for download.
	/// </summary>
	public class NewVersionForm : Form
	{
		private Label lblTitle;
		private Button btnCancel;
		private Label lblChanges;
		private Label lblChangesText;
		private Button btnDownload;
		private Label lblVersion;
		private Label lblVersionText;
		
		private string downloadLink = "";
		private System.ComponentModel.IContainer components = null;
		
		public NewVersionForm()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}
		
		public void showForm(string version, string link, string changes)
		{
			lblChanges.Text = changes;
			lblVersion.Text = version;
			downloadLink = link;
			
			// ShowDialog blocks until the form closes, so BringToFront runs only after that.
			ShowDialog();
			this.BringToFront();
		}
		
		void BtnCancelClick(object sender, EventArgs e)
		{
			Close();
		}
		
		void BtnDownloadClick(object sender, EventArgs e)
		{
			Uri downloadUri;
			// Only absolute http or https links reach Process.Start, so server text never launches
			// a local file or other scheme.
			if (downloadLink != ""
			    && Uri.TryCreate(downloadLink, UriKind.Absolute, out downloadUri)
			    && (downloadUri.Scheme == Uri.UriSchemeHttp || downloadUri.Scheme == Uri.UriSchemeHttps))
				System.Diagnostics.Process.Start(downloadUri.AbsoluteUri);
			else
				MessageBox.Show("Помилка отримання локації нової версії");
				
			// The form closes whether or not the link was opened.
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
			this.lblVersionText = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.btnDownload = new System.Windows.Forms.Button();
			this.lblChangesText = new System.Windows.Forms.Label();
			this.lblChanges = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblTitle = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblVersionText
			// 
			this.lblVersionText.AutoSize = true;
			this.lblVersionText.Location = new System.Drawing.Point(12, 38);
			this.lblVersionText.Name = "lblVersionText";
			this.lblVersionText.Size = new System.Drawing.Size(43, 13);
			this.lblVersionText.TabIndex = 0;
			this.lblVersionText.Text = "Версія:";
			// 
			// lblVersion
			// 
			this.lblVersion.AutoSize = true;
			this.lblVersion.Location = new System.Drawing.Point(104, 38);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(22, 13);
			this.lblVersion.TabIndex = 1;
			this.lblVersion.Text = "0.0";
			// 
			// btnDownload
			// 
			this.btnDownload.Location = new System.Drawing.Point(42, 95);
			this.btnDownload.Name = "btnDownload";
			this.btnDownload.Size = new System.Drawing.Size(84, 23);
			this.btnDownload.TabIndex = 2;
			this.btnDownload.Text = "Завантажити";
			this.btnDownload.UseVisualStyleBackColor = true;
			this.btnDownload.Click += new System.EventHandler(this.BtnDownloadClick);
			// 
			// lblChangesText
			// 
			this.lblChangesText.AutoSize = true;
			this.lblChangesText.Location = new System.Drawing.Point(12, 61);
			this.lblChangesText.Name = "lblChangesText";
			this.lblChangesText.Size = new System.Drawing.Size(82, 13);
			this.lblChangesText.TabIndex = 3;
			this.lblChangesText.Text = "Важливі зміни:";
			// 
			// lblChanges
			// 
			this.lblChanges.AutoSize = true;
			this.lblChanges.Location = new System.Drawing.Point(104, 61);
			this.lblChanges.Name = "lblChanges";
			this.lblChanges.Size = new System.Drawing.Size(77, 13);
			this.lblChanges.TabIndex = 4;
			this.lblChanges.Text = "Зміни відсутні";
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(147, 95);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(81, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Відміна";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.BtnCancelClick);
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblTitle.Location = new System.Drawing.Point(2, 9);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(277, 17);
			this.lblTitle.TabIndex = 6;
			this.lblTitle.Text = "Нова версія доступна для завантаження";
			// 
			// NewVersionForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 129);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.lblChanges);
			this.Controls.Add(this.lblChangesText);
			this.Controls.Add(this.btnDownload);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblVersionText);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewVersionForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Оновлення";
			this.TopMost = true;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
