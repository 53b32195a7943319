/*
 * Swaps this object's renderer between a ghost material and the material it had at Awake, and
 * records which one is active.
 */
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.EntityView {
    public class UI_GhostEffect : MonoBehaviour {

        public Material GhostMaterial;
        private bool _isEnabled;
        private Renderer _renderer;
        private Material _originalMaterial;

        public bool IsEnabled => _isEnabled;

        private void Awake() {
            _renderer = GetComponent<Renderer>();
            // Saved once in Awake, so Setup(false) always restores this material, not any later
            // one.
            _originalMaterial = _renderer.material;
        }

        public void Setup(bool isEnable) {
            if(isEnable)
                _renderer.material = GhostMaterial;
            else
                _renderer.material = _originalMaterial;

            // Recorded even when the state is unchanged, so IsEnabled follows the last Setup call.
            _isEnabled = isEnable;
        }
    }
}
