using DeRail_2D;
using DeRail_2D.Components.Physics;
using Microsoft.Xna.Framework;
using PanicAttack.Objects.Enemies;

namespace JumpnBounce.Interfaces
{
    /// <summary>
    /// Each variant has only the Enabled flag, which marks whether the object currently acts.
    /// </summary>
    interface IMakeEnemyTurn
    {
        bool Enabled { get; set; }
    }
    interface IMakeHorizontalEnemyTurn
    {
        bool Enabled { get; set; }
    }
    interface IMakeVerticalEnemyTurn 
    {
        bool Enabled { get; set; }
    }
    /// <summary>
    /// Marks objects that break a breakable block they touch.
    /// </summary>
    interface IBreakBreakables
    {
    }
}
