// Stand-in for the studio's unpublished DeRail_2D engine: physics and collision type flags (written from the game's callers).
namespace DeRail_2D.Components.Physics
{
    /// <summary>
    /// How an object moves. Names that mean the same thing are aliases of one value; the object
    /// tilesets name them in XML.
    /// </summary>
    public enum PhysicsTypes
    {
        PT_STATIC = 0,
        STATIC = PT_STATIC,
        StaticObject = PT_STATIC,
        PH_STATIC = PT_STATIC,
        PT_GRAVITY = 1,
        GRAVITY = PT_GRAVITY,
        PT_MOVE = 2,
        DYNAMIC = PT_MOVE,
        PT_FLOATING = 3,
        PT_IMMOBILE = 4,
        FIXED = PT_IMMOBILE,
        PT_PLATFORM = 5,
        NonCollidable = 6,
    }

    /// <summary>
    /// Collision flags. CT_WORLD makes an object an obstacle; Top/Bottom/Left/Right name its solid
    /// faces (Top = StaticCollisionTypes.CT_DOWN, solid from above; Bottom = CT_UP; Left = CT_LEFT;
    /// Right = CT_RIGHT), and an obstacle with none of them is solid on every face.
    /// CT_SPECIAL1/CT_SPECIAL2 make it a slope falling to the right/left. Bottom is also the
    /// player's CT_NORMAL and Top the bullet's CT_ABOVE_BG_3, so PlayerObject.CollideWithBullet
    /// finds CT_UP on the player and CT_DOWN on the bullet it is resolving.
    /// </summary>
    public enum CollisionTypes
    {
        CT_NONE = 0,
        NONE = CT_NONE,
        CT_WORLD = 1,
        Top = 2,
        CT_ABOVE_BG_3 = Top,
        Bottom = 3,
        CT_NORMAL = Bottom,
        Left = 4,
        Right = 5,
        CT_FG1 = 6,
        CT_FG2 = 7,
        CT_FG3 = 8,
        CT_SPECIAL1 = 9,
        CT_SPECIAL2 = 10,
        CT_PLAYER = 11,
        PLAYER = CT_PLAYER,
        CT_ENEMY = 12,
        CT_ENEMIES = CT_ENEMY,
        ENEMY = CT_ENEMY,
        CT_OBJECT = 13,
        CT_PICKUPS = 14,
        CT_LIGHTNING = 15,
        CT_BOMB = 16,
        CT_BALLENEMY = 17,
        CT_BREAKABLE = 18,
        CT_SLIDE_COL = 19,
        SEMISOLID = 20,
        PLATFORM = 21,
        ENABLE = 22,
        KILLER_SURFACE = 23,
        MAGNET_SURFACE = 24,
    }

    /// <summary>
    /// The world flag and the face flags under the names the static world code uses.
    /// </summary>
    public static class StaticCollisionTypes
    {
        public const CollisionTypes CT_WORLD = CollisionTypes.CT_WORLD;
        public const CollisionTypes CT_UP = CollisionTypes.Bottom;
        public const CollisionTypes CT_DOWN = CollisionTypes.Top;
        public const CollisionTypes CT_LEFT = CollisionTypes.Left;
        public const CollisionTypes CT_RIGHT = CollisionTypes.Right;
    }
}
