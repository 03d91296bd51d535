/*
 * Pairs a tile position with an ID; the empty constructor leaves the position at zero and the ID
 * at -1.
 */
using Microsoft.Xna.Framework;

namespace JumpnBounce
{
    public class WOTile
    {
        public Vector2 Position = Vector2.Zero;
        public int ID = -1;

        public WOTile()
        {
        }

        public WOTile(Vector2 Position, int ID)
        {
            this.Position = Position;
            this.ID = ID;
        }
    }
}
