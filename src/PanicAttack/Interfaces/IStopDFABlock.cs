using DeRail_2D.Components.Physics;
using DeRail_2D.Components.Objects;
using Microsoft.Xna.Framework;
using DeRail_2D;
using PanicAttack.Objects.Static;

namespace PanicAttack.Interfaces
{
    /// <summary>
    /// Implementers expose an Enabled flag.
    /// </summary>
    interface IStopDFABlock
    {
        bool Enabled { get; set; }
    }
}
