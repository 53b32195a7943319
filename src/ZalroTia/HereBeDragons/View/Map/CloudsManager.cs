/*
 * Spawns and animates the map's cloud layer. Awake turns the BoxCollider2D's offset and size into
 * a local-space rectangle for group origins. Initialize can override the counts and animation
 * names from CloudsData, then creates a random number of empty group objects inside that rectangle
 * and fills each one through CreateAnimateObjectsGroup. Every cloud in a group shares one Spine
 * animation and gets its own position offset, scale, and slow looping tween toward just above the
 * map's top edge. After each group is added, all clouds created so far are re-sorted by height and
 * given render orders starting at _minOrderInLayerNumber, so lower clouds draw over higher ones.
 */
using System.Collections.Generic;
using System.Linq;
using ZalroTia.HereBeDragons.View.Combat;
using Spine;
using Spine.Unity;
using UnityEngine;
using Object = global::System.Object;
using Random = UnityEngine.Random;

namespace ZalroTia.HereBeDragons.View.Map
{
    public class CloudsManager : MonoBehaviour
    {
        private const int _minOrderInLayerNumber = 200;

        public GameObject CloudPrefab;

        [SerializeField] 
        private string[] _animationNames = new string[] {"cloudA", "cloudB", "rain", "storm"};

        [SerializeField] 
        private int _objectsMinCount = 1;
        [SerializeField] 
        private int _objectsMaxCount = 5;

        [SerializeField] 
        private int _groupsMinCount = 4;
        [SerializeField] 
        private int _groupsMaxCount = 5;

        private ScreenUtils _screenUtils;

        [SerializeField] 
        private float _verticalAnimationMinTime = 245;
        [SerializeField] 
        private float _verticalAnimationMaxTime = 255;

        [SerializeField] 
        private float _sizeMin = 0.5f;
        [SerializeField] 
        private float _sizeMax = 2;

        private Vector2 _minStartGroupPosition;
        private Vector2 _maxStartGroupPosition;

        private Vector2 _minStartPosition = new Vector2(0f, 0f);
        private Vector2 _maxStartPosition = new Vector2(0.1f, 0.217f);

        private float _behindTheMapOffset = 1;

        private List<Transform> _animatedObjects = new List<Transform>();

        private BoxCollider2D _spawnRange;

        private void Awake()
        {
            _spawnRange = GetComponent<BoxCollider2D>();

            // The corners are taken from the collider in local space, top-left as the minimum and
            // bottom-right as the maximum. Example: offset (0,0) and size (10,4) give (-5,2) and
            // (5,-2).
            _minStartGroupPosition = new Vector2(
                _spawnRange.offset.x - _spawnRange.size.x / 2,
                _spawnRange.offset.y + (_spawnRange.size.y / 2));

            _maxStartGroupPosition = new Vector2(
                _spawnRange.offset.x + _spawnRange.size.x / 2,
                _spawnRange.offset.y - (_spawnRange.size.y / 2));
        }

        public void Initialize(CloudsData cloudsData)
        {
            if (cloudsData != null)
            {
                _objectsMinCount = cloudsData.ObjectsMinCount;
                _objectsMaxCount = cloudsData.ObjectsMaxCount;

                _groupsMinCount = cloudsData.GroupsMinCount;
                _groupsMaxCount = cloudsData.GroupsMaxCount;

                // Array.Resize keeps the existing entries up to the new length and leaves any
                // added slots null. A type not matched below leaves its slot as it was.
                global::System.Array.Resize(ref _animationNames, cloudsData.CloudTypes.Count);

                for (int i = 0; i < cloudsData.CloudTypes.Count; i++)
                {
                    var cloudDataType = cloudsData.CloudTypes[i];

                    if (cloudDataType == CloudType.CloudA)
                    {
                        _animationNames[i] = "cloudA";
                    }
                    else if (cloudDataType == CloudType.CloudB)
                    {
                        _animationNames[i] = "cloudB";
                    }
                    else if (cloudDataType == CloudType.Rain)
                    {
                        _animationNames[i] = "rain";
                    }
                    else if (cloudDataType == CloudType.Storm)
                    {
                        _animationNames[i] = "storm";
                    }
                }
            }

            // The integer Random.Range excludes its maximum, so the defaults of 4 and 5 always
            // give 4 groups.
            int groupsCount = Random.Range(_groupsMinCount, _groupsMaxCount);
            _screenUtils = new ScreenUtils();

            for (int i = 0; i < groupsCount; i++)
            {
                GameObject group = new GameObject("ObjectsGroup_" + i);
                group.transform.SetParent(transform);
                group.transform.localPosition = new Vector3(
                    Random.Range(_minStartGroupPosition.x, _maxStartGroupPosition.x),
                    Random.Range(_minStartGroupPosition.y, _maxStartGroupPosition.y), transform.position.z);

                CreateAnimateObjectsGroup(group.transform);
            }
        }

