// Looks of a character's Spine portrait: the attachment chosen for each body part, and the skin and hair colours.
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZalroTia.HereBeDragons.Data.Character
{
    /// <summary>
    /// A part or colour index of -1 leaves the portrait's own attachment or colour in place. The attachment
    /// names are a slot name and a number from 1, e.g. "rightEyeDecoration1"; a null name (index 0 of the
    /// beard, moustache and eye decoration lists) clears the slot.
    /// </summary>
    [global::System.Serializable]
    public class CharacterAppearanceData
    {
        private const char DataSeparator = ',';

        /// <summary>
        /// The parts in the order GetData writes them. Parts of one group (the two layers of a beard, the
        /// left and right eye...) take the same index when randomized.
        /// </summary>
        private static readonly PartList[] s_partLists =
        {
            new PartList("clothes", 6, 0), // 0 Clothes
            new PartList("leftArm", 3, 1), // 1 LeftArm
            new PartList("rightArm", 3, 1), // 2 RightArm
            new PartList("head", 4, 3), // 3 Head
            new PartList("hat", 6, 4), // 4 Hat
            new PartList("beardA", 4, 5, isFacialHair: true), // 5 BeardA
            new PartList("beardB", 4, 5, isFacialHair: true), // 6 BeardB
            new PartList("leftMustacheA", 3, 7, isFacialHair: true), // 7 LeftMustageA
            new PartList("leftMustacheB", 3, 7, isFacialHair: true), // 8 LeftMustageB
            new PartList("rightMustacheA", 3, 7, isFacialHair: true), // 9 RightMustageA
            new PartList("rightMustacheB", 3, 7, isFacialHair: true), // 10 RightMustageB
            new PartList("hairA", 5, 11), // 11 HairA
            new PartList("hairB", 5, 11), // 12 HairB
            new PartList("hairBackA", 5, 11), // 13 HairBackA
            new PartList("hairBackB", 5, 11), // 14 HairBackB
            new PartList("leftEye", 4, 15), // 15 LeftEye
            new PartList("rightEye", 4, 15), // 16 RightEye
            new PartList("leftEyelid", 3, 17), // 17 LeftEyelid
            new PartList("rightEyelid", 3, 17), // 18 RightEyelid
            new PartList("nose", 5, 19), // 19 Nose
            new PartList("mouth", 5, 20), // 20 Mouth
            new PartList("leftEyebrow", 4, 21), // 21 LeftEyebrow
            new PartList("rightEyebrow", 4, 21), // 22 RightEyebrow
            new PartList("rightEyeDecoration", 3, 23, isOptional: true), // 23 RightEyeDecoration
            new PartList("other", 3, 24), // 24 Other
            new PartList("leftEar", 3, 25), // 25 LeftEar
            new PartList("rightEar", 3, 25), // 26 RightEar
        };

        private int[] _parts = new int[s_partLists.Length];
        private int _skinColorCode = -1;
        private int _hairColorCode = -1;
        private bool _isMale = true;

        public CharacterAppearanceData()
        {
            for (int i = 0; i < _parts.Length; i++)
            {
                _parts[i] = -1;
            }
        }

        /// <summary>
        /// Only RandomizeAppearance(true) reads it: a woman gets no beard or moustache.
        /// </summary>
        public bool IsMale
        {
            set => _isMale = value;
        }

        public int SkinColorCode => _skinColorCode;
        public int HairColorCode => _hairColorCode;

        public int Clothes => _parts[0];
        public List<string> ClothesList => s_partLists[0].Names;
        public int LeftArm => _parts[1];
        public List<string> LeftArmList => s_partLists[1].Names;
        public int RightArm => _parts[2];
        public List<string> RightArmList => s_partLists[2].Names;
        public int Head => _parts[3];
        public List<string> HeadList => s_partLists[3].Names;
        public int Hat => _parts[4];
        public List<string> HatList => s_partLists[4].Names;
        public int BeardA => _parts[5];
        public List<string> BeardAList => s_partLists[5].Names;
        public int BeardB => _parts[6];
        public List<string> BeardBList => s_partLists[6].Names;
        public int LeftMustageA => _parts[7];
        public List<string> LeftMustageAList => s_partLists[7].Names;
        public int LeftMustageB => _parts[8];
        public List<string> LeftMustageBList => s_partLists[8].Names;
        public int RightMustageA => _parts[9];
        public List<string> RightMustageAList => s_partLists[9].Names;
        public int RightMustageB => _parts[10];
        public List<string> RightMustageBList => s_partLists[10].Names;
        public int HairA => _parts[11];
        public List<string> HairAList => s_partLists[11].Names;
        public int HairB => _parts[12];
        public List<string> HairBList => s_partLists[12].Names;
        public int HairBackA => _parts[13];
        public List<string> HairBackAList => s_partLists[13].Names;
        public int HairBackB => _parts[14];
        public List<string> HairBackBList => s_partLists[14].Names;
        public int LeftEye => _parts[15];
        public List<string> LeftEyeList => s_partLists[15].Names;
        public int RightEye => _parts[16];
        public List<string> RightEyeList => s_partLists[16].Names;
        public int LeftEyelid => _parts[17];
        public List<string> LeftEyelidList => s_partLists[17].Names;
        public int RightEyelid => _parts[18];
        public List<string> RightEyelidList => s_partLists[18].Names;
        public int Nose => _parts[19];
        public List<string> NoseList => s_partLists[19].Names;
        public int Mouth => _parts[20];
        public List<string> MouthList => s_partLists[20].Names;
        public int LeftEyebrow => _parts[21];
        public List<string> LeftEyebrowList => s_partLists[21].Names;
        public int RightEyebrow => _parts[22];
        public List<string> RightEyebrowList => s_partLists[22].Names;
        public int RightEyeDecoration => _parts[23];
        public List<string> RightEyeDecorationList => s_partLists[23].Names;
        public int Other => _parts[24];
        public List<string> OtherList => s_partLists[24].Names;
        public int LeftEar => _parts[25];
        public List<string> LeftEarList => s_partLists[25].Names;
        public int RightEar => _parts[26];
        public List<string> RightEarList => s_partLists[26].Names;

        /// <summary>
        /// Picks every part and both colours at random. With isByGender the beard and moustache follow IsMale.
        /// </summary>
        public void RandomizeAppearance(bool isByGender = false)
        {
            for (int i = 0; i < _parts.Length; i++)
            {
                PartList partList = s_partLists[i];
                if (partList.Group != i)
                {
                    _parts[i] = _parts[partList.Group];
                }
                else if (isByGender && !_isMale && partList.IsFacialHair)
                {
                    _parts[i] = 0;
                }
                else
                {
                    _parts[i] = UnityEngine.Random.Range(0, partList.Names.Count);
                }
            }
            _skinColorCode = UnityEngine.Random.Range(0, SkinColor.SkinColorCodesList.Count);
            _hairColorCode = UnityEngine.Random.Range(0, HairColor.HairColorCodesList.Count);
        }

        /// <summary>
        /// "skin,hair,part,part...": the colour codes, then the part indices in list order.
        /// </summary>
        public string GetData()
        {
            List<int> codes = new List<int> { _skinColorCode, _hairColorCode };
            codes.AddRange(_parts);
            return string.Join(DataSeparator, codes);
        }

        /// <summary>
        /// Reads what GetData writes; values missing at the end (or an empty text) keep their current index.
        /// </summary>
        public void ApplyData(string data)
        {
            if (data == string.Empty)
            {
                return;
            }

            string[] codes = data.Split(DataSeparator);
            for (int i = 0; i < codes.Length; i++)
            {
                int code = int.Parse(codes[i]);
                if (i == 0)
                {
                    _skinColorCode = code;
                }
                else if (i == 1)
                {
                    _hairColorCode = code;
                }
                else
                {
                    _parts[i - 2] = code;
                }
            }
        }

        public void SaveData(Stream stream, BinaryFormatter bformatter)
        {
            bformatter.Serialize(stream, GetData());
        }

        public void LoadData(Stream stream, BinaryFormatter bformatter)
        {
            ApplyData((string)bformatter.Deserialize(stream));
        }

        private class PartList
        {
            public List<string> Names = new List<string>();
            public int Group;
            public bool IsFacialHair;

            public PartList(string slotName, int count, int group, bool isOptional = false, bool isFacialHair = false)
            {
                Group = group;
                IsFacialHair = isFacialHair;
                if (isOptional || isFacialHair)
                {
                    Names.Add(null);
                }
                for (int i = 1; i <= count; i++)
                {
                    Names.Add(slotName + i);
                }
            }
        }
    }
}
