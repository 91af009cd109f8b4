/*
 * A text control that sizes itself to its measured text and draws that text with the same
 * typographic format. Changes to Text, Font and MultiLine trigger layout. For single-line text,
 * layout sets both width and height; with MultiLine it keeps the width, wraps the text to it and
 * sets only the height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JalmeTro.AppServices {
    /// <summary>
    /// An alternative to the Label control, because it reports its size better.
    /// </summary>
    public class SizedLabel : Control {
        private bool _multiLine;

        public SizedLabel(){
            // Repaints on every resize, because wrapping depends on the width.
            this.SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public bool MultiLine {
            get { return _multiLine; }
            set {
                if(_multiLine != value){
                    _multiLine = value;
                    this.PerformLayout(this, "MultiLine");
                }
            }
        }

        protected override void OnTextChanged(EventArgs e) {
            base.OnTextChanged(e);
            this.PerformLayout(this, "Text");
            this.Invalidate();
        }

        protected override void OnFontChanged(EventArgs e) {
            base.OnFontChanged(e);
            this.PerformLayout(this, "Font");
            this.Invalidate();
        }

        protected override void OnLayout(LayoutEventArgs levent) {
            base.OnLayout(levent);
            Size size;
            // Empty text collapses the control to zero size, or to zero height when MultiLine is
            // set.
            if(this.Text == null || this.Text.Length == 0){
                size = Size.Empty;
            }else{
                using(Graphics graphics = this.CreateGraphics()){
                    using(StringFormat format = new StringFormat(StringFormat.GenericTypographic)){
                        // One range covering the whole text yields one region. Its right and
                        // bottom edges give the extent, rounded up, so 123.2 by 17.6 becomes 124
                        // by 18.
                        format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(0, this.Text.Length) });
                        // Single-line text is measured against an unbounded width so it never
                        // wraps.
                        Region[] regions = graphics.MeasureCharacterRanges(this.Text, Font, new RectangleF(0, 0, MultiLine ? Width : float.MaxValue, float.MaxValue), format);
                        SizeF maxsize = new SizeF(0, 0);
                        foreach(Region region in regions){
                            RectangleF bounds = region.GetBounds(graphics);
                            maxsize.Width = Math.Max(maxsize.Width, bounds.Right);
                            maxsize.Height = Math.Max(maxsize.Height, bounds.Bottom);
                        }
                        size = new Size((int)Math.Ceiling(maxsize.Width), (int)Math.Ceiling(maxsize.Height));
                    }
                }
            }
            if(this.MultiLine){
                this.Height = size.Height;
            }else{
                this.Size = size;
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            if(Text != null && Text.Length != 0){
                using(StringFormat format = new StringFormat(StringFormat.GenericTypographic)){
                    using(Brush foreBrush = new SolidBrush(this.ForeColor)){
                        e.Graphics.DrawString(Text, Font, foreBrush, new RectangleF(0, 0, Width, Height), format);
                    }
                }
            }
        }

        /// <summary>
        /// An empty default, so a new instance has no size until layout measures its text.
        /// </summary>
        protected override Size DefaultSize {
            get { return Size.Empty; }
        }

        /// <summary>
        /// The designer persists Size only for MultiLine, where the width is chosen by the user; a
        /// single-line size is recomputed from the text.
        /// </summary>
        private bool ShouldSerializeSize() {
            return this.MultiLine;
        }
    }
}
