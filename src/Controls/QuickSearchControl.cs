/*
 * Shows a fixed row of clickable "All" and A to Z links, built once by Initialize after
 * InitializeComponent, with "|" separators between them. Clicking a link raises LinkClicked with
 * that link's text, so a handler receives "All" or a single letter.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace cysaLin.Controls {
	public class QuickSearchControl : UserControl {
		const char Separator = '|';
		private System.ComponentModel.Container components;
		public event LinkClickedEventHandler LinkClicked;

        /// <summary>
        /// 27 entries, the first being "All".
        /// </summary>
        private readonly string[] Letters = new string[] {
             "All", "A", "B", "C", "D", "E", "F", "G",
													 "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R",
													  "S", "T", "U", "V", "W", "X", "Y", "Z"
        };
		/// <summary>
		/// A link is this width times its text length, so "All" is 36 pixels wide and each letter
		/// 12.
		/// </summary>
		readonly Size LetterSize = new Size(12, 16);
		readonly Size SeparatorSize = new Size(8, 16);
		

		public QuickSearchControl() {
			InitializeComponent();
			Initialize();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			// 
			// QuickSearchControl
			// 
			this.Name = "QuickSearchControl";
			this.Size = new System.Drawing.Size(556, 16);

		}
		#endregion

		void Initialize() {
			int x = 0;
			int y = 0;
			int labelCount = Letters.Length;

			SuspendLayout();
			for (int i = 0; i < labelCount; i++) {
				Label lbl = new Label();
				lbl.Location = new Point(x, y);
				lbl.Size = new Size(LetterSize.Width * Letters[i].Length, LetterSize.Height);
				lbl.Text = Letters[i];
				lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				lbl.Cursor = Cursors.Hand;
				lbl.ForeColor = Color.Blue;
				lbl.Click += new EventHandler(lblLetter_Click);
				Controls.Add(lbl);
				x += lbl.Size.Width;
				// Separators go only between links, not after Z. They get no click handler, so
				// only the links raise LinkClicked.
				if (i < labelCount - 1) {
					Label sep = new Label();
					sep.Location = new Point(x, y);
					sep.Size = SeparatorSize;
					sep.Text = Separator.ToString();
					sep.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
					Controls.Add(sep);
					x += SeparatorSize.Width;
				}
			}
			ResumeLayout(false);
		}
		
		private void lblLetter_Click(object sender, EventArgs e) {
			// The sender is the clicked label, and its text becomes the event's link text.
			Label lbl = sender as Label;
			if (lbl != null) {
				string value = lbl.Text;
				OnLinkClicked(new LinkClickedEventArgs(value));
			}
		}
		protected void OnLinkClicked(LinkClickedEventArgs e) {
			// Raises LinkClicked only when a handler is attached.
			if (LinkClicked != null) LinkClicked(this, e);
		}
	}
}
