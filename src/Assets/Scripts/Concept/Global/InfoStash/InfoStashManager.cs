/*
 * Holds details of the most recently chosen round in plain fields, each read and written through a
 * getter and setter pair: round and line ids, line type, status, reward, task, description, power
 * and weapon overrides. Every setter stores its argument unchanged with no checks, and every
 * getter returns the last stored value. Values pass from whatever code sets them to whatever code
 * reads them later, so a reader sees stale data until the matching setter is called again.
 */
using UnityEngine;
using Brarorix.Concept.Global;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Menu.Result;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.InfoStash
{
	[Singleton]
	public class InfoStashManager : MonoBehaviour, IInfoStashManager
	{
		/// <summary>
		/// Both ids start at -1, so a read before any SetRoundID or SetLineID call returns -1.
		/// </summary>
		private int lastRoundId = -1,
					lastLineID = -1;
		/// <summary>
		/// Until set, the enum fields hold their default value and the reference fields hold null.
		/// </summary>
		private RoundStatus lastRoundStatus;
		private MissionReward lastRewardForRound;
		private string roundTask,
					   roundDescription;
		private float roundPower;
		/// <summary>
		/// The array is stored by reference, so GetOverridedWeaponsInfo hands back the same array
		/// the setter received, and element changes made through it are seen by every reader.
		/// </summary>
		private OverridedWeaponInfo[] overridedWeaponInfo;
		private MissionsLineType lastLineType;

		public int GetRoundID(){
			return lastRoundId;
		}

		public void SetRoundID(int id){
			lastRoundId = id;
		}

		public int GetLineID(){
			return lastLineID;
		}

		public void SetLineID(int index){
			lastLineID = index;
		}

		public MissionsLineType GetLineType(){
			return lastLineType;
		}

		public void SetLineType(MissionsLineType type){
			lastLineType = type;
		}

		public RoundStatus GetRoundStatus(){
			return lastRoundStatus;
		}

		public void SetRoundStatus(RoundStatus status){
			lastRoundStatus = status;
		}

		public MissionReward GetRewardForRound(){
			return lastRewardForRound;
		}

		public void SetRewardForRound(MissionReward reward){
			lastRewardForRound = reward;
		}

		public string GetRoundTask()
		{
			return roundTask;
		}

		public OverridedWeaponInfo[] GetOverridedWeaponsInfo()
		{
			return overridedWeaponInfo;
		}

		public void SetRoundTask(string task) {
			roundTask = task;
		}

		public string GetRoundDescription()
		{
			return roundDescription;
		}

		public void SetRoundDescription(string description)
		{
			roundDescription = description;
		}

		public float GetRoundPower()
		{
			return roundPower;
		}

		public void SetRoundPower(float value)
		{
			roundPower = value;
		}

		public void SetOverridedWeaponsInfo(OverridedWeaponInfo[] info)
		{
			overridedWeaponInfo = info;
		}
	}
}
