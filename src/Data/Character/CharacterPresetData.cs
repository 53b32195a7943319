/*
 * Builds character presets from imported rows. For each row, the factory splits the appearance
 * column at a semicolon into an appearance code and a character data code, parses the type and
 * talk-style enums, and passes everything to the CharacterPresetData constructor. That constructor
 * builds a fresh CharacterData and CharacterAppearanceData from the two codes and sets the
 * appearance's IsMale from the parsed gender. The factory's Initialize, run through Zenject's
 * IInitializable, starts the import.
 */
using System.Collections.Generic;
using _Game.Scripts.Data.Character;
using Evsalor.Utils;
using ZalroTia.HereBeDragons.Data;
using ZalroTia.HereBeDragons.Data.Character;
using ZalroTia.Import;
using UnityEngine;
using Zenject;

namespace Data.Character
{
    public class CharacterPresetData
    {
        private CharacterAppearanceData _characterAppearanceData;
        private CharacterData _characterData;
        private List<string> _phrases;
        private CharacterPresetType _characterPresetType;
        private CharacterTalkStyle _characterTalkStyle;

        public CharacterPresetData(string newName, CharacterPresetType newCharacterPresetType,
            string appearanceCode, string characterDatacode, List<string> newPhrases,
            CharacterTalkStyle newCharacterTalkStyle)
        {
            _characterData = new CharacterData();
            // The name is set first; SetData below sets only gender and profession and leaves it
            // in place.
            _characterData.Name = newName;
            CharacterData.SetData(characterDatacode);

            _characterAppearanceData = new CharacterAppearanceData();
            AppearanceData.ApplyData(appearanceCode);
            // Must come after CharacterData.SetData, because it reads the gender that call parsed.
            AppearanceData.IsMale = (CharacterData.Gender == GenderType.Male);

            // An empty list is not stored, so Phrases stays null for presets without phrases. A
            // null list would throw at Count.
            if (newPhrases.Count > 0)
            {
                _phrases = newPhrases;
            }

            _characterPresetType = newCharacterPresetType;
            _characterTalkStyle = newCharacterTalkStyle;
        }

        public CharacterAppearanceData AppearanceData
        {
            get { return _characterAppearanceData; }
        }

        public CharacterData CharacterData
        {
            get { return _characterData; }
        }

        public List<string> Phrases
        {
            get { return _phrases; }
        }

        public CharacterPresetType CharacterPresetType
        {
            get { return _characterPresetType; }
        }

        public CharacterTalkStyle TalkStyle
        {
            get { return _characterTalkStyle; }
        }
    }

    public class CharacterPresetFactory : RawDataFactory<Google2u.CharacterPresetRaw, CharacterPresetData>, IInitializable
    {
        private const string DataParameterSeparator = ";";

        public void Initialize()
        {

            ImportData();
        }

        public CharacterPresetFactory() : base(false)
        {
        }

        protected override CharacterPresetData CreateConcreteData(string id, Google2u.CharacterPresetRaw rawData)
        {
            string appearanceCode = "";
            string characterDataCode = "";

            // The part after the separator goes to CharacterData.SetData, so it must be in that
            // method's comma-joined gender and profession form.
            rawData.Appearance.ParseParameter(DataParameterSeparator, out appearanceCode, out characterDataCode);
            // Enum.Parse takes a member name or number and throws ArgumentException on text it
            // cannot match.
            CharacterPresetType characterPresetType =
                (CharacterPresetType) System.Enum.Parse(typeof(CharacterPresetType), rawData.Type);
            CharacterTalkStyle talkStyle = (CharacterTalkStyle) System.Enum.Parse(typeof(CharacterTalkStyle), rawData.TalkStyle);
            return new CharacterPresetData(rawData.Name, characterPresetType, appearanceCode, characterDataCode, rawData.Phrases, talkStyle);
        }
    }
}
