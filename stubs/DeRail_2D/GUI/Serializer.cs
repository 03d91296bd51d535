// Stand-in for the studio's unpublished DeRail_2D engine: GUI library loader (written from the game's callers).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DeRail_2D.Components.GUI.Controls;

namespace DeRail_2D.Components.GUI
{
    /// <summary>
    /// Root element of Content/GUI/GUILibrary.xml: one child element per screen, named after its
    /// type (&lt;GUI&gt;, &lt;ControllerSelectGUI&gt;, ...), holding one element per control,
    /// also named after its type.
    /// </summary>
    [XmlRoot("GUILibrary")]
    public class GUILibrary
    {
        public List<GUI> GUIs = new List<GUI>();
    }

    /// <summary>Reads the GUI library with XmlSerializer and the registered screen and control types.</summary>
    public static class Serializer
    {
        internal const string LibraryPath = "Content/GUI/GUILibrary.xml";
        static readonly List<Type> guiTypes = new List<Type>();
        static readonly List<Type> controlTypes = new List<Type>();

        public static void SetupDefaultTypes()
        {
            AddSupportedTypes(typeof(GUI));
            AddSupportedTypes(typeof(GUIControl));
            AddSupportedTypes(typeof(GUILabel));
            AddSupportedTypes(typeof(GUITexture));
            AddSupportedTypes(typeof(GUIContainer));
        }

        /// <summary>Registers a screen type (GUI subclass) or control type (GUIControl subclass).</summary>
        public static void AddSupportedTypes(Type type)
        {
            List<Type> list = typeof(GUI).IsAssignableFrom(type) ? guiTypes
                : typeof(GUIControl).IsAssignableFrom(type) ? controlTypes
                : throw new ArgumentException(type + " is neither a GUI nor a GUIControl.");
            if (!list.Contains(type))
                list.Add(type);
        }

        /// <summary>Loads every screen of the library; screens are then activated by name.</summary>
        public static void LoadGUILibrary()
        {
            string path = File.Exists(LibraryPath) ? LibraryPath : Path.Combine(AppContext.BaseDirectory, LibraryPath);
            GUILibrary library;
            using (Stream stream = File.OpenRead(path))
                library = (GUILibrary)CreateSerializer().Deserialize(stream);
            Dictionary<string, GUI> screens = new Dictionary<string, GUI>();
            foreach (GUI gui in library.GUIs)
                screens[gui.Name] = gui;
            GUI.Library = screens;
        }

        static XmlSerializer CreateSerializer()
        {
            XmlAttributeOverrides overrides = new XmlAttributeOverrides();
            overrides.Add(typeof(GUILibrary), "GUIs", ElementsFor(guiTypes));
            overrides.Add(typeof(GUI), "Controls", ElementsFor(controlTypes));
            overrides.Add(typeof(GUIContainer), "Controls", ElementsFor(controlTypes));
            return new XmlSerializer(typeof(GUILibrary), overrides);
        }

        static XmlAttributes ElementsFor(List<Type> types)
        {
            XmlAttributes attributes = new XmlAttributes();
            foreach (Type type in types)
                attributes.XmlElements.Add(new XmlElementAttribute(type.Name, type));
            return attributes;
        }
    }
}
