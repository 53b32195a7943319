/*
 * Switches a 2D fog screen effect on in one of two presets, or off. Both presets use density 0.7;
 * the hard one scrolls twice as fast (0.6 against 0.3) and uses its own colour. Stopping only
 * disables the effect, so the last preset's settings stay on it.
 */
using UnityEngine;
using UB.Simple2dWeatherEffects.Standard;

namespace ZalroTia.HereBeDragons.View.Combat.SpecialEffects
{
    public class FogAtSeaManager : MonoBehaviour
    {
        [SerializeField] private D2FogsPE _fogEffect;
        [SerializeField] private Color _commonColor;
        [SerializeField] private Color _hardColor;

        public void StartCommonEffect()
        {
            _fogEffect.enabled = true;
            _fogEffect.HorizontalSpeed = 0.3f;
            _fogEffect.Density = 0.7f;
            _fogEffect.Color = _commonColor;
        }

        public void StartHardEffect()
        {
            _fogEffect.enabled = true;
            _fogEffect.HorizontalSpeed = 0.6f;
            _fogEffect.Density = 0.7f;
            _fogEffect.Color = _hardColor;
        }

        public void StopEffect()
        {
            _fogEffect.enabled = false;
        }
    }
}
