/*
 * Extends the WinForms button with border settings and colour aliases that read and write
 * BackColor and ForeColor. OnPaint draws the border after the normal button paints.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace id.go.torlator.fenlerio.bbm.Helper.UI.RJControls
{
    /// <summary>
    /// A flat button that draws its own border.
    /// </summary>
    public class RjButton : Button
    {
        public int BorderSize { get; set; }

        public int BorderRadius { get; set; }

        public Color BorderColor { get; set; }

        public Color BackgroundColor
        {
            get => BackColor;
            set => BackColor = value;
        }

        public Color TextColor
        {
            get => ForeColor;
            set => ForeColor = value;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (BorderSize <= 0)
                return;
            // Inset alignment keeps the pen inside the rectangle, and Width - 1 by Height - 1 ends
            // on the last pixel, so a thick border stays on the button.
            using (var pen = new Pen(BorderColor, BorderSize) { Alignment = PenAlignment.Inset })
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
        }
    }
}
