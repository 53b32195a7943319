/*
 * Shows one randomly chosen forest variant for a land tile and hides the rest. It passes the
 * tile's negated world z rotation and its corner alignment to that variant, which turns its
 * objects accordingly.
 */
using ZalroTia.HereBeDragons.View.Combat;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Map
{
    public class LandTile : MonoBehaviour
    {
        public LandTileSetting[] Forest;

        private void TurnOffEverySetting()
        {
            for (int i = 0; i < Forest.Length; i++)
            {
                Forest[i].gameObject.SetActive(false);
            }
        }

        public void Initialize(LandSettingType landSettingType, UIPositionRootType destinationAlignment)
        {
            LandTileSetting setting;
            int index = 0;
            // All variants are hidden first, so exactly one ends up active even when Initialize
            // runs again.
            TurnOffEverySetting();

            switch (landSettingType)
            {
                case LandSettingType.Forest:
                    index = Random.Range(0, Forest.Length);
                    setting = Forest[index];
                    break;
                // Forest must hold at least one entry: both branches index it, and Random.Range(0,
                // 0) yields 0.
                default: setting = Forest[0];
                    break;
            }

            setting.gameObject.SetActive(true);
            //Parent Island Rotation Compensation
            float rotation = transform.rotation.eulerAngles.z;
            // Example: a tile turned 30 degrees makes the variant rotate its objects by -30.
            setting.Positionate(destinationAlignment, -rotation);
        }
    }
}
