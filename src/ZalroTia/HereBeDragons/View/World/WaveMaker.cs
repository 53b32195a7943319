/*
 * Fills the world area between the WorldCreator's corner positions with wave prefab instances and
 * animates them by type. StartWaveMaker splits that area into a SectorsCount by SectorsCount grid
 * and places one instance of each given prefab at a random point in every cell. Each instance is
 * parented under WaveParent and recorded with its WaveObject. PlayAnimationOnWaves animates the
 * recorded waves of one type and counts their completions before calling back once. Clear empties
 * both lists and destroys WaveParent's children.
 */
using UnityEngine;
using System; using System.Collections.Generic; using System.Linq; using System.Reflection;
using Zenject;
using ZalroTia.Utils;

namespace ZalroTia.HereBeDragons.View.World {
  public class WaveMaker: MonoBehaviour {
    // props
    [Header("General")]
    public int SectorsCount = 12;
    [Header("Resources")]
    public GameObject WaveParent;

    // deps
    [Inject]
    private WorldCreator _worldCreator;

    // members
    private List<WaveObject> _waveObjects = new List<WaveObject>(); // opacity animation
    private List<GameObject> _waveInstances = new List<GameObject>();
    private float _sectorWidth;
    private float _sectorHeight;
    private Action _onWavesAnimationEnded;

    // getter
    private int _animatedWaveCount = -1;
    public List<GameObject> WaveInstances { get { return _waveInstances; } }



    private void Awake() {
      // If this GameObject has no WorldCreator, the field becomes null and StartWaveMaker returns
      // without creating waves.
      _worldCreator = GetComponent<WorldCreator>();
    }

    // public functions
    public virtual void StartWaveMaker(List<WaveObject> waveObjects) {
      if (_worldCreator == null) {
        return;
      }

      // With SectorsCount 12 and a world 24 units wide, each cell is 2 units wide; the height runs
      // from the bottom edge to the top edge.
      _sectorWidth  = (_worldCreator.TopRightPosition.x - _worldCreator.TopLeftPosition.x) / SectorsCount;
      _sectorHeight = (_worldCreator.TopRightPosition.y - _worldCreator.BottomRightPosition.y) / SectorsCount;

      // divide world into SectorCounts x SectorCounts
      for(var y = 0; y < SectorsCount; y++) {
        for(var x = 0; x < SectorsCount; x++) {
          // Columns step right from the top-left corner, and rows step down because y times the
          // height is subtracted.
          var topLeft = new Vector3(_worldCreator.TopLeftPosition.x + x * _sectorWidth, _worldCreator.TopLeftPosition.y - y * _sectorHeight, 0);
          MakeWaveInSector(waveObjects, topLeft);
        }
      }

    }

    public void Clear() {
      _waveObjects.Clear();
      _waveInstances.Clear();
      if (WaveParent == null || WaveParent.transform == null || WaveParent.transform.childCount == 0) {
        return;
      }

      var children = ObjectUtils.GetChildren(WaveParent);
      foreach(var child in children) {
        ObjectUtils.SafeDestroy(child);
      }
    }

    // protected functions
    protected void MakeWaveInSector(List<WaveObject> waveObjects, Vector3 topLeft) {
      for(var i = 0; i < waveObjects.Count; i++) {
        // Each prefab gets its own random offset within the cell's width and height.
        var pos = new Vector3(topLeft.x + UnityEngine.Random.Range(0, _sectorWidth), topLeft.y + UnityEngine.Random.Range(0, _sectorHeight), 0);

        // Make new wave instance
        var newInstance = Instantiate(waveObjects[i].gameObject, pos, Quaternion.identity);
        if(newInstance == null) {
          // A null instance ends the whole cell, so the remaining prefabs in the list are skipped
          // for it.
          return;
        }

        // set parent
        newInstance.transform.parent = WaveParent.transform;

        // store wave instance
        _waveInstances.Add(newInstance);

        // retrieve wave object
        var waveObject = newInstance.GetComponent<WaveObject>();
        waveObject.ApplyWaveStyle();
        _waveObjects.Add(waveObject);
      }
    }

    public void PlayAnimationOnWaves(WaveType waveType,
      Data.Animation.AnimationType animationType,
      Action onWavesAnimationEnded) {
      var waveObjects = _waveObjects.FindAll(x => x.WaveType == waveType);
      // If a new call arrives before the previous batch finishes, its count and callback replace
      // the old ones; if no wave matches, the count is 0 and the callback never runs.
      _animatedWaveCount = waveObjects.Count;
      _onWavesAnimationEnded = onWavesAnimationEnded;

      for(int i = 0; i < _animatedWaveCount; i++) {
        // Each wave also gets a random value from 0.1 to 4.
        waveObjects[i].PlayAnimation(animationType, UnityEngine.Random.Range(.1f, 4f), OnWaveAnimationEnded);
      }
    }

    private void OnWaveAnimationEnded() {
      _animatedWaveCount--;
      // The callback fires only when the count reaches exactly zero, after the last started wave
      // reports back.
      if(_animatedWaveCount == 0 && _onWavesAnimationEnded != null) {
        _onWavesAnimationEnded();
      }
    }
  }
}
