/*
 * Shows the battle scene by activating this object and initializing every UI_CombatEntity under it
 * with the injected audio manager. It then places BattleCameraTarget at the ship's current
 * position, makes it the camera's only target and starts it. The camera, ship and audio manager
 * come from Zenject injection, so Show needs injection to have finished.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using Spine;
using UnityEngine;
using ZalroTia.HereBeDragons.System.Audio;
using ZalroTia.HereBeDragons.View.Combat;
using Zenject;
using Event = Spine.Event;

namespace ZalroTia.HereBeDragons.View.Trailer
{
    public class BattleTrailer : MonoBehaviour
    {
        public BattleCameraTarget BattleCameraTarget;
        
        [Inject] private ProCamera2D _mainCamera;
        
        [Inject] private ColumbusShip _columbusShip;

        [Inject] private HBDAudioManager _hbdAudioManager;

        public void Show()
        {
            gameObject.SetActive(true);
            // Its combat entities are set up as the combat board sets up its own.
            foreach (UI_CombatEntity combatEntity in gameObject.GetComponentsInChildren<UI_CombatEntity>(true))
            {
                combatEntity.Initialize(_hbdAudioManager);
            }
            // The position is copied once here, so the target does not follow the ship afterwards.
            BattleCameraTarget.transform.position = new Vector3(_columbusShip.transform.position.x, _columbusShip.transform.position.y, _columbusShip.transform.position.z);
            
            // Clearing all targets first leaves the camera following only the battle target.
            _mainCamera.RemoveAllCameraTargets();
            _mainCamera.AddCameraTarget(BattleCameraTarget.transform);

            BattleCameraTarget.Run();
        }

        
    }
}
