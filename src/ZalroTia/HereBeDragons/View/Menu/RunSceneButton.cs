/*
 * When pressed, loads a scene chosen in the inspector, after the base press handling and after
 * stopping ambient audio.
 */
using ZalroTia.HereBeDragons.View.Utils;
using UnityEngine;
using Zenject;
using UnityEngine.SceneManagement;

namespace ZalroTia.HereBeDragons.View.Menu
{
    public class RunSceneButton : GenericButton
    {
        [Inject]
        private HBDResourceManager _hbdResourcesManager;

        [SerializeField]
        private SceneName _sceneName;

        public override void OnButtonPressed()
        {
            base.OnButtonPressed();
            _hbdAudioManager.StopAmbient();
            // The resource manager turns the serialized SceneName into the scene's name;
            // _hbdAudioManager is inherited from GenericButton.
            SceneManager.LoadScene(_hbdResourcesManager.GetSceneName(_sceneName));
        }
    }
}
