/*
 * Converts a combat board description between a CombatMapData object and an XML document.
 * LoadInitData reads the XML from a TextAsset in a Unity Resources folder. SaveInitData writes an
 * .xml file into the matching folder under Assets/_Game/Resources, so a board it saved can later
 * be loaded by name without the extension. Both methods use one element layout: a CombatBoard root
 * carrying Name, Columns and Rows, then four x/y/z vectors, a list of ship start coordinates, and
 * one EntityData element per entity. Each method catches its own exceptions, logs the outcome
 * through SaveLoadLog and returns it as a bool.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;
using Assets._Game.Scripts.Data.Config;
using ZalroTia.HereBeDragons.Data.Combat.Board;
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.View.World
{
    /// <summary>
    /// Holds no state besides the fixed folder, so a new instance can be created for each call.
    /// </summary>
    public class CombatMapInitSaveLoad
    {
        /// <summary>
        /// This folder is relative to a Resources root, and the trailing slash is needed because
        /// the file name is appended directly. Resources.Load uses it as is, while CurrentFilePath
        /// prefixes it with the on-disk Resources folder for writing.
        /// </summary>
        private string relativePath = "SaveData/CombatScene/CombatMap/";

        /// <summary>
        /// Builds a path relative to the process working directory, with no extension; SaveInitData
        /// appends .xml. For example, filename "Arena" gives
        /// Assets/_Game/Resources/SaveData/CombatScene/CombatMap/Arena.
        /// </summary>
        private string CurrentFilePath(string filename)
        {
            return "Assets/_Game/Resources/" + relativePath + filename;
        }

        /// <summary>
        /// Fills the caller's data in place and returns true only if the resource exists and every
        /// value parses. On failure, fields assigned before the error keep their new values, so
        /// data can be left partly filled. Elements are found with forward-only searches, so the
        /// XML must list them in the order SaveInitData writes them. An element placed out of order
        /// is passed over, and the reads after it then fail or pick up later elements.
        /// </summary>
        public bool LoadInitData(string filename, ref CombatMapData data)
        {
            bool success = true;
            XmlTextReader reader = null;
            try
            {
                // Resources.Load takes the path without an extension and returns null when no
                // asset exists there. That case leads to the false result in the else branch
                // rather than to an exception.
                TextAsset textasset = Resources.Load(relativePath + filename) as TextAsset;
                if (textasset != null)
                {
                    StringReader sr = new StringReader(textasset.text);
                    // Writes the whole raw XML text to the Unity console on every load.
                    Debug.Log(textasset.text);
                    reader = new XmlTextReader(sr);
                    // With no resolver, references to external DTDs or entities in the text are
                    // not fetched.
                    reader.XmlResolver = null;
                    // Skips the indentation whitespace produced by SaveInitData's indented output,
                    // so navigation sees only element nodes.
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    // Moves past the XML declaration onto the root element, so the GetAttribute
                    // calls that follow read the CombatBoard attributes.
                    reader.MoveToContent();
                    data.CombatBoardName = reader.GetAttribute("Name");
                    // XmlConvert.ToInt32 throws when the attribute is missing or is not an
                    // integer, which ends the load with failure.
                    data.Columns = XmlConvert.ToInt32(reader.GetAttribute("Columns"));
                    data.Rows = XmlConvert.ToInt32(reader.GetAttribute("Rows"));

                    // A fresh list replaces whatever list the caller passed in, so entities are
                    // never appended to earlier contents.
                    data.EntitiesInitalData = new List<EntityInitalData>();

                    //AreaSize
                    reader.ReadToFollowing("AreaSize");
                    string s = reader.GetAttribute("x");
                    float f = float.Parse(s, CultureInfo.InvariantCulture);
                    // Parsing with the invariant culture expects '.' as the decimal separator,
                    // which matches how SaveInitData writes floats. For example, "2.5" reads as
                    // 2.5 whatever the device culture. A missing attribute gives null here, and
                    // float.Parse then throws.
                    data.AreaSize.X = float.Parse(reader.GetAttribute("x"), CultureInfo.InvariantCulture);
                    data.AreaSize.Y = float.Parse(reader.GetAttribute("y"), CultureInfo.InvariantCulture);
                    data.AreaSize.Z = float.Parse(reader.GetAttribute("z"), CultureInfo.InvariantCulture);

                    //AreaOffset
                    reader.ReadToFollowing("AreaOffset");
                    data.AreaOffset.X = float.Parse(reader.GetAttribute("x"), CultureInfo.InvariantCulture);
                    data.AreaOffset.Y = float.Parse(reader.GetAttribute("y"), CultureInfo.InvariantCulture);
                    data.AreaOffset.Z = float.Parse(reader.GetAttribute("z"), CultureInfo.InvariantCulture);

                    //AreaCenterPosition
                    reader.ReadToFollowing("AreaCenterPosition");
                    data.AreaCenterPosition.X = float.Parse(reader.GetAttribute("x"), CultureInfo.InvariantCulture);
                    data.AreaCenterPosition.Y = float.Parse(reader.GetAttribute("y"), CultureInfo.InvariantCulture);
                    data.AreaCenterPosition.Z = float.Parse(reader.GetAttribute("z"), CultureInfo.InvariantCulture);

                    //GridUnitSize
                    reader.ReadToFollowing("GridUnitSize");
                    data.GridUnitSize.X = float.Parse(reader.GetAttribute("x"), CultureInfo.InvariantCulture);
                    data.GridUnitSize.Y = float.Parse(reader.GetAttribute("y"), CultureInfo.InvariantCulture);
                    data.GridUnitSize.Z = float.Parse(reader.GetAttribute("z"), CultureInfo.InvariantCulture);

                    //ShipsStartPosiotions
                    reader.ReadToFollowing("ShipsStartPosiotions");
                    // The list is created even if the container element is absent. In that case
                    // the reader has reached end of input, ReadToDescendant returns false, and the
                    // list stays empty.
                    data.ShipsStartPosiotions = new List<MapCoordinates>();
                    
                    // ReadToDescendant moves to the container's first Coordinates child; if there
                    // is none, the do-while body is skipped. Each ReadToNextSibling call steps to
                    // the next Coordinates at the same level. After the last one it returns false
                    // and leaves the reader on the container's end tag, from which the entity
                    // search continues.
                    if (reader.ReadToDescendant("Coordinates"))
                    do
                    {
                        MapCoordinates mapCoordinates = new MapCoordinates();
                        mapCoordinates.X = float.Parse(reader.GetAttribute("x"), CultureInfo.InvariantCulture);
                        mapCoordinates.Y = float.Parse(reader.GetAttribute("y"), CultureInfo.InvariantCulture);
                        mapCoordinates.Z = float.Parse(reader.GetAttribute("z"), CultureInfo.InvariantCulture);
                        data.ShipsStartPosiotions.Add(mapCoordinates);
                    } while (reader.ReadToNextSibling("Coordinates"));

                    //Entities Init Data
                    while (reader.NodeType != XmlNodeType.None)
                    {
                        // The loop condition only turns false at end of input, where NodeType
                        // becomes None. The usual exit is the failed EntityData search below. Each
                        // pass reads one entity and its Origin, Rotation and Scale children.
                        EntityInitalData entityData = new EntityInitalData();
                        
                        // A false result means no EntityData remains after the current position,
                        // so the object created above is dropped and the loop ends.
                        if (reader.ReadToFollowing("EntityData") == false)
                        {
                            break;
                        }
                        // Enum.Parse is case-sensitive. It throws when PrefabName is missing or
                        // names no EntityName member, which aborts the whole load; entities read
                        // before that point stay in the list.
                        entityData.EntityName = (Assets._Game.Scripts.Data.Config.EntityName)Enum.Parse(typeof(Assets._Game.Scripts.Data.Config.EntityName), reader.GetAttribute("PrefabName"));

                        // XmlConvert.ToBoolean accepts true, false, 1 or 0, which covers the
                        // lowercase value SaveInitData writes.
                        entityData.IsEnemy = XmlConvert.ToBoolean(reader.GetAttribute("IsEnemy"));

                        //Origin
                        reader.ReadToFollowing("Origin");
                        // ReadToFollowing searches forward in document order, not only inside the
                        // current EntityData. An entity that lacks Origin would therefore take the
                        // next entity's Origin and shift every read after it.
                        entityData.Origin.X = float.Parse(reader.GetAttribute("x"), CultureInfo.InvariantCulture);
                        entityData.Origin.Y = float.Parse(reader.GetAttribute("y"), CultureInfo.InvariantCulture);
                        entityData.Origin.Z = float.Parse(reader.GetAttribute("z"), CultureInfo.InvariantCulture);

                        //Rotation
                        reader.ReadToFollowing("Rotation");
                        entityData.Rotation.X = float.Parse(reader.GetAttribute("x"), CultureInfo.InvariantCulture);
                        entityData.Rotation.Y = float.Parse(reader.GetAttribute("y"), CultureInfo.InvariantCulture);
                        entityData.Rotation.Z = float.Parse(reader.GetAttribute("z"), CultureInfo.InvariantCulture);

                        //Scale
                        reader.ReadToFollowing("Scale");
                        entityData.Scale.X = float.Parse(reader.GetAttribute("x"), CultureInfo.InvariantCulture);
                        entityData.Scale.Y = float.Parse(reader.GetAttribute("y"), CultureInfo.InvariantCulture);
                        entityData.Scale.Z = float.Parse(reader.GetAttribute("z"), CultureInfo.InvariantCulture);

                        // An entity is added only after all three of its vectors have parsed, so
                        // an entity that fails is never placed in the list.
                        data.EntitiesInitalData.Add(entityData);
                    }
                }
                else
                {
                    // A missing resource counts as failure, and nothing in data has been touched
                    // at this point.
                    success = false;
                }
            }
            catch (XmlException xe)
            {
                // Both handlers only print the message and mark failure. This branch covers
                // malformed XML; the general branch below covers number, enum and null-attribute
                // errors.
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
                // Runs on success and failure alike. The reader stays null when the resource was
                // missing, which is why it is checked first.
                if (reader != null)
                {
                    reader.Close();
                }
            }
            // Called after the finally block, so each call produces exactly one outcome log line.
            SaveLoadLog(success, true);
            return success;
        }

        /// <summary>
        /// Writes data as an indented UTF-8 file, named filename plus .xml, in the layout
        /// LoadInitData reads back. An existing file of that name is overwritten. The file is
        /// created as soon as the writer opens it, so an exception partway through can leave it
        /// incomplete while the method returns false.
        /// </summary>
        public bool SaveInitData(string filename, CombatMapData data)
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
                writer.WriteStartElement("CombatBoard");

                // Name, Columns and Rows go on the root element, where LoadInitData reads them
                // right after MoveToContent.
                writer.WriteAttributeString("Name", data.CombatBoardName);
                writer.WriteAttributeString("Columns", data.Columns.ToString());
                writer.WriteAttributeString("Rows", data.Rows.ToString());

                //AreaSize
                writer.WriteStartElement("AreaSize");
                // Invariant formatting keeps '.' as the decimal separator even on a comma-decimal
                // device; for example, 0.75 is written as "0.75", which is what LoadInitData's
                // invariant parse expects.
                writer.WriteAttributeString("x", data.AreaSize.X.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("y", data.AreaSize.Y.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("z", data.AreaSize.Z.ToString(CultureInfo.InvariantCulture));
                writer.WriteEndElement();

                //AreaOffset
                writer.WriteStartElement("AreaOffset");
                writer.WriteAttributeString("x", data.AreaOffset.X.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("y", data.AreaOffset.Y.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("z", data.AreaOffset.Z.ToString(CultureInfo.InvariantCulture));
                writer.WriteEndElement();

                //AreaCenterPosition
                writer.WriteStartElement("AreaCenterPosition");
                writer.WriteAttributeString("x", data.AreaCenterPosition.X.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("y", data.AreaCenterPosition.Y.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("z", data.AreaCenterPosition.Z.ToString(CultureInfo.InvariantCulture));
                writer.WriteEndElement();

                //GridUnitSize
                writer.WriteStartElement("GridUnitSize");
                writer.WriteAttributeString("x", data.GridUnitSize.X.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("y", data.GridUnitSize.Y.ToString(CultureInfo.InvariantCulture));
                writer.WriteAttributeString("z", data.GridUnitSize.Z.ToString(CultureInfo.InvariantCulture));
                writer.WriteEndElement();

                //ShipsStartPosiotions
                writer.WriteStartElement("ShipsStartPosiotions");
                // An empty list still writes an empty ShipsStartPosiotions element. A null list
                // throws, and the save fails.
                for (int i = 0; i < data.ShipsStartPosiotions.Count; i++)
                {
                    writer.WriteStartElement("Coordinates");
                    writer.WriteAttributeString("x", data.ShipsStartPosiotions[i].X.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("y", data.ShipsStartPosiotions[i].Y.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("z", data.ShipsStartPosiotions[i].Z.ToString(CultureInfo.InvariantCulture));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                // EntityData elements are written directly under the root after the ship list,
                // with no container around them, so LoadInitData locates each one by forward
                // search.
                for (int i = 0; i < data.EntitiesInitalData.Count; i++)
                {
                    writer.WriteStartElement("EntityData");
                    // The enum member name is written as text, so renaming an EntityName member
                    // stops files that use the old name from loading.
                    writer.WriteAttributeString("PrefabName", data.EntitiesInitalData[i].EntityName.ToString());
                    // XmlConvert writes lowercase true or false.
                    writer.WriteAttributeString("IsEnemy", XmlConvert.ToString(data.EntitiesInitalData[i].IsEnemy));

                    //Origin
                    writer.WriteStartElement("Origin");
                    writer.WriteAttributeString("x", data.EntitiesInitalData[i].Origin.X.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("y", data.EntitiesInitalData[i].Origin.Y.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("z", data.EntitiesInitalData[i].Origin.Z.ToString(CultureInfo.InvariantCulture));
                    writer.WriteEndElement();

                    //Rotation
                    writer.WriteStartElement("Rotation");
                    writer.WriteAttributeString("x", data.EntitiesInitalData[i].Rotation.X.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("y", data.EntitiesInitalData[i].Rotation.Y.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("z", data.EntitiesInitalData[i].Rotation.Z.ToString(CultureInfo.InvariantCulture));
                    writer.WriteEndElement();

                    //Scale
                    writer.WriteStartElement("Scale");
                    writer.WriteAttributeString("x", data.EntitiesInitalData[i].Scale.X.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("y", data.EntitiesInitalData[i].Scale.Y.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("z", data.EntitiesInitalData[i].Scale.Z.ToString(CultureInfo.InvariantCulture));
                    writer.WriteEndElement();

                    // Closes EntityData after its three child elements. The root CombatBoard
                    // element is closed by WriteEndDocument, which ends every element still open.
                    writer.WriteEndElement();
                }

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
                    // Close flushes buffered output to the file; until it runs, the file on disk
                    // may be incomplete.
                    writer.Close();
                }
            }
            SaveLoadLog(success, false);
            return success;
        }

        /// <summary>
        /// Shared by both methods: isLoading picks the verb and success picks the outcome. For
        /// example, (false, true) logs "Loading data to xml file was ended with failure".
        /// </summary>
        private void SaveLoadLog(bool success, bool isLoading)
        {
            string s = success ? "success" : "failure";
            string t = isLoading ? "Loading" : "Saving";
            Debug.Log(t + " data to xml file was ended with " + s);
        }
    }
}
