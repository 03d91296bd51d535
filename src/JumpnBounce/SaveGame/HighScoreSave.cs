/*
 * Keeps the high scores and ghost recordings for the normal and director's cut level lists, in two
 * storage formats. The binary format is written by SaveCompressed and read back by the
 * BinaryReader constructor, so the two must keep the same field order. The XML format goes through
 * XmlSerializer in Save and Load. Each constructor and each successful load makes the instance the
 * static Current and hands it to SaveManager, and SaveCurrent writes Current in the binary format.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using JumpnBounce.Statics;
using PanicAttack.Utils;

namespace JumpnBounce.SaveGame
{
    public class HighScoreSave
    {
        /// <summary>
        /// Marked XmlIgnore so the static pointer is never written into the XML save.
        /// </summary>
        [XmlIgnore]
        public static HighScoreSave Current = null;
        /// <summary>
        /// True only while SaveCompressed is running.
        /// </summary>
        public bool Saving = false;
        /// <summary>
        /// One inner list per level, each holding that level's runs.
        /// </summary>
        public List<List<PuzzleRun>> HighScores = new List<List<PuzzleRun>>();
        public List<List<PuzzleRun>> DCHighScores = new List<List<PuzzleRun>>();
        public List<ObjectRecorder> Ghost = new List<ObjectRecorder>();
        public List<ObjectRecorder> DCGhost = new List<ObjectRecorder>();

        /// <summary>
        /// A fresh save with one empty score list of capacity 5 and one recorder per level, for
        /// both level lists; the bool only picks this overload.
        /// </summary>
        public HighScoreSave(bool dummyValue)
        {
            Current = this;
            SaveManager.CurrentHighScores = this;

            for (int i = 0; i < GlobalSettings.Instance.Levels.Count; i++)
            {
                HighScores.Add(new List<PuzzleRun>(5));
                Ghost.Add(new ObjectRecorder());
            }

            for (int i = 0; i < GlobalSettings.Instance.DirectorsCut.Count; i++)
            {
                DCHighScores.Add(new List<PuzzleRun>(5));
                DCGhost.Add(new ObjectRecorder());
            }
        }

        /// <summary>
        /// XmlSerializer builds objects through this parameterless constructor, so an XML load also
        /// sets Current here.
        /// </summary>
        public HighScoreSave()
        {
            Current = this;
            SaveManager.CurrentHighScores = this;
        }

        /// <summary>
        /// Layout: four counts, then each score list as a run count followed by its runs, then the
        /// same for the director's cut lists, then the ghosts and the director's cut ghosts with no
        /// count of their own.
        /// </summary>
        public HighScoreSave(BinaryReader r)
        {
            int highScoresCount = r.ReadInt32();
            int dcHighScoresCount = r.ReadInt32();
            int ghostCount = r.ReadInt32();
            int dcGhostCount = r.ReadInt32();

            HighScores = new List<List<PuzzleRun>>(highScoresCount);
            DCHighScores = new List<List<PuzzleRun>>(dcHighScoresCount);
            Ghost = new List<ObjectRecorder>(ghostCount);
            DCGhost = new List<ObjectRecorder>(dcGhostCount);

            int listCount = 0;
            for (int i = 0; i < highScoresCount; i++)
            {
                listCount = r.ReadInt32();
                HighScores.Add(new List<PuzzleRun>(listCount));

                for (int k = 0; k < listCount; k++)
                {
                    HighScores[i].Add(new PuzzleRun(r));
                }
            }

            for (int i = 0; i < dcHighScoresCount; i++)
            {
                listCount = r.ReadInt32();
                DCHighScores.Add(new List<PuzzleRun>(listCount));

                for (int k = 0; k < listCount; k++)
                {
                    DCHighScores[i].Add(new PuzzleRun(r));
                }
            }

            for (int i = 0; i < ghostCount; i++)
            {
                Ghost.Add(new ObjectRecorder(r));
            }

            for (int i = 0; i < dcGhostCount; i++)
            {
                DCGhost.Add(new ObjectRecorder(r));
            }

            // Current changes only after every read has succeeded.
            Current = this;
            SaveManager.CurrentHighScores = this;
        }

        /// <summary>
        /// Builds the save from a binary file and makes it Current. Any read error returns false
        /// and leaves Current as it was, since the constructor sets it only at its very end.
        /// </summary>
        public static bool LoadCompressed(string filename)
        {
            bool success = false;
            // An empty name returns false without touching any file.
            if (filename != "")
            {
                FileStream fs = null;
                BinaryReader br = null;
                try
                {
                    fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.None);
                    br = new BinaryReader(fs);
                    // The result is not kept because the constructor registers itself as Current.
                    new HighScoreSave(br);
                    success = true;
                }
                catch (System.Exception e)
                {

                }
                finally
                {
                    // Errors while closing are ignored, so the result still reflects the read
                    // alone.
                    try
                    {
                        if (br != null)
                            br.Close();
                        if (fs != null)
                            fs.Close();
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
            return success;
        }

        public bool SaveCompressed(string filename)
        {
            // Saving stays true for the whole write and is reset at the end, whether or not the
            // write succeeded.
            Saving = true;
            bool success = false;
            if (filename != "")
            {
                Stream outStream = null;
                BinaryWriter bw = null;
                try
                {
                    outStream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);
                    bw = new BinaryWriter(outStream);

                    // The four counts go first because the reader sizes its lists from them before
                    // reading any entries.
                    bw.Write(HighScores.Count);
                    bw.Write(DCHighScores.Count);
                    bw.Write(Ghost.Count);
                    bw.Write(DCGhost.Count);

                    for (int i = 0; i < HighScores.Count; i++)
                    {
                        // Each inner list's count goes before its runs so the reader knows how
                        // many to read.
                        bw.Write(HighScores[i].Count);
                        for (int j = 0; j < HighScores[i].Count; j++)
                            HighScores[i][j].AppendToStream(bw);
                    }
                    for (int i = 0; i < DCHighScores.Count; i++)
                    {
                        bw.Write(DCHighScores[i].Count);
                        for (int j = 0; j < DCHighScores[i].Count; j++)
                            DCHighScores[i][j].AppendToStream(bw);
                    }

                    // Ghosts are written back to back; their number is taken from the header
                    // alone.
                    for (int i = 0; i < Ghost.Count; i++)
                        Ghost[i].AppendToStream(bw);
                    for (int i = 0; i < DCGhost.Count; i++)
                        DCGhost[i].AppendToStream(bw);

                    success = true;
                }
                catch (System.Exception e)
                {
                }
                finally
                {
                    try
                    {
                        // The writer is flushed before the stream so buffered data reaches the
                        // file before both are closed.
                        if (bw != null)
                        {
                            bw.Flush();
                            if(outStream != null)
                                outStream.Flush();

                            bw.Close();

                            if (outStream != null)
                                outStream.Close();
                        }
                    }
                    catch (Exception e)
                    {

                    }
                }
            }
            Saving = false;
            return success;
        }

        /// <summary>
        /// Loads the XML format into Current; a missing file or any error returns false.
        /// </summary>
        public static bool Load(string filename)
        {
            FileStream stream = null;
            try
            {
                if (File.Exists(filename))
                {
                    stream = System.IO.File.OpenRead(filename);
                    XmlSerializer xs = new XmlSerializer(typeof(HighScoreSave));
                    XmlReaderSettings settings = new XmlReaderSettings();
                    // DTDs are prohibited and no resolver is set, so the reader resolves no
                    // external entities.
                    settings.DtdProcessing = DtdProcessing.Prohibit;
                    settings.XmlResolver = null;
                    Current = (HighScoreSave)xs.Deserialize(XmlReader.Create(stream, settings));
                    return true;
                }
                return false;

            }
            catch (System.Exception e)
            {
                return false;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }

        /// <summary>
        /// Writes this object in the XML format, with Current left out by its XmlIgnore attribute.
        /// </summary>
        public bool Save(string filename)
        {
            FileStream stream = null;
            try
            {
                stream = System.IO.File.Create(filename);
                XmlSerializer xs = new XmlSerializer(typeof(HighScoreSave));
                xs.Serialize(stream, this);
                return true;
            }
            catch (System.Exception e)
            {
                return false;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Flush();
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Saves in the binary format; with no Current it returns false without writing.
        /// </summary>
        public static bool SaveCurrent(string filename)
        {
            if (Current != null)
                return Current.SaveCompressed(filename);
            return false;
        }
    }
}
