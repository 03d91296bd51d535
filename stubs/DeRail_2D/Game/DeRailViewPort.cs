// Stand-in for the studio's unpublished DeRail_2D engine: the camera view port (written from the game's callers).
using Microsoft.Xna.Framework;

namespace DeRail_2D.Components
{
    /// <summary>
    /// The camera: world-space top-left Position over a fixed 1280x720 screen.
    /// </summary>
    public class DeRailViewPort
    {
        public Vector2 Position;

        public Rectangle View
        {
            get { return new Rectangle(0, 0, ScreenWidth, ScreenHeight); }
        }

        public int ScreenWidth
        {
            get { return 1280; }
        }

        public int ScreenHeight
        {
            get { return 720; }
        }
    }
}
