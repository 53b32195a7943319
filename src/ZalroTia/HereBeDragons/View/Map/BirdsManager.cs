/*
 * Scatters a random number of bird objects along the top or bottom edge of the map when the scene
 * starts. The map width is split into _segmentsCount equal vertical strips, and the segments array
 * records which strip already holds a bird. Each bird goes into a random strip, or into the first
 * empty one if that strip is taken. Its height is random within the top or bottom fifth of the map
 * height.
 */
using System;
using ZalroTia.HereBeDragons.View.Combat;
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ZalroTia.HereBeDragons.View.Map
{
    public class BirdsManager : MonoBehaviour
    {
        public GameObject BirdsPrefab;

        [SerializeField]
        private int _objectsMinCount = 1;
        [SerializeField] 
        private int _objectsMaxCount = 5;

        public bool IsLocatedTop;

        [SerializeField] 
        private int _segmentsCount = 20;

        public void Start()
        {
            GameObject[] segments = new GameObject[_segmentsCount];
            // The integer Random.Range excludes the maximum, so the defaults give 1 to 4 birds.
            int birdsCount = Random.Range(_objectsMinCount, _objectsMaxCount);
            ScreenUtils screenUtils = new ScreenUtils();
            
            for (int i = 0; i < birdsCount; i++)
            {
                InstantiateObject(screenUtils, segments, i, birdsCount);
            }
        }


        public GameObject InstantiateObject(ScreenUtils screenUtils, GameObject[] segments, int objectIndex, int objectsCount)
        {
            int segmentIndex = Random.Range(0, _segmentsCount);
            // Array.IndexOf returns the lowest index still holding null, so a collision falls back
            // to the leftmost free strip.
            if (segments[segmentIndex] != null)
                segmentIndex = Array.IndexOf(segments, null);

            float segmentWidth = screenUtils.MapWidth / _segmentsCount;

            // Example: a map 40 wide with 20 strips gives strips 2 wide, so strip 5 places the
            // bird between left+10 and left+12.
            float objectXPosition = Random.Range(screenUtils.TopLeftMapPosition.x + segmentWidth * segmentIndex, screenUtils.TopLeftMapPosition.x + segmentWidth * (segmentIndex+1));
            float objectYPosition = 0.0f;

            if (IsLocatedTop == true)
            {
                objectYPosition = Random.Range(screenUtils.TopLeftMapPosition.y - screenUtils.MapHeight / 5f, screenUtils.TopLeftMapPosition.y);
            }
            else
            {
                objectYPosition = Random.Range(screenUtils.BottomRightMapPosition.y, screenUtils.BottomRightMapPosition.y + screenUtils.MapHeight / 5f);
            }

            GameObject result = Instantiate(BirdsPrefab, transform.position, Quaternion.identity, transform);
            result.transform.position = new Vector3(objectXPosition, objectYPosition);

            segments[segmentIndex] = result;

            return result;
        }
    }
}
