/*
 * Paints a die's faces at runtime by drawing images into pixel arrays over a square background
 * texture and uploading them to the mesh material. The background is treated as a grid of three
 * wall columns and two wall rows. Initialize must run first, because it gets the renderer's
 * material and sizes two reusable textures. SetDiceNumbers stores the wall-to-value map and builds
 * the main texture from digit images. SetDiceIcons uses that map to turn value-keyed effects into
 * wall-keyed icons on the detail albedo map. Both paths cache finished pixel arrays in static
 * lists, keyed by the wall maps they were built from.
 */
using Evsalor.Utils;
using ZalroTia.HereBeDragons.Data.Action.ActionEffect;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Combat.DiceSystem
{
    public class DiceTextureManager : MonoBehaviour
    {
        public Texture2D BackgroundTexture;
        public Texture2D DefenceIconTexture;
        public Texture2D HPIconTexture;
        public Texture2D AttackIconTexture;
        public MeshRenderer DiceMeshRenderer;
        /// <summary>
        /// Digit images indexed by digit value; ComposeDigitPixels copies them in 32-pixel rows, so
        /// each must be 32 pixels wide.
        /// </summary>
        public List<Texture2D> _numberIcons;

        public Color DiceDefaultColor;
        public Color DiceOldColor;

        /// <summary>
        /// Static, so every instance shares these caches and nothing here removes entries; a cached
        /// array only fits textures of the size it was built for.
        /// </summary>
        private static List<DiceEffectTextureData> _cachedDiceEffectIconDatas = new List<DiceEffectTextureData>();
        private static List<DiceNumberTextureData> _cachedDiceNumberTextureDatas = new List<DiceNumberTextureData>();

        private Texture2D tempDetailedTexture;
        private Texture2D tempMainTexture;
        private Material _diceMaterial;

        private const string _detailedTextureName = "Dice-DetailAlbedoMap";
        private const string _mainTextureName = "Dice-MainTex";

        /// <summary>
        /// Side of the square background in pixels; for example 768 gives walls 256 wide (one
        /// third) and 384 tall (one half).
        /// </summary>
        private int _diceTextureLength;

        private Color _currentDiceColor = Color.white;

        /// <summary>
        /// Wall index to face value, replaced wholesale by SetDiceNumbers and read by GetDiceValue
        /// and GetDiceWallsForValue.
        /// </summary>
        private Dictionary<int, int> _diceWallValues = new Dictionary<int, int>();

        private int _diceWallWidth => _diceTextureLength / 3;
        private int _diceWallHeight => _diceTextureLength / 2;
        /// <summary>
        /// Fixed width of every icon and number image; images advance one texture row for every 64
        /// source pixels.
        /// </summary>
        private int _destinationTextureWidth => 64;

        public int GetDiceValue(int diceWallIndex)
        {
            if (_diceWallValues.ContainsKey(diceWallIndex))
                return _diceWallValues[diceWallIndex];

            // -1 means the wall has no value in the current map.
            return -1;
        }

        public void Initialize()
        {
            // Renderer.material gives this renderer its own material instance, so color and
            // texture changes affect only this die.
            _diceMaterial = DiceMeshRenderer.material;

            // Assumes a square background: for example 589,824 pixels gives a side of 768.
            _diceTextureLength = (int)Mathf.Sqrt(BackgroundTexture.GetPixels().Length);

            // The null checks let Initialize run again without reallocating the reusable textures.
            if (tempDetailedTexture == null)
                tempDetailedTexture = new Texture2D(_diceTextureLength, _diceTextureLength, TextureFormat.ARGB32, false);

            if (tempMainTexture == null)
                tempMainTexture = new Texture2D(_diceTextureLength, _diceTextureLength, TextureFormat.ARGB32, false);
        }

        public void ResetDiceIcons()
        {
            ApplyDiceIconTexture(BackgroundTexture.GetPixels());
        }

        /// <summary>
        /// Expands value-keyed effects into wall-keyed ones through the current _diceWallValues, so
        /// SetDiceNumbers must run first. For example, with walls 2 and 5 both showing 3, an entry
        /// for value 3 yields entries for walls 2 and 5. Each wall holds a single value, so Add
        /// never sees the same wall twice; values shown on no wall add nothing.
        /// </summary>
        public Dictionary<int,BaseActionEffect> GetDiceWallIconTypesData(Dictionary<int, BaseActionEffect> diceValueIconTypes)
        {
            Dictionary<int, BaseActionEffect> diceWallsIconType = new Dictionary<int, BaseActionEffect>();

            foreach (KeyValuePair<int, BaseActionEffect> diceValueIconType in diceValueIconTypes)
            {
                int diceValue = diceValueIconType.Key;
                List<int> diceWallIndexes = GetDiceWallsForValue(diceValue);

                for (int i = 0; i < diceWallIndexes.Count; i++)
                {
                    diceWallsIconType.Add(diceWallIndexes[i], diceValueIconType.Value);
                }
            }

            return diceWallsIconType;
        }

        public void SetDiceIcons(Dictionary<int, BaseActionEffect> diceValueIconTypes)
        {
            Dictionary<int, BaseActionEffect> diceWallIconTypes = GetDiceWallIconTypesData(diceValueIconTypes);

            // No effect lands on any wall, so the plain background is restored rather than leaving
            // the previous icons visible.
            if (diceWallIconTypes.Count == 0)
            {
                ResetDiceIcons();
                return;
            }

            DiceEffectTextureData cachedDiceEffectTextureData = _cachedDiceEffectIconDatas.Find(x => x.IsEqual(diceWallIconTypes));

            if (cachedDiceEffectTextureData != null)
            {
                ApplyDiceIconTexture(cachedDiceEffectTextureData.EffectIconsTexture);
                return;
            }

            cachedDiceEffectTextureData = new DiceEffectTextureData();
            cachedDiceEffectTextureData.DiceWallEffect = diceWallIconTypes;

            int index = 0;

            foreach (KeyValuePair<int, BaseActionEffect> diceWallIconType in diceWallIconTypes)
            {
                Texture2D iconTexture = GetDiceTexture(diceWallIconType.Value);
                Vector2 textureCoordinate = GetDiceWallCoordinates(diceWallIconType.Key);
                bool isUpsideDown = IsIconUpsideDownForEffect(diceWallIconType.Value, diceWallIconType.Key);

                // The first icon starts from a fresh copy of the background pixels; later icons
                // draw into that same array, which is what the cache keeps.
                if (index == 0)
                {
                    cachedDiceEffectTextureData.EffectIconsTexture = GetPixelsForNewDiceTexture(iconTexture, BackgroundTexture.GetPixels(), (int)textureCoordinate.x, (int)textureCoordinate.y, isUpsideDown);

                }
                else
                {
                    cachedDiceEffectTextureData.EffectIconsTexture = GetPixelsForNewDiceTexture(iconTexture, cachedDiceEffectTextureData.EffectIconsTexture, (int)textureCoordinate.x, (int)textureCoordinate.y, isUpsideDown);
                }

                index++;
            }

            _cachedDiceEffectIconDatas.Add(cachedDiceEffectTextureData);

            ApplyDiceIconTexture(cachedDiceEffectTextureData.EffectIconsTexture);
        }

        public void SetDiceNumbers(Dictionary<int, int> diceWallNewNumbers)
        {
            // Held by reference, so the caller's dictionary, the cache entry and this field are
            // the same object.
            _diceWallValues = diceWallNewNumbers;

            DiceNumberTextureData cachedDiceNumberTextureData = _cachedDiceNumberTextureDatas.Find(x => x.IsEqual(diceWallNewNumbers));

            if(cachedDiceNumberTextureData != null)
            {
                ApplyDiceNumbersTexture(cachedDiceNumberTextureData.ValueNumberTexture);
                return;
            }

            cachedDiceNumberTextureData = new DiceNumberTextureData();
            cachedDiceNumberTextureData.DiceWallValue = diceWallNewNumbers;

            Texture2D numberTexture;
            int index = 0;
            Vector2 textureCoordinate = Vector2.zero;

            foreach (KeyValuePair<int, int> diceWallNewNumber in diceWallNewNumbers)
            {
                textureCoordinate = GetDiceWallCoordinates(diceWallNewNumber.Key);
                numberTexture = SetDiceNumber(diceWallNewNumber.Value);
                // Numbers flip only by wall, unlike icons, which also flip by effect.
                bool isUpsideDown = IsIconUpsideDownForWall(diceWallNewNumber.Key);

                if (index == 0)
                {
                    // The background supplies only the array size; Init with DiceDefaultColor sets
                    // the base color of the number texture.
                    Color[] pixels = BackgroundTexture.GetPixels();
                    pixels.Init(DiceDefaultColor);
                    cachedDiceNumberTextureData.ValueNumberTexture = GetPixelsForNewDiceTexture(numberTexture, pixels,
                        (int)textureCoordinate.x, (int)textureCoordinate.y, isUpsideDown);
                }
                else
                {
                    cachedDiceNumberTextureData.ValueNumberTexture = GetPixelsForNewDiceTexture(numberTexture, cachedDiceNumberTextureData.ValueNumberTexture,
                    (int)textureCoordinate.x, (int)textureCoordinate.y, isUpsideDown);
                }

                index++;
            }

            _cachedDiceNumberTextureDatas.Add(cachedDiceNumberTextureData);

            ApplyDiceNumbersTexture(cachedDiceNumberTextureData.ValueNumberTexture);
        }

        public void SetDiceOldColor()
        {
            SetColor(DiceOldColor);
        }

        public void SetDiceDefaultColor()
        {
            SetColor(DiceDefaultColor);
        }

        /// <summary>
        /// Builds a 64-wide, wall-tall texture for one value; with walls 384 tall it holds 64 * 384
        /// = 24,576 pixels, the length ComposeNumberPixels returns.
        /// </summary>
        private Texture2D SetDiceNumber(int numberValue)
        {
            Color[] numberPixels = ComposeNumberPixels(numberValue);

            Texture2D composedNumberTexture = new Texture2D(_destinationTextureWidth, _diceWallHeight, TextureFormat.ARGB32, false);

            composedNumberTexture.SetPixels(numberPixels);

            composedNumberTexture.Apply();

            return composedNumberTexture;
        }

        /// <summary>
        /// Copies one 32-wide digit into the 64-wide buffer from numberTextureOffset. After each 32
        /// source pixels it skips the other 32 columns, so the next digit row lands on the next
        /// buffer row. White in the digit is first swapped for backgroundColor through ReplaceAll.
        /// </summary>
        private void ComposeDigitPixels(int number, Color backgroundColor, int numberTextureOffset, Color[] backgroundPixels)
        {
            Color[] digitPixels = _numberIcons[number].GetPixels();
            digitPixels.ReplaceAll(Color.white, backgroundColor);
            int digitPixelWidth = (_destinationTextureWidth / 2);

            int iteratorDigitnIndex = 0;

            for (int j = numberTextureOffset; j < backgroundPixels.Length; j++)
            {
                if (iteratorDigitnIndex >= digitPixels.Length)
                    break;

                if (iteratorDigitnIndex != 0 && iteratorDigitnIndex % digitPixelWidth == 0)
                {
                    j += (_destinationTextureWidth - digitPixelWidth);
                }

                backgroundPixels[j] = digitPixels[iteratorDigitnIndex];
                iteratorDigitnIndex++;
            }
        }

        /// <summary>
        /// Splits the value into decimal digits and places them in a 64-wide, wall-tall buffer. A
        /// single digit is centered at (64 - 32) / 2 = 16, so 7 fills columns 16 to 47 over a
        /// DiceDefaultColor fill. Two digits sit at offsets 0 and 32, so 12 puts 1 in columns 0 to
        /// 31 and 2 in columns 32 to 63.
        /// </summary>
        private Color[] ComposeNumberPixels(int numberValue)
        {
            int[] digits = numberValue.ToString().ToCharArray().Select(x => (int)char.GetNumericValue(x)).ToArray();

            int digitPixelWidth =  (_destinationTextureWidth / 2);
            Color[] composedPixels = new Color[(_destinationTextureWidth) * (_diceWallHeight) ];

            int numberTextureOffset = 0;

            if (digits.Length == 1)
            {
                int singleDigitPixelWidth = ((_destinationTextureWidth ) - digitPixelWidth) / 2;
                numberTextureOffset = singleDigitPixelWidth;
                composedPixels.Init(DiceDefaultColor);
                ComposeDigitPixels(digits[0], DiceDefaultColor, numberTextureOffset, composedPixels);
            }
            else if (digits.Length == 2)
            {
                for (int i = 0; i < digits.Length; i++)
                {
                    ComposeDigitPixels(digits[i], DiceDefaultColor, numberTextureOffset, composedPixels);

                    numberTextureOffset += digitPixelWidth;
                }
            }

            return composedPixels;
        }

        /// <summary>
        /// Every wall currently showing diceValue, in dictionary enumeration order; the list is
        /// empty when no wall shows it.
        /// </summary>
        private List<int> GetDiceWallsForValue(int diceValue)
        {
            List<int> diceWallIndexes = new List<int>();

            foreach (KeyValuePair<int, int> diceWallValue in _diceWallValues)
            {
                if (diceWallValue.Value == diceValue)
                    diceWallIndexes.Add(diceWallValue.Key);
            }

            return diceWallIndexes;
        }

        /// <summary>
        /// Returns (wall row, wall column). x picks the lower (0) or upper (1) half in Unity's
        /// bottom-up pixel order, and y picks the third across; for example, wall 4 is the upper
        /// half, right third. Unknown indexes share wall 6's region.
        /// </summary>
        private Vector2 GetDiceWallCoordinates(int diceWallIndex)
        {
            switch (diceWallIndex)
            {
                case 1:
                    return new Vector2(0, 2);
                case 2:
                    return new Vector2(1, 0);
                case 3:
                    return new Vector2(1, 1);
                case 4:
                    return new Vector2(1, 2);
                case 5:
                    return new Vector2(0, 1);
                case 6:
                    return new Vector2(0, 0);
                default:
                    return new Vector2(0, 0);
            }
        }

        /// <summary>
        /// Damage and medic effects share the HP icon. A stats effect gets the attack icon for
        /// Attack and the defence icon for any other stats type. Other effect types get null.
        /// </summary>
        private Texture2D GetDiceTexture(BaseActionEffect actionEffect)
        {
            if (actionEffect is DamageActionEffect)
            {
                return HPIconTexture;
            }
            else if (actionEffect is StatsActionEffect)
            {
                StatsActionEffect statsActionEffect = actionEffect as StatsActionEffect;
                if (statsActionEffect.StatsActionType == StatsActionType.Attack)
                    return AttackIconTexture;
                else
                    return DefenceIconTexture;
            }
            else if (actionEffect is MedicActionEffect)
            {
                return HPIconTexture;
            }

            return null;
        }

        /// <summary>
        /// Damage effects and stat decreases are drawn flipped, and medic effects and stat
        /// increases upright. The result is then inverted on walls flagged by
        /// IsIconUpsideDownForWall, so damage on wall 2 ends up upright.
        /// </summary>
        private bool IsIconUpsideDownForEffect(BaseActionEffect actionEffect, int diceWallIndex)
        {
            bool isUpsideDown = false;

            if (actionEffect is DamageActionEffect)
            {
                isUpsideDown = true;
            }
            else if (actionEffect is StatsActionEffect)
            {
                StatsActionEffect statsActionEffect = actionEffect as StatsActionEffect;

                isUpsideDown = statsActionEffect.ChangeStatsValue < 0;
            }
            else if (actionEffect is MedicActionEffect)
            {
                isUpsideDown = false;
            }

            return IsIconUpsideDownForWall(diceWallIndex) ? !isUpsideDown : isUpsideDown;
        }

        /// <summary>
        /// Wall 2 is the only region drawn rotated, and both numbers and icons consult this.
        /// </summary>
        private bool IsIconUpsideDownForWall(int diceWallIndex)
        {
            switch (diceWallIndex)
            {
                case 2:
                    return true;
                default: return false;
            }
        }

        /// <summary>
        /// Stamps a 64-wide image into backgroundPixels in place and returns the same array. The
        /// image starts at the bottom of its wall row, centered across its column. With a 768
        /// texture, wall (1, 2) starts at 1 * 384 * 768 + (256 - 64) / 2 + 2 * 256 = 295,520. The
        /// image height is its pixel count divided by 64, and each row jump skips the remaining 768
        /// - 64 pixels of the texture row.
        /// </summary>
        private Color[] GetPixelsForNewDiceTexture(Texture2D iconTexture, Color[] backgroundPixels, int columnIndex, int rowIndex, bool upsideDown = false)
        {
            Color[] iconPixels = iconTexture.GetPixels();

            int rowOffset = ((_diceWallWidth - _destinationTextureWidth) / 2);
            int pixelCornerX = rowOffset + (rowIndex * _diceWallWidth);

            int pixelCornerY = (columnIndex * _diceWallHeight) * (_diceTextureLength);

            // Reading the image from its last pixel backwards turns it 180 degrees.
            if (upsideDown)
            {
                int iteratorIconIndex = iconPixels.Length - 1;
                for (int i = pixelCornerY + pixelCornerX; i < backgroundPixels.Length; i++)
                {
                    if (iteratorIconIndex < 0)
                        break;

                    if (iteratorIconIndex != iconPixels.Length - 1 && iteratorIconIndex != 0 && iteratorIconIndex % _destinationTextureWidth == 0)
                    {
                        i += (_diceTextureLength - _destinationTextureWidth);
                    }

                    backgroundPixels[i] = iconPixels[iteratorIconIndex];
                    iteratorIconIndex--;
                }
            }
            else
            {
                int iteratorIconIndex = 0;

                for (int i = pixelCornerY + pixelCornerX; i < backgroundPixels.Length; i++)
                {
                    if (iteratorIconIndex >= iconPixels.Length)
                        break;

                    if (iteratorIconIndex != 0 && iteratorIconIndex % _destinationTextureWidth == 0)
                    {
                        i += (_diceTextureLength - _destinationTextureWidth);
                    }

                    backgroundPixels[i] = iconPixels[iteratorIconIndex];

                    iteratorIconIndex++;
                }
            }


            return backgroundPixels;
        }

        private void ApplyDiceIconTexture(Color[] texturePixels)
        {
            // _DETAIL_MULX2 is the detail-map keyword that shaders using _DetailAlbedoMap, such as
            // Unity's Standard shader, check before blending that map.
            ApplyDiceTexture(texturePixels, tempDetailedTexture, _detailedTextureName, "_DetailAlbedoMap", "_DETAIL_MULX2");
        }

        private void ApplyDiceNumbersTexture(Color[] texturePixels)
        {
            ApplyDiceTexture(texturePixels, tempMainTexture, _mainTextureName, "_MainTex");
        }

        /// <summary>
        /// SetPixels needs an array matching the size set in Initialize, and Apply uploads the
        /// pixels before the material is pointed at the texture.
        /// </summary>
        private void ApplyDiceTexture(Color[] texturePixels, Texture2D texture, string fileName,string materialPropertyName, string shaderKeyword = null)
        {
            texture.SetPixels(texturePixels);
            texture.Apply();

            if (!string.IsNullOrEmpty(shaderKeyword))
            {
                _diceMaterial.EnableKeyword(shaderKeyword);
            }

            _diceMaterial.SetTexture(materialPropertyName, texture);
        }

        private void ChangeNumbers()
        {
            //Testing purpose
            Dictionary<int, int> diceNewValues = new Dictionary<int, int>();
            diceNewValues.Add(1, 1);
            diceNewValues.Add(2, 1);
            diceNewValues.Add(3, 1);
            diceNewValues.Add(4, 1);
            diceNewValues.Add(5, 1);
            diceNewValues.Add(6, 1);

            SetDiceNumbers(diceNewValues);
        }

        private void ChangeDiceIcon()
        {
            // Draws a fixed icon layout on all six regions, bottom row first; the arguments are
            // (wall row, wall column).
            Color[] pixelsForNewTexture = GetPixelsForNewDiceTexture(DefenceIconTexture, BackgroundTexture.GetPixels(), 0, 0);
            pixelsForNewTexture = GetPixelsForNewDiceTexture(HPIconTexture, pixelsForNewTexture, 0, 1);
            pixelsForNewTexture = GetPixelsForNewDiceTexture(AttackIconTexture, pixelsForNewTexture, 0, 2);
            pixelsForNewTexture = GetPixelsForNewDiceTexture(HPIconTexture, pixelsForNewTexture, 1, 0);
            pixelsForNewTexture = GetPixelsForNewDiceTexture(HPIconTexture, pixelsForNewTexture, 1, 1);
            pixelsForNewTexture = GetPixelsForNewDiceTexture(AttackIconTexture, pixelsForNewTexture, 1, 2);
            ApplyDiceIconTexture(pixelsForNewTexture);
        }

        /// <summary>
        /// Writes the texture as PNG under Application.dataPath, replacing any file of that name;
        /// EncodeToPNG needs a readable texture.
        /// </summary>
        private void SaveTextureToFile(Texture2D texture, string outputFileName)
        {
            var bytes = texture.EncodeToPNG();
            var file = File.Open(Application.dataPath + "/" + outputFileName, FileMode.Create);
            var binary = new BinaryWriter(file);
            binary.Write(bytes);
            file.Close();
        }

        private void SetColor(Color color)
        {
            // Skips redundant material writes; because the tracked color starts as white, a first
            // request for white leaves the material's own color unchanged.
            if (_currentDiceColor == color)
                return;

            _diceMaterial.SetColor("_Color", color);
            _currentDiceColor = color;
        }
    }
}
