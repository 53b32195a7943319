/*
 * Finds a shortest route between two board fields with an A* search over the neighbours that
 * CombatBoardData provides, costing 10 for a straight step and 14 for a diagonal one. FindPath
 * wraps the internal search and turns the resulting fields into grid points, giving an empty list
 * when no route exists. The search writes GCost, HCost and Parent directly onto the board's field
 * objects, so these values are shared board state that every search overwrites. Flags decide
 * whether occupied fields block the way, may be entered when movement is possible, or are ignored,
 * and whether the target counts as free.
 */
using System.Collections.Generic;
using Evsalor.Command;
using ZalroTia.HereBeDragons.Data.Combat.Board;
using UnityEngine;

namespace ZalroTia.HereBeDragons.Logic.Combat.Helper
{
    public class CombatBoardPathfinding
    {
        /// <summary>
        /// Returns the steps after startPos up to and including targetPos. The list is empty both
        /// when no route exists and when start and target are the same field.
        /// </summary>
        public static List<GridPoint> FindPath(CombatBoardData combatBoardData, 
                                               GridPoint startPos, GridPoint targetPos,
                                               bool isIgnoreWorldEntity=false,
                                               bool isMapEntitiesIncluded=false,
                                               bool isIgnoreTarget=true)
        {
            List<CombatBoardFieldData> combatBoardFieldDatas = _ImpFindPath(combatBoardData,
                                                                            startPos,
                                                                            targetPos,
                                                                            isIgnoreWorldEntity,
                                                                            isMapEntitiesIncluded,
                                                                            isIgnoreTarget);
            List<GridPoint> gridPoints = new List<GridPoint>();
            if(combatBoardFieldDatas!=null)
            {
                foreach (var fieldData in combatBoardFieldDatas)
                {
                    gridPoints.Add(new GridPoint(fieldData.GridX,fieldData.GridY));
                }
            }

            return gridPoints;
        }

        private static List<CombatBoardFieldData> _ImpFindPath(CombatBoardData combatBoardData,
                                        GridPoint startPos, GridPoint targetPos, 
                                        bool isIgnoreWorldEntity=false,
                                        bool isMapEntitiesIncluded=false,
                                        bool isIgnoreTarget=true)
        {
            var startNode = combatBoardData.Field(startPos.x,startPos.y);
            var targetNode = combatBoardData.Field(targetPos.x, targetPos.y);

            List<CombatBoardFieldData> openSet = new List<CombatBoardFieldData>();
            HashSet<CombatBoardFieldData> closedSet = new HashSet<CombatBoardFieldData>();
            openSet.Add(startNode);

            while (openSet.Count > 0)
            {
                // A linear scan picks the open field with the lowest FCost and breaks ties by the
                // lower HCost. Because the open set is a plain list, each pick takes time in
                // proportion to its size.
                CombatBoardFieldData node = openSet[0];
                for (int i = 1; i < openSet.Count; i ++) {
                    if (openSet[i].FCost < node.FCost || openSet[i].FCost == node.FCost && openSet[i].HCost < node.HCost) {
                        node = openSet[i];
                    }
                }

                openSet.Remove(node);
                closedSet.Add(node);

                // The target is handled only when it is taken off the open set, at which point its
                // Parent chain is final, so the path is rebuilt from it.
                if (node == targetNode) {
                    return RetracePath(combatBoardData, startNode,targetNode);
                }

                foreach (CombatBoardFieldData neighbour in combatBoardData.GetNeighbours(node)) {
                    if (neighbour.IsWalkable==false || closedSet.Contains(neighbour))
                        continue;

                    if (isIgnoreTarget && neighbour == targetNode)
                    {
                        //This field is considered as not occupied, even if it is occupied.
                    }
                    else
                    {
                        // An occupied field blocks the search unless isIgnoreWorldEntity is set.
                        // With isMapEntitiesIncluded an occupied field is still allowed when
                        // IsMovePossible returns true.
                        if (!isIgnoreWorldEntity && !neighbour.IsEmpty()) {
                            if (!isMapEntitiesIncluded)
                                continue ;

                            if (!neighbour.IsMovePossible())
                                continue ;
                        }
                    }

                    // The step cost is scaled by the neighbour's Penalty times 10, truncated to an
                    // int. For example, a diagonal step onto a field with Penalty 1.5 adds 14 * 15
                    // = 210, while HCost stays in unscaled GetDistance units.
                    int newMovementCostToNeighbour = node.GCost + GetDistance(node, neighbour) * (int)(10 * neighbour.Penalty);
                    // The second condition lets a field that is not yet open take the new cost,
                    // whatever GCost it still holds from an earlier search.
                    if (newMovementCostToNeighbour < neighbour.GCost || !openSet.Contains(neighbour)) {
                        neighbour.GCost = newMovementCostToNeighbour;
                        neighbour.HCost = GetDistance(neighbour, targetNode);
                        neighbour.Parent = node;

                        if (!openSet.Contains(neighbour))
                            openSet.Add(neighbour);
                    }
                }
            }

            // The open set ran out without reaching the target, so no route exists under the
            // current flags.
            return null;
        }
        

        private static List<CombatBoardFieldData> RetracePath(CombatBoardData combatBoardData, 
                                    CombatBoardFieldData startNode,
                                    CombatBoardFieldData endNode)
        {
            List<CombatBoardFieldData> path = new List<CombatBoardFieldData>();
            var node = endNode;
            // Walks Parent links back from the end. The start node is never added, so after the
            // reverse the list begins with the first step.
            while (node != startNode) {
                path.Add(node);
                node = node.Parent;
            }
            path.Reverse();

            return path;
        }

        /// <summary>
        /// Octile distance: each diagonal step covers one unit on both axes for 14, and the
        /// remaining straight steps cost 10 each. For dx 3 and dy 1 the result is 14 * 1 + 10 * 2 =
        /// 34.
        /// </summary>
        private static int GetDistance(CombatBoardFieldData nodeA, CombatBoardFieldData nodeB) {
            int dstX = Mathf.Abs(nodeA.GridX - nodeB.GridX);
            int dstY = Mathf.Abs(nodeA.GridY - nodeB.GridY);

            if (dstX > dstY)
                return 14*dstY + 10* (dstX-dstY);
            return 14*dstX + 10 * (dstY-dstX);
        }

    }
}
