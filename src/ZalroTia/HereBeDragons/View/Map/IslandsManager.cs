/*
 * Builds the map scene on Start. It reads the current scenario from the campaign manager and
 * creates one island object per land entry, placing each at one of the four map corners. Unless
 * the scenario sets NoGenerateMapProps, it then spawns decorative props over several frames
 * through PropsSpawner. A single ScreenUtils, created in Start, supplies the corner positions, so
 * islands follow the camera view at that moment.
 */
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using ZalroTia.HereBeDragons.Data.Map;
using ZalroTia.HereBeDragons.View.Combat;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Map
{
    public class IslandsManager : MonoBehaviour
    {
        [Inject]
        private DiContainer _diContainer;
        [Inject]
        private CampaignManager _campaignManager;

        public Transform IslandsParent;
        public PropsSpawner PropsSpawner;
        public int PropsMinCount;
        public int PropsMaxCount;

        private ScreenUtils _screenUtils;

        public void Start()
        {
            _screenUtils = new ScreenUtils();
            ScenarioData scenarioData = _campaignManager.GetCurrentScenarioData();
            CreateIslands(scenarioData.Map);
            if (!scenarioData.IsSetConfig(ScenarioConfig.NoGenerateMapProps))
            {
                StartCoroutine(CreateProps());
            }
        }

        private IEnumerator CreateProps()
        {
            // The int overload excludes the upper bound, so the count runs from PropsMinCount to
            // PropsMaxCount - 1; with 3 and 6 it is 3, 4 or 5. Equal bounds give exactly
            // PropsMinCount.
            int propsCount = Random.Range(PropsMinCount, PropsMaxCount);
            for (int i = 0; i < propsCount; i++)
            {
                // Waits before each spawn, so one prop appears per frame rather than all at once.
                yield return new WaitForEndOfFrame();

                // Integer halving sends the first half to the top band: with 5 props, i = 0 and 1
                // go top and i = 2, 3 and 4 go bottom.
                PropsSpawner.CreateProp(i < (propsCount / 2));
            }
        }

        private void CreateIslands(List<MapLandData> mapLandDatas)
        {
            for (int i = 0; i < mapLandDatas.Count; i++)
            {
                CreateIsland(mapLandDatas[i]);
            }
        }

        public void CreateIsland(MapLandData mapLandData)
        {
            // The new object starts at the world origin and SetParent keeps that world position;
            // PositionateIsland then overwrites it for the four corner values.
            GameObject island = new GameObject("Island");
            island.transform.SetParent(IslandsParent);

            PositionateIsland(island.transform, mapLandData.LandPosition);

            // Adding the component through the container lets it receive its injected fields
            // before Initialize runs.
            Island islandComponent = _diContainer.InstantiateComponent<Island>(island);
            islandComponent.Initialize(mapLandData.LandName, mapLandData.LandPosition, mapLandData.SettingType);
        }

        private void PositionateIsland(Transform islandTransform, UIPositionRootType destinationAlignment)
        {
            // Top corners use the top screen edge and bottom corners use the map bottom, which
            // ScreenUtils raises above the screen edge. Any other alignment leaves the island at
            // the origin.
            switch (destinationAlignment)
            {
                case UIPositionRootType.TopLeft:
                    islandTransform.position = new Vector3(_screenUtils.TopLeftMapPosition.x, _screenUtils.TopLeftMapPosition.y);
                    break;
                case UIPositionRootType.TopRight:
                    islandTransform.position = new Vector3(_screenUtils.BottomRightMapPosition.x, _screenUtils.TopLeftMapPosition.y);
                    break;
                case UIPositionRootType.BottomLeft:
                    islandTransform.position = new Vector3(_screenUtils.TopLeftMapPosition.x, _screenUtils.BottomRightMapPosition.y);
                    break;
                case UIPositionRootType.BottomRight:
                    islandTransform.position = new Vector3(_screenUtils.BottomRightMapPosition.x, _screenUtils.BottomRightMapPosition.y);
                    break;
            }
        }
    }
}
