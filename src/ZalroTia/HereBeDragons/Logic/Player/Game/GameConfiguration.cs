/*
 * Keeps a set of game configuration modes in an array that starts with one Standard entry. The
 * first element is read as the current combat mode, and IsSet checks for a mode anywhere in the
 * array. SaveData writes the length and then each mode as an int, and LoadData reads them back in
 * that order and replaces the array.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Evsalor.Serialize;

namespace ZalroTia.HereBeDragons.Logic.Player.Game
{
    [Serializable]
    public class GameConfiguration : IDataSerializable
    {
        public GameConfigurationMode[] Setup = new GameConfigurationMode[1];

        public GameConfiguration()
        {
            Setup[0] = GameConfigurationMode.Standard;
        }

        public GameConfigurationMode CurrentCombatConfigurationMode => Setup[0];

        public bool IsSet(GameConfigurationMode option)
        {
            return Array.IndexOf(Setup, option) != -1;
        }

        public void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            bformatter.Serialize(stream, Setup.Length);
            for (var i = 0; i < Setup.Length; i++)
            {
                bformatter.Serialize(stream, (int)Setup[i]);
            }
        }

        public void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            // A stored length of 0 leaves Setup empty, and CurrentCombatConfigurationMode then
            // throws IndexOutOfRangeException.
            var length = (int)bformatter.Deserialize(stream);
            Setup = new GameConfigurationMode[length];
            for (var i = 0; i < length; i++)
            {
                Setup[i] = (GameConfigurationMode)bformatter.Deserialize(stream);
            }
        }
    }
}
