using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace Mesa
{
	/// <summary>
	/// Shown on its own thread by SplashManager, and closed by it.
	/// </summary>
	public class Form_Splash : Form
	{
		// The gradient colors of the background.
		private Color _color1 = Color.FromArgb(255, 234, 240, 255);
		private Color _color2 = Color.FromArgb(255, 149, 181, 255);

		// 
		// Bitmap memeory used to cash the complete form. This prevents having
		// to draw the gradient everytime.
		// 
		private Bitmap _memoryBitmap;

		// Member variables for storing the original width and height of the form.
		// These values will never change.
		private int _originalWidth;
		private int _originalHeight;
		private IContainer components;
		private PictureBox pictureBox1;
		private PictureBox pictureBox2;
		private PictureBox pictureBox3;
		private Label lblMessage;

		/// <summary>
		/// Constructor
		/// </summary>
		public Form_Splash()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Close form, caled by an event.
		/// </summary>
		/// <param name="o"></param>
		/// <param name="e"></param>
		public void KillMe(object o, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Build the form with the supplied message.
		/// </summary>
		/// <param name="text">The message to display.</param>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void SetMessage(string text)
		{
			if (text == null)
				return;
			// A call from another thread is queued with BeginInvoke and returns without waiting,
			// then reruns here on the form's thread. Synchronized locks the form instance for the
			// duration of each call.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new SetMessageHandler(SetMessage), new object[] { text });
				return;
			}
			lblMessage.Text = text;
		}

		/// <summary>
		/// Sets up the form's background color when first opening.
		/// </summary>
		private void SetUpBackGround()
		{
			LinearGradientBrush brush = new LinearGradientBrush(new Point(0, 0), new Point(0, this.Height), _color1, _color2);

			// Save the background so we do not have to recalcuate this when doing drawing.
			_memoryBitmap = new Bitmap(this.Width, this.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			Graphics gr = Graphics.FromImage(_memoryBitmap);
			gr.FillRectangle(brush, new Rectangle(0, 0, this.Width, this.Height));

			// Save the original width and height, so we know in the paint method how much we need to 
			// scale things.
			_originalWidth = this.Width;
			_originalHeight = this.Height;

		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Draw the cached background.
			if (_memoryBitmap != null)
			{
				// The source is the size captured with the bitmap and the destination is the
				// current size, so the bitmap stretches if the form is resized. Nothing is drawn
				// while _memoryBitmap is null.
				Rectangle rc1 = new Rectangle(0, 0, this.Width, this.Height);
				GraphicsUnit graphicsType = GraphicsUnit.Pixel;

				e.Graphics.DrawImage(_memoryBitmap, rc1, 0, 0, _originalWidth, _originalHeight, graphicsType);
			}
		}

		/// <summary>
		/// If the form deivates, get rid of me.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Form_Splash_Deactivate(object sender, System.EventArgs e)
		{
			// Hidden first so it vanishes at once. Losing focus ends the splash.
			this.Visible = false;
			SplashManager.Splash_Stop();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblMessage = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.AutoSize = true;
			this.lblMessage.Location = new System.Drawing.Point(22, 94);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(113, 13);
			this.lblMessage.TabIndex = 3;
			this.lblMessage.Text = "Opening Torlaro...";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::MesaApi.Properties.Resources.connecting;
			this.pictureBox1.Location = new System.Drawing.Point(88, 55);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(136, 25);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// pictureBox3
			// 
			this.pictureBox3.Image = global::MesaApi.Properties.Resources.Client;
			this.pictureBox3.Location = new System.Drawing.Point(25, 32);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(48, 48);
			this.pictureBox3.TabIndex = 2;
			this.pictureBox3.TabStop = false;
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = global::MesaApi.Properties.Resources.Server;
			this.pictureBox2.Location = new System.Drawing.Point(230, 32);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(48, 48);
			this.pictureBox2.TabIndex = 1;
			this.pictureBox2.TabStop = false;
			// 
			// Form_Splash
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(300, 131);
			this.ControlBox = false;
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.pictureBox3);
			this.Controls.Add(this.pictureBox2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Form_Splash";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Deactivate += new System.EventHandler(this.Form_Splash_Deactivate);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
