/*
 * Describes one mate: a private copy of a CharacterData, an appearance, an action and optional
 * phrases, plus a numeric ID drawn from a counter that all instances share. The parameterless
 * constructor creates empty character and appearance objects with ID 0 for LoadData to fill. The
 * other constructor takes the next ID from the counter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Data.Character;
using Evsalor.Serialize;
using ZalroTia.HereBeDragons.Data;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Data.Character
{
    [Serializable]
    public class MateData : IDataSerializable
    {
        private int _ID;
        private BaseAction _action;
        private CharacterData _character;
        private CharacterAppearanceData _characterAppearance;
        private List<string> _phrases;

        /// <summary>
        /// Shared by every MateData. Each call to the parameterized constructor takes the current
        /// value and then increments it, giving IDs 0, 1, 2 and so on until RestartId sets it back
        /// to 0, after which numbers repeat.
        /// </summary>
        private static int NextID = 0;

        public MateData()
        {
            _character = new CharacterData();
            _characterAppearance = new CharacterAppearanceData();
        }

        public MateData(CharacterData newCharacterData, CharacterAppearanceData newCharacterAppearanceData, 
            BaseAction newAction, List<string> newPhrases = null)
        {
            _ID = NextID++;
            _character = new CharacterData();
            // Copied through SetData, so later changes to the caller's CharacterData do not reach
            // this mate. The appearance, action and phrase list below are kept as the caller's own
            // references.
            _character.SetData(newCharacterData);

            _characterAppearance = newCharacterAppearanceData;
            _action = newAction;
            _phrases = newPhrases;
        }

        public string ID
        {
            get { return _ID.ToString(); }
        }

        public BaseAction Action
        {
            get { return _action; }
        }

        public CharacterData Character
        {
            get { return _character; }
        }

        public CharacterAppearanceData CharacterAppearance
        {
            get { return _characterAppearance; }
        }

        public List<string> Phrases
        {
            get { return _phrases; }
        }

        public static void RestartId()
        {
            NextID = 0;
        }

        public void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            // Needs a non-null action. The action's name is written first, then the character and
            // the appearance write their own fields.
            bformatter.Serialize(stream, _action.Name);
            _character.SaveData(stream, bformatter);
            _characterAppearance.SaveData(stream, bformatter);
        }
        
        public void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            _character.LoadData(stream, bformatter);
            _characterAppearance.LoadData(stream, bformatter);
        }
    }
}
