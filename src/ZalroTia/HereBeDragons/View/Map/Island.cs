/*
 * Builds an island from the land-tile list returned for its name. Each tile is created under this
 * transform, rotated by its ZRotation and placed on a grid whose cell size is the tile's own
 * scale. Rows run downward, and each tile is offset by half a cell so its centre falls inside its
 * cell. Each LandTile is then initialised with the setting and alignment. Finally, the whole
 * island is rotated and/or mirrored to match the destination corner.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Map;
using UnityEngine;
using ZalroTia.HereBeDragons.View.Combat;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Map
{
    public class Island : MonoBehaviour
    {
        [Inject]
        private HBDResourceManager _resourceManager;

        [Inject]
        private LandTileDataFactory _landTileDataFactory;

        private UIPositionRootType _basicAlignment;
        
        public void Initialize(string islandName, UIPositionRootType destinationAlignment, LandSettingType landSettingType)
        {
            List<LandTileData> landingTileDatas = _landTileDataFactory.GetLandData(islandName);

            for (int i = 0; i < landingTileDatas.Count; i++)
            {
                GameObject openLandTile = _resourceManager.CreateMapLandTile(landingTileDatas[i].Name, transform);
                Vector2 startPosition = new Vector2(openLandTile.transform.localScale.x / 2, -openLandTile.transform.localScale.y / 2);
                
                openLandTile.transform.Rotate(Vector3.forward, landingTileDatas[i].ZRotation);
                // Example: a 2×2 tile at grid (3,1) goes to local (3·2+1, −1·2−1) = (7, −3).
                openLandTile.transform.localPosition = new Vector3(landingTileDatas[i].XGridIndex * openLandTile.transform.localScale.x + startPosition.x,
                    landingTileDatas[i].YGridIndex * -1 * openLandTile.transform.localScale.y + startPosition.y, 0);
                
                LandTile landTile = openLandTile.GetComponent<LandTile>();
                landTile.Initialize(landSettingType, destinationAlignment);
            }

            // _basicAlignment is never assigned here, so it holds UIPositionRootType's default
            // value, and an island aimed at that corner is left as built.
            if (_basicAlignment == destinationAlignment)
            {
                return;
            }

            // BottomLeft turns 180° and negates x scale, which together mirror the island top to
            // bottom. BottomRight turns 180°, flipping it both ways. TopRight mirrors left to
            // right. TopLeft is left as built.
            switch (destinationAlignment)
            {
                case UIPositionRootType.BottomLeft:
                    transform.Rotate(Vector3.forward, 180);
                    transform.localScale = new Vector3(transform.localScale.x*-1, transform.localScale.y, transform.localScale.z);
                    break;
                case UIPositionRootType.BottomRight:
                    transform.Rotate(Vector3.forward, 180);
                    break;
                case UIPositionRootType.TopLeft:
                    break;
                case UIPositionRootType.TopRight:
                    transform.localScale = new Vector3(transform.localScale.x*-1, transform.localScale.y, transform.localScale.z);
                    break;
            }
        }
    }
}
