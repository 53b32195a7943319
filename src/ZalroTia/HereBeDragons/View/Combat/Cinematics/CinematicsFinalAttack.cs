/*
 * Runs the camera cinematic that focuses on one combat entity for the final attack. Setup queues a
 * single target, the entity's portrait point or else its transform, and stores two callbacks. Play
 * starts the cinematic, and the camera's target-reached and finished events are forwarded to those
 * callbacks. Listeners are added in Awake and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using ZalroTia.HereBeDragons.Data.CombatEntity;
using ZalroTia.HereBeDragons.Data.Combat.Board;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Combat.Cinematics {
    public class CinematicsFinalAttack : MonoBehaviour {
        [Inject] private ProCamera2D _proCamera2D;

        private ProCamera2DCinematics _proCamera2DCinematics;
        private Action _onFinished = null;
        private Action<UI_CombatEntity> _onTargetReached = null;
        private Dictionary<int, UI_CombatEntity> _indexToCombatEntity = new Dictionary<int, UI_CombatEntity>();

        private void Awake() {
            _proCamera2DCinematics = _proCamera2D.gameObject.GetComponent<ProCamera2DCinematics>();
            _proCamera2DCinematics.OnCinematicFinished.AddListener(OnCinematicFinished);
            _proCamera2DCinematics.OnCinematicTargetReached.AddListener(OnTargetReached);
        }

        private void OnDestroy() {
            _proCamera2DCinematics.OnCinematicFinished.RemoveListener(OnCinematicFinished);
            _proCamera2DCinematics.OnCinematicTargetReached.RemoveListener(OnTargetReached);
        }

        public void Setup(UI_CombatEntity uiCombatEntity, Action<UI_CombatEntity> newOnTargetReached, Action newOnFinished) {
	        // Only index 0 is filled, matching the single target added here; OnTargetReached
	        // throws for any index without an entry.
	        _indexToCombatEntity[0] = uiCombatEntity;
	        var target = uiCombatEntity.PortraitPosition;
	        if (target == null) target = uiCombatEntity.transform;
            _proCamera2DCinematics.AddCinematicTarget(target, 0.7f, 1.5f, 3.0f);
            
            _onFinished = newOnFinished;
            _onTargetReached = newOnTargetReached;
        }

        public void Play() {
            _proCamera2DCinematics.Play();
        }
        
        public void Stop() {
	        _proCamera2DCinematics.Stop();
        }

        public void OnCinematicFinished() {
	        _onFinished?.Invoke();
        }

        public void OnTargetReached(int index) {
	        var combatEntity = _indexToCombatEntity[index];
	        _onTargetReached?.Invoke(combatEntity);
        }
    }
}
