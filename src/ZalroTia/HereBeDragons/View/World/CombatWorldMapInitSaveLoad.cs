/*
 * Converts a combat world map description between a WorldMapData object and XML. LoadInitData
 * reads a TextAsset from a Unity Resources folder. SaveInitData writes an indented .xml file into
 * the matching folder under Assets/_Game/Resources, so a map it saved can be loaded by name
 * without the extension. The layout is a WorldBoard root with a Name attribute, followed by Size,
 * TileSize and BeginPosition elements, each holding x and y. Both methods catch their own
 * exceptions, log the outcome and return it as a bool.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;
using ZalroTia.HereBeDragons.Data.Combat.Board;

namespace ZalroTia.HereBeDragons.View.World
{
    public class CombatWorldMapInitSaveLoad
    {
        /// <summary>
        /// This path is relative to a Resources root: Resources.Load uses it as is, and
        /// CurrentFilePath prefixes it with the on-disk folder.
        /// </summary>
        private string relativePath = "SaveData/CombatScene/WorldMap/";

        /// <summary>
        /// Gives a path relative to the working directory, with no extension; SaveInitData adds
        /// .xml.
        /// </summary>
        private string CurrentFilePath(string filename)
        {
            return "Assets/_Game/Resources/" + relativePath + filename;
        }

        /// <summary>
        /// Fills data in place and returns true only if the resource exists and every attribute
        /// parses; fields set before an error keep their new values. The root element's name is not
        /// checked. The three child elements are found by forward search, so they must appear in
        /// the order SaveInitData writes them.
        /// </summary>
        public bool LoadInitData(string filename, ref WorldMapData data)
        {
            bool success = true;
            XmlTextReader reader = null;
            try
            {
                // Resources.Load returns null when no asset exists at that path, which gives a
                // false result with data untouched.
                TextAsset textasset = Resources.Load(relativePath + filename) as TextAsset;
                if (textasset != null)
                {
                    StringReader sr = new StringReader(textasset.text);
                    Debug.Log(textasset.text);
                    reader = new XmlTextReader(sr);
                    // With no resolver, references to external DTDs or entities in the text are
                    // not fetched.
                    reader.XmlResolver = null;
                    // Skips the indentation whitespace that SaveInitData writes.
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    // Moves past the declaration onto the root element, whose Name attribute is
                    // read next.
                    reader.MoveToContent();
                    data.WorldCombatName = reader.GetAttribute("Name");

                    // If Size is absent, the reader ends at end of input and GetAttribute returns
                    // null; float.Parse then throws and the load fails.
                    reader.ReadToFollowing("Size");
                    // The invariant culture means "12.5" reads as 12.5 on any device culture,
                    // matching SaveInitData's output.
                    data.Size.X = float.Parse(reader.GetAttribute("x"), CultureInfo.InvariantCulture);
                    data.Size.Y = float.Parse(reader.GetAttribute("y"), CultureInfo.InvariantCulture);

                    reader.ReadToFollowing("TileSize");
                    data.TileSize.X = float.Parse(reader.GetAttribute("x"), CultureInfo.InvariantCulture);
                    data.TileSize.Y = float.Parse(reader.GetAttribute("y"), CultureInfo.InvariantCulture);

                    reader.ReadToFollowing("BeginPosition");
                    data.BeginPosition.X = float.Parse(reader.GetAttribute("x"), CultureInfo.InvariantCulture);
                    data.BeginPosition.Y = float.Parse(reader.GetAttribute("y"), CultureInfo.InvariantCulture);
                }
                else
                {
                    success = false;
                }
            }
            catch (XmlException xe)
            {
                // Errors are only printed and turned into a false result; SaveLoadLog still runs
                // after the finally block.
                Console.Write(xe.Message);
                success = false;
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
                success = false;
            }
            finally
            {
                // The reader stays null when the resource was missing, hence the check before
                // closing.
                if (reader != null)
                {
                    reader.Close();
                }
            }
            SaveLoadLog(success, true);
            return success;
        }

        /// <summary>
        /// Overwrites any existing file of that name. The file exists as soon as the writer opens
        /// it, so an exception partway through can leave it incomplete.
        /// </summary>
        public bool SaveInitData(string filename, WorldMapData data)
        {
            bool success = true;
            XmlTextWriter writer = null;
            try
            {
                // Open a file for writing
                writer = new XmlTextWriter(CurrentFilePath(filename) + ".xml", Encoding.UTF8);
                writer.Formatting = Formatting.Indented;

                // Start the document
                writer.WriteStartDocument(true);

                // Start a element
                writer.WriteStartElement("WorldBoard");

                // Name goes on the root element, where LoadInitData reads it right after
                // MoveToContent.
                writer.WriteAttributeString("Name", data.WorldCombatName);

                writer.WriteStartElement("Size");
                // Invariant formatting keeps '.' as the decimal separator; for example, 0.5 is
                // always written as "0.5".
                writer.WriteAttributeString("x", data.Size.X.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("y", data.Size.Y.ToString(CultureInfo.InvariantCulture));
                writer.WriteEndElement();

                writer.WriteStartElement("TileSize");
                writer.WriteAttributeString("x", data.TileSize.X.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("y", data.TileSize.Y.ToString(CultureInfo.InvariantCulture));
                writer.WriteEndElement();

                writer.WriteStartElement("BeginPosition");
                writer.WriteAttributeString("x", data.BeginPosition.X.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("y", data.BeginPosition.Y.ToString(CultureInfo.InvariantCulture));
                writer.WriteEndElement();

                // End the document
                writer.WriteEndDocument();
            }
            catch (XmlException xe)
            {
                Console.Write(xe.Message);
                success = false;
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
                success = false;
            }
            finally
            {
                // Close the document and file
                if (writer != null)
                {
                    // Close flushes buffered output, so the file is complete only after this runs.
                    writer.Close();
                }
            }
            SaveLoadLog(success, false);
            return success;
        }

        /// <summary>
        /// For example, (true, false) logs "Saving data to xml file was ended with success".
        /// </summary>
        private void SaveLoadLog(bool success, bool isLoading)
        {
            string s = success ? "success" : "failure";
            string t = isLoading ? "Loading" : "Saving";
            Debug.Log(t + " data to xml file was ended with " + s);
        }
    }
}
