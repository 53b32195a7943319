/*
 * Picks a Spine skin from the character's profession, using a separate female priest skin. It
 * resets the skeleton to the setup pose of that skin, then hands off to the talking-head refresh
 * to apply the appearance parts on top. A profession outside the five branches keeps the current
 * skin.
 */
using ZalroTia.HereBeDragons.Data;
using ZalroTia.HereBeDragons.Data.Character;

namespace ZalroTia.HereBeDragons.View.Character
{
    public class UI_MateSkeletonAnimation : UI_TalkHeadSkeletonAnimation
    {
        #region - Methods -
        public void RefreshView(CharacterAppearanceData characterAppearance, CharacterData characterData, CharacterPresetType characterPresetType)
        {
            // Setup must come first because _skeleton is only cached there.
            Setup();
            if (characterData.Profession == ProfessionType.Captain)
            {
                _skeleton.SetSkin("captain");
            }
            else if (characterData.Profession == ProfessionType.Cook)
            {
                _skeleton.SetSkin("cook");
            }
            else if (characterData.Profession == ProfessionType.Knight)
            {
                _skeleton.SetSkin("knight");
            }
            else if (characterData.Profession == ProfessionType.Priest)
            {
                if (characterData.Gender == GenderType.Male)
                {
                    _skeleton.SetSkin("priest");
                }
                else
                {
                    _skeleton.SetSkin("F_priest");
                }
            }
            else if (characterData.Profession == ProfessionType.Other)
            {
                _skeleton.SetSkin("default");
            }
            // SetToSetupPose restores the new skin's default slot attachments, which would wipe
            // any parts already set, so it has to run before base.RefreshView.
            _skeleton.SetToSetupPose();
            base.RefreshView(characterAppearance, characterPresetType);
        }
        #endregion
    }
}
