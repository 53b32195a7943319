/*
 * Gets the grid board and the entity factory from the same GameObject in Awake. Initialize can
 * build a 20 by 20 grid and then creates the board entities. The class also switches grid units on
 * or off and turns campaign and scenario grid coordinates into view positions.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.Data.Game.Campaign;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.View.Game
{
	public class UI_GameBoardView : MonoBehaviour
	{
		UI_GridBoard _uiGridBoard;
		GameBoardEntitiesFactory _gameBoardEntitiesFactory;

		private void Awake()
		{
			_uiGridBoard = GetComponent<UI_GridBoard>();
			_gameBoardEntitiesFactory = GetComponent<GameBoardEntitiesFactory>();
		}

		public void Initialize(GameBoardType gameBoardType, bool isCreateGrid = true)
		{
			if(isCreateGrid == true)
			{
				_uiGridBoard.CreateGrid(20, 20);
			}
			_gameBoardEntitiesFactory.CreateGameBoardEntities(gameBoardType);
		}

		public void EnableGrid(bool isEnable)
		{
			if (isEnable == true)
			{
				_uiGridBoard.ActivateAllGridUnits();
			}
			else
			{
				_uiGridBoard.DeactivateAllGridUnits();
			}
		}

		public Vector3 GetWayPointForCampaign(CampaignData campaignData)
		{
			Vector3 result = Vector3.zero;
			// A -1 in either coordinate means no position, and the result is Vector3.zero.
			if(campaignData.X != -1 && campaignData.Y != -1)
			{
				result = _uiGridBoard.FromLogicToView(campaignData.X, campaignData.Y);
			}
			return result;
		}

		/// <summary>
		/// Returns one point per non-interlude scenario, in list order, so indices match scenario
		/// indices only when there are no interludes. A scenario with a -1 coordinate still adds a
		/// point, at Vector3.zero.
		/// </summary>
		public List<Vector3> GetWaypoints(CampaignData campaignData)
		{
			List<Vector3> waypoints = new List<Vector3>();
			for(int i = 0; i < campaignData.ScenarioDatas.Count; i++)
			{
				ScenarioData scenarioData = campaignData.ScenarioDatas[i];
				if(scenarioData.ScenarioType == ScenarioType.Interludium)
				{
					continue;
				}

				Vector3 result = Vector3.zero;
				if(scenarioData.X != -1 && scenarioData.Y != -1)
				{
					result = _uiGridBoard.FromLogicToView(scenarioData.X, scenarioData.Y);
				}

				waypoints.Add(result);
			}
			return waypoints;
		}
	}
}
