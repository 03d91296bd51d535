// Stand-in for the studio's unpublished DeRail_2D engine: namespaces the game imports but uses nothing from (written from the game's callers).
// A namespace only exists in a referenced assembly when it holds a type, hence one internal marker class each.

namespace DeRail_2D.Components.AI.PathingAlgorithms { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Calculations { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Collisions { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Content { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Content.Tiles { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Core { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.CoreObjects { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Debug { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Debugging { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Input { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Level { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Managers { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Objects.CollisionObjects { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Objects.Controllable { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Objects.StaticObjects { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Particle_Systems { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Render { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.States { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Threading { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Timing { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Utilities { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Utility { internal static class NamespaceMarker { } }
namespace DeRail_2D.Components.Window { internal static class NamespaceMarker { } }
namespace DeRail_2D.DeRailCore.Statics { internal static class NamespaceMarker { } }
namespace DeRail_2D.DrawManagers { internal static class NamespaceMarker { } }
namespace DeRail_2D.Lib.XACT3 { internal static class NamespaceMarker { } }
namespace DeRail_2D.Maps { internal static class NamespaceMarker { } }
namespace DeRail_2D.Sharing { internal static class NamespaceMarker { } }
namespace DeRail_2D.Utilities { internal static class NamespaceMarker { } }

namespace DeRail_2D.Components.Behaviors
{
    /// <summary>
    /// Named only as an alias target by the game.
    /// </summary>
    public class Behavior
    {
    }
}
