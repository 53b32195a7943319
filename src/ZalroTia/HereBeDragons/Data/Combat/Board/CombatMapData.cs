/*
 * Defines serializable data for laying out a combat map and a world map, with sizes, offsets,
 * positions and transforms all stored as MapCoordinates. Entity records capture a scene object's
 * entity type, side and transform so a board layout can be stored and rebuilt from plain values.
 * The parameterless constructors pre-create the coordinate objects so a freshly built instance has
 * none of them null, while the GameObject constructors copy values from the object's transform.
 * CombatMapShape pairs a list of board fields with one origin field.
 */
using System.Collections.Generic;
using Assets._Game.Scripts.Components.World;
using Assets._Game.Scripts.Data.Config;
using UnityEngine;

namespace ZalroTia.HereBeDragons.Data.Combat.Board
{
    [global::System.Serializable]
    public class CombatMapData
    {
        public string CombatBoardName;

        public int Columns;
        public int Rows;
        public MapCoordinates AreaSize;
        public MapCoordinates AreaOffset;
        public MapCoordinates AreaCenterPosition;
        public MapCoordinates GridUnitSize;

        public List<MapCoordinates> ShipsStartPosiotions;
        public List<EntityInitalData> EntitiesInitalData;

        /// <summary>
        /// Only the four coordinate objects are created here; both lists stay null until something
        /// assigns them.
        /// </summary>
        public CombatMapData()
        {
            AreaSize = new MapCoordinates();
            AreaOffset = new MapCoordinates();
            GridUnitSize = new MapCoordinates();
            AreaCenterPosition = new MapCoordinates();
        }
    }


    [global::System.Serializable]
    public class WorldMapData
    {
        public string WorldCombatName;

        public MapCoordinates Size;
        public MapCoordinates TileSize;
        public MapCoordinates BeginPosition;

        public WorldMapData()
        {
            Size = new MapCoordinates();
            TileSize = new MapCoordinates();
            BeginPosition = new MapCoordinates();
        }
    }


    [global::System.Serializable]
    public class EntityInitalData
    {
        public EntityName EntityName;
        public bool IsEnemy;

        public MapCoordinates Origin;
        public MapCoordinates Rotation;
        public MapCoordinates Scale;

        public EntityInitalData(GameObject entity, bool isEnemy)
        {
            // The object must carry a CombatMapEntity component; otherwise GetComponent yields
            // null and reading EntityType throws.
            EntityName = entity.GetComponent<CombatMapEntity>().EntityType;
            IsEnemy = isEnemy;

            // Position and scale are taken relative to the parent, while rotation is read from the
            // world-space rotation rather than localRotation.
            Origin = new MapCoordinates(entity.transform.localPosition);
            Rotation = new MapCoordinates(entity.transform.rotation.eulerAngles);
            Scale = new MapCoordinates(entity.transform.localScale);
        }

        /// <summary>
        /// Leaves EntityName at its default value and IsEnemy false.
        /// </summary>
        public EntityInitalData()
        {
            Origin = new MapCoordinates();
            Rotation = new MapCoordinates();
            Scale = new MapCoordinates();
        }
    }


    /// <summary>
    /// A bare pair of grid indices; unlike the classes around it, it has no Serializable attribute.
    /// </summary>
    public class CombatMapPosition
    {
        public int X;
        public int Y;
    }


    [global::System.Serializable]
    public class MapTransform
    {
        public MapCoordinates Origin;
        public MapCoordinates Rotation;
        public MapCoordinates Scale;

        /// <summary>
        /// Copies the same three transform values as EntityInitalData, without the entity type or
        /// side.
        /// </summary>
        public MapTransform(GameObject entity)
        {
            Origin = new MapCoordinates(entity.transform.localPosition);
            Rotation = new MapCoordinates(entity.transform.rotation.eulerAngles);
            Scale = new MapCoordinates(entity.transform.localScale);
        }

        public MapTransform()
        {
            Origin = new MapCoordinates();
            Rotation = new MapCoordinates();
            Scale = new MapCoordinates();
        }
    }


    public class CombatMapShape
    {
        public CombatMapShape(List<CombatBoardFieldData> newShape, CombatBoardFieldData newOrigin)
        {
            ChangeShape(newShape, newOrigin);
        }

        public CombatBoardFieldData Origin { get; set; }

        /// <summary>
        /// Stores the caller's list reference itself, so later edits to that list show through
        /// Shape; the origin is not checked to be one of the listed fields.
        /// </summary>
        public void ChangeShape(List<CombatBoardFieldData> newShape, CombatBoardFieldData newOrigin)
        {
            _shape = newShape;
            Origin = newOrigin;
        }

        private List<CombatBoardFieldData> _shape;

        public List<CombatBoardFieldData> Shape
        {
            get => _shape;
        }
    }
}
