/*
 * Shows a borderless, always-on-top about window whose visible content comes mostly from its
 * background image. Three panels laid over that image act as clickable hotspots: hovering one
 * turns the form's cursor into a hand, leaving it restores the arrow, and clicking it passes a
 * link to the operating system's shell through Process.Start. Clicking the bare form surface, or
 * pressing Escape, closes the window.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;

namespace CANculator
{
	public class About : Form
	{
		private System.ComponentModel.IContainer components;
		private Panel panel_mask_forum;
		private Panel panel_mask_email;
		private Panel panel_mask_site;
		private Panel panel1;
		private Label label1;
		private Panel panel2;
		private Label label2;

		public About()
		{
			// Required for Windows Form Designer support
			InitializeComponent();			
			// Alpha 0 replaces the solid blue set in InitializeComponent, so the background image
			// shows through each hotspot while it still receives mouse events. This has to run
			// after InitializeComponent, or the designer's colour would win.
			panel_mask_forum.BackColor = Color.FromArgb(0, Color.Blue);
			panel_mask_email.BackColor = Color.FromArgb(0, Color.Blue);
			panel_mask_site.BackColor = Color.FromArgb(0, Color.Blue);

			panel_mask_forum.Click += panel_mask_forum_Click;
			panel_mask_email.Click += panel_mask_email_Click;
			panel_mask_site.Click += panel_mask_site_Click;
			panel_mask_forum.MouseHover += panel_mask_forum_MouseHover;
			panel_mask_forum.MouseLeave += panel_mask_forum_MouseLeave;
			panel_mask_email.MouseHover += panel_mask_email_MouseHover;
			panel_mask_email.MouseLeave += panel_mask_email_MouseLeave;
			panel_mask_site.MouseHover += panel_mask_site_MouseHover;
			panel_mask_site.MouseLeave += panel_mask_site_MouseLeave;
			// Only clicks on the form surface close it. Clicks on the hotspots go to their own
			// handlers, and the two label panels have no click handler.
			this.Click += About_Click;
		}			
		private void panel_mask_site_MouseLeave(object sender, EventArgs e)
		{
			// The cursor is set on the form rather than on the panel. MouseHover fires only after
			// the pointer rests, so the hand appears after a short delay.
			this.Cursor = Cursors.Arrow;
		}

		private void panel_mask_site_MouseHover(object sender, EventArgs e)
		{
			this.Cursor = Cursors.Hand;
		}

		private void panel_mask_email_MouseLeave(object sender, EventArgs e)
		{
			this.Cursor = Cursors.Arrow;
		}

		private void panel_mask_email_MouseHover(object sender, EventArgs e)
		{
			this.Cursor = Cursors.Hand;
		}

		private void panel_mask_forum_MouseLeave(object sender, EventArgs e)
		{
			this.Cursor = Cursors.Arrow;
		}

		private void panel_mask_forum_MouseHover(object sender, EventArgs e)
		{
			this.Cursor = Cursors.Hand;
		}

		private void panel_mask_site_Click(object sender, EventArgs e)
		{
			// Process.Start gives the string to the shell's default handler and returns without
			// waiting for it.
			Process.Start("http://www.zalbeza.example");
		}

		private void panel_mask_email_Click(object sender, EventArgs e)
		{
			Process.Start("mailto:office@zalbeza.example");
		}

		private void panel_mask_forum_Click(object sender, EventArgs e)
		{
			Process.Start("http://www.zalbeza.example/forum");
		}

		private void About_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Escape is caught here, before any child control sees it. The key is still passed to the
		/// base class, and its result is returned.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == Keys.Escape)
			{
				this.Close();
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}		

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The container is released only on an explicit dispose. The base class is called in
			// both cases.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(About));
			this.panel_mask_forum = new System.Windows.Forms.Panel();
			this.panel_mask_email = new System.Windows.Forms.Panel();
			this.panel_mask_site = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel_mask_forum
			// 
			this.panel_mask_forum.BackColor = System.Drawing.Color.Blue;
			this.panel_mask_forum.Location = new System.Drawing.Point(126, 221);
			this.panel_mask_forum.Name = "panel_mask_forum";
			this.panel_mask_forum.Size = new System.Drawing.Size(144, 20);
			this.panel_mask_forum.TabIndex = 0;
			// 
			// panel_mask_email
			// 
			this.panel_mask_email.BackColor = System.Drawing.Color.Blue;
			this.panel_mask_email.Location = new System.Drawing.Point(126, 287);
			this.panel_mask_email.Name = "panel_mask_email";
			this.panel_mask_email.Size = new System.Drawing.Size(93, 22);
			this.panel_mask_email.TabIndex = 1;
			// 
			// panel_mask_site
			// 
			this.panel_mask_site.BackColor = System.Drawing.Color.Blue;
			this.panel_mask_site.Location = new System.Drawing.Point(126, 351);
			this.panel_mask_site.Name = "panel_mask_site";
			this.panel_mask_site.Size = new System.Drawing.Size(93, 25);
			this.panel_mask_site.TabIndex = 2;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.ButtonHighlight;
			this.panel1.Controls.Add(this.label1);
			this.panel1.Location = new System.Drawing.Point(218, 98);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(162, 33);
			this.panel1.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.SystemColors.ButtonHighlight;
			this.label1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.ForeColor = System.Drawing.SystemColors.WindowFrame;
			this.label1.Location = new System.Drawing.Point(97, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(62, 14);
			this.label1.TabIndex = 4;
			this.label1.Text = "Version 1.1";
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.SystemColors.ButtonHighlight;
			this.panel2.Controls.Add(this.label2);
			this.panel2.Location = new System.Drawing.Point(180, 393);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(200, 42);
			this.panel2.TabIndex = 4;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.BackColor = System.Drawing.SystemColors.ButtonHighlight;
			this.label2.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.ForeColor = System.Drawing.SystemColors.WindowFrame;
			this.label2.Location = new System.Drawing.Point(35, 15);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(155, 14);
			this.label2.TabIndex = 5;
			this.label2.Text = "© 2002 - 2013 CybeTro";
			// 
			// About
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(392, 436);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panel_mask_site);
			this.Controls.Add(this.panel_mask_email);
			this.Controls.Add(this.panel_mask_forum);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About";
			this.TopMost = true;
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
