/*
 * Builds KindData objects from imported KindRaw rows, choosing the concrete kind class from the
 * row's ID. Initialize triggers the import. CreateConcreteData parses the profile and subtype
 * strings, creates a human or AI profile, then hands off to one of three creators. Environment
 * kinds resolve their effect names through the injected EnvironmentEffectDataFactory, so that
 * factory must be ready before they are built.
 */
using Data.Player;
using Google2u;
using ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect;
using ZalroTia.HereBeDragons.Data.Player;
using ZalroTia.Import;
using System;
using System.Collections.Generic;
using Zenject;

namespace ZalroTia.HereBeDragons.Data.Kind
{
    public class KindDataFactory : RawDataFactory<KindRaw, KindData>, IInitializable
    {
        [Inject]
        private EnvironmentEffectDataFactory _environmentEffectDataFactory;

        public KindDataFactory() : base(true)
        {
        }

        public void Initialize()
        {
            ImportData();
        }

        protected override KindData CreateConcreteData(string id, KindRaw rawData)
        {
            // Enum.Parse throws if the Profile string is not a PlayerProfileType name; a parsed
            // type other than Human or AI leaves profileData null.
            PlayerProfileType profileType = (PlayerProfileType)Enum.Parse(typeof(PlayerProfileType), rawData.Profile);
            PlayerProfileData profileData = null;
            switch (profileType)
            {
                case PlayerProfileType.Human:
                    profileData = new HumanPlayerProfileData(rawData.ID);
                    break;
                case PlayerProfileType.AI:
                    profileData = new AIPlayerProfileData(rawData.ID);
                    break;
            }

            KindSubType subType = (KindSubType)Enum.Parse(typeof(KindSubType), rawData.SubType);

            // Both mankind IDs give a MankindData with KindID.First, named by the row ID. The
            // monster ID gives KindID.Second, and every other ID becomes an environment kind with
            // KindID.Third.
            if (rawData.ID == KindNames.ID_Mankind || rawData.ID == KindNames.ID_GameMankind)
            {
                return CreateManKindData(KindID.First, rawData.ID, subType, profileData, rawData);
            }
            else if (rawData.ID == KindNames.ID_Monsterkind)
            {
                return CreateMonsterKindData(subType, profileData, rawData);
            }
            else
            {
                return CreateEnvironmentKindData(rawData.ID, subType, profileData, rawData);
            }
        }

        private KindData CreateManKindData(KindID kindId, string name, KindSubType subType, PlayerProfileData playerProfileData, KindRaw rawData)
        {
            return new MankindData(kindId, name, subType, playerProfileData, 
                rawData.CurrentCommandPoints, rawData.MaximalCommandPoints, 
                rawData.BeginCountIncreasingCommandPoints, rawData.BeginFrequencyIncreasingCommandPoints);
        }

        private KindData CreateMonsterKindData(KindSubType subType, PlayerProfileData playerProfileData, KindRaw rawData)
        {
            // The name is always the monster constant, and no rawData values are read.
            return new MonsterKindData(KindID.Second, KindNames.ID_Monsterkind, subType, playerProfileData);
        }

        private KindData CreateEnvironmentKindData(string name, KindSubType subType, PlayerProfileData playerProfileData, KindRaw rawData)
        {
            List<BaseEnvironmentEffectData> environmentEffects = new List<BaseEnvironmentEffectData>();
            // Each effect name is looked up in the effect factory, and the results keep the row's
            // order.
            for (int i = 0; i < rawData.EnvironmentEffects.Count; i++)
            {
                string environmentEffectRawName = rawData.EnvironmentEffects[i];
                BaseEnvironmentEffectData environmentEffectData = _environmentEffectDataFactory.GetConcreteData(environmentEffectRawName);
                environmentEffects.Add(environmentEffectData);
            }

            return new EnvironmentKindData(KindID.Third, name, subType, playerProfileData, environmentEffects);
        }
    }
}
