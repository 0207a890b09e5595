/*
 * Shows a row of page links: a "Page:" caption, First and Previous links, a window of at most
 * MaxPages numbered links with separators, then Next and Last links. Every change to PageCount,
 * PageNumber or MaxPages, and every click, goes through RebuildLabels. That method throws away the
 * numbered and separator labels and creates them again around the current page. Clicks write the
 * page field directly and call OnPageNumberChanged, which rebuilds and then raises
 * PageNumberChanged. Setting PageNumber from code rebuilds but does not raise the event.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;

namespace cysaLin.Controls {
	public class PageNavigationControl : UserControl {
		const char Separator = '|';
		const int DefaultMaxPages = 10;
		/// <summary>
		/// Width of one digit in a numbered link. A link is this width times its digit count, so
		/// page 12 gets 22 pixels.
		/// </summary>
		readonly Size CharSize = new Size(11, 16);
		readonly Size SeparatorSize = new Size(3, 16);
		int pageCount = 1;
		int pageNumber = 1;
		/// <summary>
		/// Numbered labels from the last rebuild, kept so the next rebuild can remove and dispose
		/// them. It is null until the first rebuild.
		/// </summary>
		Label[] numberLabels;
		int maxPages = DefaultMaxPages;

		/// <summary>
		/// Separator labels from the last rebuild, removed and disposed at the start of the next
		/// one.
		/// </summary>
		ArrayList separatorLabels = new ArrayList();
		private Label label1;
		private Label lblPrevious;
		private Label lblNext;
		private Label lblFirst;
		private Label lblLast;
		private System.ComponentModel.Container components;

		public PageNavigationControl() {
			InitializeComponent();
			// RebuildLabels reads lblPrevious and lblFirst, so it has to run after
			// InitializeComponent has created them.
			RebuildLabels();
		}

		[Description("Sets or gets total page count.")]
		public int PageCount {
			get { return pageCount; }
			set {
				if (value <= 0) throw new ArgumentOutOfRangeException("PageCount", value, "Value must be positive.");
				if (pageCount == value) return;
				pageCount = value;
				// A page past the new last page becomes the last page.
				if (pageNumber > pageCount) pageNumber = pageCount;
				RebuildLabels();
			}
		}

		[Description("Gets or sets current page number.")]
		public int PageNumber {
			get { return pageNumber; }
			set {
				if (pageNumber == value) return;
				pageNumber = value;
				// Rebuilds without raising PageNumberChanged; that event fires only from clicks,
				// through OnPageNumberChanged.
				RebuildLabels();
			}
		}

		[Description("Maximum number of visible page links.")]
		public int MaxPages {
			get { return maxPages; }
			set {
				if (maxPages == value) return;
				maxPages = value;
				RebuildLabels();
			}
		}

		[Description("Fires when user clicks on a label")]
		public event EventHandler PageNumberChanged;

		void RebuildLabels() {
			SuspendLayout();
			// 1. Delete all labels, with the font each number label was given in 4.3
			if (numberLabels != null) {
				for (int i = 0; i < numberLabels.Length; i++) {
					Label lbl = numberLabels[i];
					Controls.Remove(lbl);
					lbl.Font.Dispose();
					lbl.Dispose();
				}
			}
			for (int i = 0; i < separatorLabels.Count; i++) {
				Label lbl = (Label)separatorLabels[i];
				Controls.Remove(lbl);
				lbl.Dispose();
			}
			separatorLabels.Clear();
			// 2. Calculate label count
			int labelCount = Math.Min(pageCount, maxPages);
			// 3. Calculate first page number displayed
			int firstPageNumber = Math.Max(1, pageNumber - labelCount / 2);
			// Centres the current page where possible, then shifts the window back so it ends on
			// the last page. With 20 pages, MaxPages 10 and page 15, the window starts at max(1,
			// 15 - 5) = 10 and shows 10 to 19. On page 19 it would start at 14 and end at 23, so
			// it moves to 11 and shows 11 to 20.
			if (firstPageNumber + labelCount - 1 > pageCount) firstPageNumber = pageCount - labelCount + 1;
			// 4. Build labels
			numberLabels = new Label[labelCount];
			// Numbered links start right after the Previous link, at 96 + 72 = 168 with the
			// positions set in InitializeComponent.
			int xOffset = lblPrevious.Right; // Start x position
			int yOffset = 0; // Start y position
			for (int i = 0; i < labelCount; i++) {
				// 4.1. Add separator label
				AddSeparator(new Point(xOffset, yOffset));
				xOffset += SeparatorSize.Width;

				Label lbl = new Label();
				// 4.2. Set position
				lbl.Location = new Point(xOffset, yOffset);
				// 4.3. Set text
				int currentPageNumber = firstPageNumber + i;
				string labelText = Convert.ToString(currentPageNumber);
				Font lblFont = new Font(lblFirst.Font, FontStyle.Regular);
				lbl.Font = lblFont;
				int labelW = CharSize.Width * labelText.Length;
				int labelH = CharSize.Height;
				Size lblSize = new Size(labelW, labelH);
				lbl.Size = lblSize;
				
				lbl.Text = labelText;
				lbl.TextAlign = ContentAlignment.MiddleCenter;
				// 4.4. Set unselected appearance (set default appearance if selected)
				if (currentPageNumber == pageNumber) {
					lbl.Cursor = Cursors.Default;
					// The current page's link is disabled and gets no click handler, so it shows
					// as plain text.
					lbl.Enabled = false;
				}
				else {
					lbl.Cursor = Cursors.Hand;
					lbl.ForeColor = Color.Blue;
					lbl.Click += new EventHandler(lblNumber_Click);
				}
				Controls.Add(lbl);
				numberLabels[i] = lbl;

				xOffset += lblSize.Width;
				// A trailing separator is added only after the last number, so every number is
				// framed on both sides. For pages 1 to 3 the run is separator, 1, separator, 2,
				// separator, 3, separator, ending at x = 213.
				if (i == labelCount - 1) {
					// 4.5. Add separator label
					AddSeparator(new Point(xOffset, yOffset));
					xOffset += SeparatorSize.Width;
				}
			}
			// 5. Move and enable/disable prefix/suffix navigation labels
			lblNext.Left = xOffset;
			// Next sits at the end of the number run and Last follows 40 pixels later, the width
			// Next has in InitializeComponent.
			lblLast.Left = lblNext.Right;
			// FirstLabel
			lblFirst.Click -= new EventHandler(lblFirst_Click);
			// Handlers are removed before being added again, so repeated rebuilds leave First and
			// Previous with at most one handler each. Removing a handler that is not attached does
			// nothing.
			lblPrevious.Click -= new EventHandler(lblPrevious_Click);
			if (pageNumber == 1) {
				lblFirst.Enabled = lblPrevious.Enabled = false;
				lblFirst.Cursor = lblPrevious.Cursor = Cursors.Default;
			}
			else {
				lblFirst.Enabled = lblPrevious.Enabled = true;
				lblFirst.Cursor = lblPrevious.Cursor = Cursors.Hand;
				lblFirst.Click += new EventHandler(lblFirst_Click);
				lblPrevious.Click += new EventHandler(lblPrevious_Click);
			}
			// LastLabel
			lblNext.Click -= new EventHandler(lblNext_Click);
			// Next and Last follow the same detach-then-attach pattern and are disabled on the
			// last page. With PageCount 1, all four links end up disabled.
			lblLast.Click -= new EventHandler(lblLast_Click);
			if (pageNumber == pageCount) {
				lblNext.Enabled = lblLast.Enabled = false;
				lblNext.Cursor = lblLast.Cursor = Cursors.Default;
			}
			else {
				lblNext.Enabled = lblLast.Enabled = true;
				lblNext.Cursor = lblLast.Cursor = Cursors.Hand;
				lblNext.Click += new EventHandler(lblNext_Click);
				lblLast.Click += new EventHandler(lblLast_Click);

			}
			ResumeLayout(false);
		}
		/// <summary>
		/// Adds a 3-pixel "|" label at the given point and records it in separatorLabels so the
		/// next rebuild can remove it.
		/// </summary>
		void AddSeparator(Point location) {
			Label sep = new Label();
			sep.Location = location;
			sep.Size = SeparatorSize;
			sep.Text = Separator.ToString();
			sep.TextAlign = ContentAlignment.MiddleCenter;
			Controls.Add(sep);
			separatorLabels.Add(sep);
		}
		void lblNext_Click(object sender, EventArgs e) {
			// The bound check keeps the page at or below pageCount.
			if (pageNumber < pageCount) {
				pageNumber++;
				OnPageNumberChanged();
			}
		}
		void lblPrevious_Click(object sender, EventArgs e) {
			if (pageNumber > 1) {
				pageNumber--;
				OnPageNumberChanged();
			}
		}
		void lblNumber_Click(object sender, EventArgs e) {
			Label label = sender as Label;
			if (label != null && label.Enabled) {
				// The page number is read back from the label text, which RebuildLabels set from
				// the page the label shows.
				int page = Convert.ToInt32(label.Text);
				pageNumber = page;
				OnPageNumberChanged();
			}
		}
		/// <summary>
		/// This handler is attached only while the page is not 1, so it has no guard of its own.
		/// </summary>
		void lblFirst_Click(object sender, EventArgs e) {
			pageNumber = 1;
			OnPageNumberChanged();
		}
		void lblLast_Click(object sender, EventArgs e) {
			pageNumber = pageCount;
			OnPageNumberChanged();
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
			this.label1 = new System.Windows.Forms.Label();
			this.lblPrevious = new System.Windows.Forms.Label();
			this.lblNext = new System.Windows.Forms.Label();
			this.lblFirst = new System.Windows.Forms.Label();
			this.lblLast = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Page:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblPrevious
			// 
			this.lblPrevious.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblPrevious.Enabled = false;
			this.lblPrevious.Font = new System.Drawing.Font("Courier New", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
			this.lblPrevious.ForeColor = System.Drawing.Color.Blue;
			this.lblPrevious.Location = new System.Drawing.Point(96, 0);
			this.lblPrevious.Name = "lblPrevious";
			this.lblPrevious.Size = new System.Drawing.Size(72, 16);
			this.lblPrevious.TabIndex = 0;
			this.lblPrevious.Text = "<Previous";
			this.lblPrevious.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblNext
			// 
			this.lblNext.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblNext.Enabled = false;
			this.lblNext.Font = new System.Drawing.Font("Courier New", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.lblNext.ForeColor = System.Drawing.Color.Blue;
			this.lblNext.Location = new System.Drawing.Point(232, 0);
			this.lblNext.Name = "lblNext";
			this.lblNext.Size = new System.Drawing.Size(40, 16);
			this.lblNext.TabIndex = 0;
			this.lblNext.Text = "Next>";
			this.lblNext.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblFirst
			// 
			this.lblFirst.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblFirst.Enabled = false;
			this.lblFirst.Font = new System.Drawing.Font("Courier New", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.lblFirst.ForeColor = System.Drawing.Color.Blue;
			this.lblFirst.Location = new System.Drawing.Point(40, 0);
			this.lblFirst.Name = "lblFirst";
			this.lblFirst.Size = new System.Drawing.Size(56, 16);
			this.lblFirst.TabIndex = 0;
			this.lblFirst.Text = "<<First";
			this.lblFirst.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblLast
			// 
			this.lblLast.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblLast.Enabled = false;
			this.lblLast.Font = new System.Drawing.Font("Courier New", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
			this.lblLast.ForeColor = System.Drawing.Color.Blue;
			this.lblLast.Location = new System.Drawing.Point(272, 0);
			this.lblLast.Name = "lblLast";
			this.lblLast.Size = new System.Drawing.Size(48, 16);
			this.lblLast.TabIndex = 0;
			this.lblLast.Text = "Last>>";
			this.lblLast.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// PageNavigationControl
			// 
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblPrevious);
			this.Controls.Add(this.lblNext);
			this.Controls.Add(this.lblFirst);
			this.Controls.Add(this.lblLast);
			this.Name = "PageNavigationControl";
			this.Size = new System.Drawing.Size(448, 16);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Rebuilds before raising the event, so handlers already see the new page in PageNumber
		/// and in the links.
		/// </summary>
		protected void OnPageNumberChanged() {
			RebuildLabels();
			if (PageNumberChanged != null)
				PageNumberChanged(this, EventArgs.Empty);
		}
	}
}
