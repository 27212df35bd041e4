namespace CampaignGenerator
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using System.ComponentModel;
	using System.Drawing.Drawing2D;

    /// <summary>
    /// Scrollable image viewer: the image is drawn offset by the scroll position, and mouse events
    /// are re-based so handlers receive coordinates on the image rather than in the visible client
    /// area.
    /// </summary>
    public class ScrollPictureBox : ScrollableControl
    {

        private System.ComponentModel.IContainer components;

        private Image _image;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion

        public ScrollPictureBox()
        {
            // UserPaint with AllPaintingInWmPaint and DoubleBuffer lets OnPaint draw every frame
            // to a buffer, which together with the empty OnPaintBackground avoids flicker while
            // scrolling.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            AutoScroll = true;

        }

        #region Properties
        [Category("Appearance"), Description("The image to be displayed")]
        public Image Image
        {
            get { return _image; }
            set
            {
                // The scroll extent follows the image size, so the scrollbars cover exactly the
                // picture; with no image the extent shrinks to the control size and the scrollbars
                // go away.
                _image = value;
                // if image set to null graphic showed before stays
                // If you don't the scrolling doesn't work properly when loading twice an image
                if (_image == null)
                    AutoScrollMinSize = this.Size;
                else
                    AutoScrollMinSize = new System.Drawing.Size(_image.Width, _image.Height);
                // Invalidate is needed because setting the field alone does not repaint the
                // control.
                this.Invalidate();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Scrolls so that image point (x, y) comes into view. ScrollControlIntoView only takes a
        /// control, so a throwaway label the size of the client area is placed at that point and
        /// removed again.
        /// </summary>
        public void ScrollTo(int x, int y)
        {
            this.SuspendLayout();
            //Create the dummy control
            Label dummy = new Label();

            //Must give it a size
            dummy.Width = this.ClientSize.Width;
            dummy.Height = this.ClientSize.Height;

            //Convert the relative coordinates to real-ones
            dummy.Location = new Point(x + this.AutoScrollPosition.X, y + this.AutoScrollPosition.Y);

            //Add it to the list of controls
            this.Controls.Add(dummy);

            //Make the container scroll to it.
            this.ScrollControlIntoView(dummy);

            //Remove it.
            this.Controls.Remove(dummy);
            dummy.Dispose();
            dummy = null;
            // Layout is suspended so that adding and removing the label does not trigger a layout
            // pass each time.
            this.ResumeLayout();
        }

        /// <summary>
        /// Math.Abs turns the negative scroll offset into a positive shift; clicking at client x 50
        /// while scrolled by -120 reports image x 170. OnMouseUp and OnMouseDown do the same.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Mouse coordinate transformation from the view onto the contained picture
            int X = e.X + Math.Abs(this.AutoScrollPosition.X);
            int Y = e.Y + Math.Abs(this.AutoScrollPosition.Y);
            MouseEventArgs transformed
                = new MouseEventArgs(e.Button, e.Clicks, X, Y, e.Delta);
            base.OnMouseMove(transformed);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Mouse coordinate transformation from the view onto the contained picture
            int X = e.X + Math.Abs(this.AutoScrollPosition.X);
            int Y = e.Y + Math.Abs(this.AutoScrollPosition.Y);
            MouseEventArgs transformed
                = new MouseEventArgs(e.Button, e.Clicks, X, Y, e.Delta);
            base.OnMouseUp(transformed);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Mouse coordinate transformation from the view onto the contained picture
            int X = e.X + Math.Abs(this.AutoScrollPosition.X);
            int Y = e.Y + Math.Abs(this.AutoScrollPosition.Y);
            MouseEventArgs transformed
                = new MouseEventArgs(e.Button, e.Clicks, X, Y, e.Delta);
            base.OnMouseDown(transformed);
        }

        // inhibit erasing background -> no flickering
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // With no image, the background is painted here because OnPaintBackground is
            // suppressed.
            if (_image == null)
            {
                base.OnPaintBackground(e);
                return;
            }
            // The translation matrix moves the image by the scroll offset, so it is always drawn
            // at image origin (0, 0) and scrolling is done by the transform alone.
            Matrix m = new Matrix(1, 0, 0, 1, this.AutoScrollPosition.X, this.AutoScrollPosition.Y);
            e.Graphics.Transform = m;
            m.Dispose();
            e.Graphics.DrawImage(_image,
                new Rectangle(0, 0, _image.Width, _image.Height),
                0, 0, _image.Width, _image.Height, GraphicsUnit.Pixel);

            base.OnPaint(e);
        }

        #endregion
    }
}
