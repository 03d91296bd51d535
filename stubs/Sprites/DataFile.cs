// Stand-in for the studio's unpublished sprite/tile engine: attribute reading shared by the sprite, tileset and map files.
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace Sprites
{
    /// <summary>
    /// Required attributes of the engine's XML data files; a missing one names the file and element.
    /// </summary>
    internal static class DataFile
    {
        internal static string Attr(XElement e, string name, string file)
        {
            XAttribute a = e.Attribute(name);
            if (a == null)
                throw new InvalidDataException(file + ": <" + e.Name + "> lacks " + name);
            return a.Value;
        }

        internal static int Int(XElement e, string name, string file)
        {
            return int.Parse(Attr(e, name, file), CultureInfo.InvariantCulture);
        }

        internal static float Num(XElement e, string name, string file)
        {
            return float.Parse(Attr(e, name, file), CultureInfo.InvariantCulture);
        }
    }
}
