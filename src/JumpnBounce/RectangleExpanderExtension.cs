using Microsoft.Xna.Framework;

namespace JumpnBounce
{
    public static class RectangleExpanderExtension
    {

        /// <summary>
        /// Rectangle is a struct, so the caller's rectangle is left unchanged and the grown copy is
        /// returned.
        /// </summary>
        public static Rectangle Expand(this Rectangle rec, Rectangle add)
        {
            if(add.Left < rec.Left)
            {
                // delta is negative, so X moves left and Width grows by the same amount, keeping
                // Right fixed. With X 10, Width 5 and add.Left 4, X becomes 4 and Width 11.
                int delta = add.Left - rec.Left;
                rec.X = rec.X + delta;
                rec.Width = rec.Width - delta;
            }

            if(add.Top < rec.Top)
            {
                int delta = add.Top - rec.Top;
                rec.Y = rec.Y + delta;
                rec.Height = rec.Height - delta;
            }

            if (add.Right > rec.Right)
            {
                int delta = add.Right - rec.Right;
                rec.Width = rec.Width + delta;
            }

            if (add.Bottom > rec.Bottom)
            {
                int delta = add.Bottom - rec.Bottom;
                rec.Height = rec.Height + delta;
            }
            return rec;
        }

    }

}
