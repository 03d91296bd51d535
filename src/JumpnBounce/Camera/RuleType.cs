/*
 * Names ten camera rule kinds, seven prefixed Border and three prefixed Track; only the names and
 * their order are defined here.
 */
using DeRail_2D;
using DeRail_2D.Components.Objects;
using Microsoft.Xna.Framework;
using PanicAttack.Objects.Enemies;
using PanicAttack.Objects.Pickups;
using PanicAttack.Objects.Special;

namespace JumpnBounce.Camera
{

    public enum RuleType
    {
        BorderY,
        BorderX,
        Border,
        BorderYMinX,
        BorderYMaxX,
        BorderXMinY,
        BorderXMaxY,
        TrackY,
        TrackX,
        Track,
    }
}
