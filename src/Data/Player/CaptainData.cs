/*
 * Turns imported captain rows into CaptainData objects. CaptainDataFactory resolves each row's
 * character preset through the injected CharacterPresetFactory. It passes the preset's character
 * data, appearance data and phrases, together with the row's skill list, into CaptainData, which
 * keeps the preset for later lookups of its type.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Action;
using ZalroTia.HereBeDragons.Data.Character;
using Data.Character;
using ZalroTia.Import;
using Google2u;
using Zenject;


namespace Data.Player
{
    public class CaptainData : MateData
    {
        private CharacterPresetData _characterPresetData;
        private List<string> _skills = new List<string>();

        public CaptainData(CharacterPresetData newCharacterPresetData, List<string> skills, List<string> newPhrases = null)
            : base(newCharacterPresetData.CharacterData, newCharacterPresetData.AppearanceData, null, newPhrases)
        {
            // Copies the incoming skills into this object's own list, so later changes to the
            // caller's list do not reach the captain; a null skills argument throws here.
            _skills.AddRange(skills);

            _characterPresetData = newCharacterPresetData;
        }

        public CharacterPresetType CharacterPresetType
        {
            get { return CharacterPresetData.CharacterPresetType; }
        }

        public CharacterPresetData CharacterPresetData
        {
            get { return _characterPresetData; }
        }
    }

    public class CaptainDataFactory : RawDataFactory<CaptainRaw, CaptainData>, IInitializable
    {
        [Inject] private CharacterPresetFactory _characterPresetFactory;

        public CaptainDataFactory()
            :
            base(false)
        {

        }

        public void Initialize()
        {
            // Runs when the DI container initializes this factory, after field injection, so
            // _characterPresetFactory is set before CreateConcreteData needs it.
            ImportData();
        }

        protected override CaptainData CreateConcreteData(string id, CaptainRaw rawData)
        {
            CharacterPresetData characterPresetData = _characterPresetFactory.GetConcreteData(rawData.CharacterPresetId);
            return new CaptainData(characterPresetData, rawData.Skills, characterPresetData.Phrases);
        }
    }
}
