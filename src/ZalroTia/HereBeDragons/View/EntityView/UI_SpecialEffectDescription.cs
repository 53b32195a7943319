/*
 * Shows a special effect's description text, wrapped to about 20 letters per line, and an optional
 * icon. An absent icon hides the image and is passed to SetDescription as a flag.
 */
using ZalroTia;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.EntityView;
using UnityEngine;
using UnityEngine.UI;

namespace ZalroTia.HereBeDragons.View.EntityView
{
    public class UI_SpecialEffectDescription: UI_BaseEffect
    {
        [SerializeField] Image _iconImage;

        private int _maxLettersInLine = 20;

        /// <summary>
        /// Text of 20 characters or fewer is returned as is. Longer text keeps its existing line
        /// breaks and is rebuilt word by word, with a trailing space after each word and a newline
        /// after each original line.
        /// </summary>
        private string ValidateTextWidth(string text)
        {
            string output = string.Empty;
            if (text.Length > _maxLettersInLine)
            {
                string[] newLines = text.Split('\n');
                for (int j = 0; j < newLines.Length; j++)
                {
                    // An empty separator array splits on whitespace, and RemoveEmptyEntries drops
                    // the gaps left by repeated spaces.
                    string[] words = newLines[j].Split(new char[0], global::System.StringSplitOptions.RemoveEmptyEntries);
                    int totalLineSum = 0;
                    for (int i = 0; i < words.Length; i++)
                    {
                        totalLineSum += words[i].Length;
                        // Only word letters are counted, not spaces. Example: "aaaaaaaaaa
                        // bbbbbbbbbb cc" reaches 10, then 20, which does not break, then 22, so
                        // "cc" starts a new line.
                        if (totalLineSum > _maxLettersInLine)
                        {
                            output += "\n";
                            // The count restarts with the word that overflowed. A first word
                            // longer than 20 letters therefore gets an empty line before it.
                            totalLineSum = words[i].Length;
                        }
                        output += words[i] + " ";
                    }
                    output += "\n";
                }
            }
            else
            {
                output = text;
            }
            return output;
        }

        public override void RefreshView(EffectViewData effectViewData)
        {
            // The view data must be a SpecialEffectViewData. Any other type makes the cast yield
            // null.
            var specialEffectData = effectViewData as SpecialEffectViewData;
            bool hasIcon = specialEffectData.Icon != null;
            // The description is wrapped before it is handed to the base class, together with a
            // flag that is true when there is no icon.
            SetDescription(ValidateTextWidth(specialEffectData.EffectDescription), !hasIcon);

            //setup Icon
            if (!hasIcon)
            {
                _iconImage.gameObject.SetActive(false);
            }
            else
            {
                _iconImage.gameObject.SetActive(true);
                _iconImage.sprite = specialEffectData.Icon;
            }
        }
    }
}
