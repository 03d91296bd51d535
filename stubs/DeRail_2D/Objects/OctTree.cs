// Stand-in for the studio's unpublished DeRail_2D engine: the spatial index of a game state's objects (written from the game's callers).
using System;
using System.Collections.Generic;
using DeRail_2D.Components.Objects;
using Microsoft.Xna.Framework;

namespace DeRail_2D
{
    /// <summary>
    /// A uniform grid over the level (2-D despite the name). An object sits in every cell its box
    /// covers; boxes beyond the edges fall into the border cells.
    /// </summary>
    public class OctTree
    {
        const int MaxCells = 1 << 18;
        readonly OctTreeNode[] nodes;
        readonly int columns, rows, cellSize;
        readonly float left, top;

        /// <param name="edges">X top, Y right, Z bottom, W left.</param>
        public OctTree(Vector4 edges)
        {
            left = Finite(Math.Min(edges.W, edges.Y));
            top = Finite(Math.Min(edges.X, edges.Z));
            float width = Finite(Math.Abs(edges.Y - edges.W));
            float height = Finite(Math.Abs(edges.Z - edges.X));
            cellSize = 128;
            while (true)
            {
                columns = Math.Max(1, (int)Math.Ceiling(width / cellSize));
                rows = Math.Max(1, (int)Math.Ceiling(height / cellSize));
                if ((long)columns * rows <= MaxCells)
                    break;
                cellSize *= 2;
            }
            nodes = new OctTreeNode[columns * rows];
            for (int i = 0; i < nodes.Length; i++)
                nodes[i] = new OctTreeNode(this);
        }

        /// <summary>
        /// The cell holding the point and its eight neighbours.
        /// </summary>
        public IEnumerable<OctTreeNode> GetSurronding(Vector2 position)
        {
            int cx = Column(position.X), cy = Row(position.Y);
            List<OctTreeNode> result = new List<OctTreeNode>();
            for (int y = Math.Max(0, cy - 1); y <= Math.Min(rows - 1, cy + 1); y++)
                for (int x = Math.Max(0, cx - 1); x <= Math.Min(columns - 1, cx + 1); x++)
                    result.Add(nodes[y * columns + x]);
            return result;
        }

        /// <summary>
        /// Puts the object into the cells its TransformedBoundingRectangle covers (moving it out
        /// of any others).
        /// </summary>
        internal void Place(DeRailObject obj)
        {
            Rectangle r = obj.TransformedBoundingRectangle;
            Rectangle range = new Rectangle(Column(r.Left), Row(r.Top), 0, 0);
            range.Width = Column(r.Right) - range.X;
            range.Height = Row(r.Bottom) - range.Y;
            if (obj.tree == this && obj.cellRange == range && obj.cells.Count > 0)
                return;
            if (obj.tree != null)
                obj.tree.Remove(obj);
            for (int y = range.Top; y <= range.Bottom; y++)
            {
                for (int x = range.Left; x <= range.Right; x++)
                {
                    OctTreeNode node = nodes[y * columns + x];
                    node.Objects.Add(obj);
                    obj.cells.Add(node);
                }
            }
            obj.tree = this;
            obj.cellRange = range;
            obj.Node = obj.cells[0];
        }

        internal void Remove(DeRailObject obj)
        {
            foreach (OctTreeNode node in obj.cells)
                node.Objects.Remove(obj);
            obj.cells.Clear();
            obj.tree = null;
            obj.Node = null;
        }

        /// <summary>
        /// Every object in the cells the box covers, each once.
        /// </summary>
        internal List<DeRailObject> Query(Rectangle box)
        {
            List<DeRailObject> result = new List<DeRailObject>();
            HashSet<DeRailObject> seen = new HashSet<DeRailObject>();
            for (int y = Row(box.Top); y <= Row(box.Bottom); y++)
            {
                for (int x = Column(box.Left); x <= Column(box.Right); x++)
                {
                    foreach (DeRailObject obj in nodes[y * columns + x].Objects)
                    {
                        if (seen.Add(obj))
                            result.Add(obj);
                    }
                }
            }
            return result;
        }

        int Column(float x)
        {
            return Clamp((int)Math.Floor((x - left) / cellSize), columns);
        }

        int Row(float y)
        {
            return Clamp((int)Math.Floor((y - top) / cellSize), rows);
        }

        static int Clamp(int value, int count)
        {
            return value < 0 ? 0 : value >= count ? count - 1 : value;
        }

        static float Finite(float value)
        {
            return float.IsFinite(value) ? value : 0;
        }
    }

    /// <summary>
    /// One cell of the OctTree.
    /// </summary>
    public class OctTreeNode
    {
        readonly OctTree tree;

        internal OctTreeNode(OctTree tree)
        {
            this.tree = tree;
            Objects = new List<DeRailObject>();
        }

        public List<DeRailObject> Objects { get; private set; }

        /// <summary>
        /// Takes the object out of the tree (from every cell it covers), so collision checks no
        /// longer find it.
        /// </summary>
        public void RemoveObject(DeRailObject obj)
        {
            if (obj.tree == tree)
                tree.Remove(obj);
            else
                Objects.Remove(obj);
        }
    }
}
