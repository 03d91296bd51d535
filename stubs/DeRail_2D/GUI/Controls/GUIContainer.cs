// Stand-in for the studio's unpublished DeRail_2D engine: GUI container control (written from the game's callers).
using System.Collections.Generic;

namespace DeRail_2D.Components.GUI.Controls
{
    /// <summary>A control with child controls positioned relative to it; hiding it hides them.</summary>
    public class GUIContainer : GUIControl
    {
        /// <summary>Child controls (element names per type are set up by the Serializer).</summary>
        public List<GUIControl> Controls = new List<GUIControl>();

        public override void Initialize()
        {
            base.Initialize();
            foreach (GUIControl child in Controls)
            {
                child.Parent = this;
                child.Initialize();
            }
        }

        protected override void DrawVisual()
        {
            base.DrawVisual();
            foreach (GUIControl child in Controls)
                child.Draw();
        }
    }
}
