using System.Collections.Generic;
using UnityEngine;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Round.Swarm
{
	public enum EnemyAnimationState
	{
		Idle,
		Move,
		Attack,
		Hitted,
        Die,
        Celebrate
	}

	public enum HittableType
	{
		Body,
		Head
	}

	/// <summary>
	/// Shared by the swarm and pedestrian managers, so one hit path serves both.
	/// </summary>
	public interface IHitTransmitter
	{
		void TransmitHit(Hittable hittable, float damage, Vector3 hitPoint);
	}

	public interface ISwarmManager : IBean, IHitTransmitter
	{
        int GetNearestEnemyID(Vector3 position);
        /// <summary>
        /// Fills the caller-owned list, so repeated queries need not allocate.
        /// </summary>
        void GetEnemiesIDInRadius(Vector3 position, float radius, ref List<int> listToFill);
        EnemyContainerInfo GetEnemyContainerInfoByID(int id);

        void SpawnEnemy(string enemyType, Vector3 point, Quaternion rotation, int count, float spawnAreaSize = 0);
		void SpawnEnemy(string enemyType, Vector3 point, Quaternion rotation, int count, string spawnVisualEffect, float spawnAreaSize = 0);
		bool HaveLivingEnemies();
		void PlayerLose();

        #region Obstacles

        // this method returns id of dynamic obstacle for future update and remove
        // note: dynamic obstactes updates every frame, so don't use it for big amount of objects
        int AddDynamicObstacle(Vector3 position, float radius);
		void UpdateDynamicObstacle(int id, Vector3 position, float radius);
		/// <summary>
		/// This overload takes no radius and changes only the position of the obstacle id.
		/// </summary>
		void UpdateDynamicObstacle(int id, Vector3 position);
		void RemoveDynamicObstacle(int id);

		#endregion
	}

    /// <summary>
    /// Per-sector navigation data. Height is -1 when the point is off the navmesh, so check for it
    /// before using Height or Position.
    /// </summary>
    public struct SectorInfo
    {
        public int ID;
        public Vector3 Position; // middle position projected to nevmesh
        public Vector3 Direction; // direction to target centre
        public float Radius; // radius of sector
        public bool IsWalkable;
        public float Height; // height from box. -1 if point is not on navmesh.
	}
}
