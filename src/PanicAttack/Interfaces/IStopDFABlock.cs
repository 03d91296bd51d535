using DeRail_2D.Components.Physics;
using DeRail_2D.Components.Objects;
using Microsoft.Xna.Framework;
using DeRail_2D;

namespace PanicAttack.Interfaces
{
    /// <summary>
    /// Implementers expose an Enabled flag.
    /// </summary>
    interface IStopDFABlock
    {
        bool Enabled { get; set; }
    }
    /// <summary>
    /// Marks solid ground that is not slope ground.
    /// </summary>
    interface IAmSolid
    {
    }
}