        public void CreateAnimateObjectsGroup(Transform parent)
        {
            int objectsCount = Random.Range(_objectsMinCount, _objectsMaxCount);
            // One animation is picked per group, so every cloud in a group looks the same.
            string animationName = _animationNames[Random.Range(0, _animationNames.Length)];

            for (int i = 0; i < objectsCount; i++)
            {
                GameObject objectInstantiated = InstantiateObject(parent, i, objectsCount);
                AnimateObject(objectInstantiated);

                SkeletonAnimation skeletonAnimation = objectInstantiated.GetComponent<SkeletonAnimation>();
                skeletonAnimation.AnimationName = animationName;

                _animatedObjects.Add(objectInstantiated.transform);
            }

            // The list covers every cloud this manager has created, not just this group. Heights
            // within Mathf.Approximately of each other count as equal, and higher clouds come
            // first.
            _animatedObjects.Sort((transform1, transform2) =>
            {
                if (Mathf.Approximately(transform1.position.y, transform2.position.y))
                {
                    return 0;
                }

                if (transform1.position.y > transform2.position.y)
                {
                    return -1;
                }

                return 1;
            });

            // The highest cloud gets order 200 and each lower one a larger number, so lower clouds
            // render in front. Orders are set only here, not as the clouds move.
            for (int i = 0; i < _animatedObjects.Count; i++)
            {
                _animatedObjects[i].GetComponent<MeshRenderer>().sortingOrder = _minOrderInLayerNumber + i;
            }
        }

        public void AnimateObject(GameObject animatedObject)
        {
            // The defaults give a duration of 245 to 255 seconds. The end point is 10 to 20 units
            // to the right, at the map's top edge plus _behindTheMapOffset. setLoopClamp repeats
            // the move from the start each time.
            float animationTime = Random.Range(_verticalAnimationMinTime, _verticalAnimationMaxTime);
            Vector3 endPosition = new Vector3(
                Random.Range(animatedObject.transform.position.x + 10, animatedObject.transform.position.x + 20),
                _screenUtils.TopLeftMapPosition.y + _behindTheMapOffset, animatedObject.transform.position.z);

            LeanTween.move(animatedObject, endPosition, animationTime).setLoopClamp();
        }

        public GameObject InstantiateObject(Transform parent, int objectIndex, int objectsCount)
        {
            // x ranges from objectIndex to objectIndex plus 0.1 divided by objectsCount, so clouds
            // in a group sit about one unit apart. Example: 4 clouds, index 2 gives x in [2,
            // 2.025]; y is 0 to 0.217.
            Vector3 randomPositionOffset = new Vector3(
                Random.Range(_minStartPosition.x + objectIndex, _maxStartPosition.x / objectsCount + objectIndex),
                Random.Range(_minStartPosition.y, _maxStartPosition.y), 0);

            GameObject result = Instantiate(CloudPrefab, Vector3.zero,
                Quaternion.identity, parent);
            result.transform.localPosition = randomPositionOffset;

            // The scale is 0.5 to 2 times the prefab's x scale and is applied to both x and y, so
            // clouds keep their proportions.
            float randomSize = Random.Range(CloudPrefab.transform.localScale.x * _sizeMin,
                CloudPrefab.transform.localScale.x * _sizeMax);

            result.transform.localScale = new Vector3(randomSize, randomSize, result.transform.localScale.z);

            return result;
        }
    }
}
