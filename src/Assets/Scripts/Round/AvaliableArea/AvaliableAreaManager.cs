/*
 * Keeps a spherical play area centred on the current route point. The area is shown as a pooled
 * wall object scaled to the radius plus a fixed margin of 1000. PostResolved must run before any
 * other call: it builds the type-to-prefab map, takes the default wall and the next-point marker
 * from the pool, and sets a default sphere. RoutePointUpdated recentres the sphere and moves the
 * marker and its UI waypoint mark. Each frame, Update switches the wall Animator's "Show" bool
 * whenever the player crosses into or out of the band near the boundary.
 */
using System.Collections.Generic;
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Round.MovementAssistant;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.UIMark;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Round.AvaliableArea
{
	[Singleton]
	public class AvaliableAreaManager : MonoBehaviour, IAvaliableAreaManager, IPostResolved
	{
		[SerializeField] private AvaliableAreaManagerDataBase dataBase;

		[Inject] private IPoolManager poolManager;
		[Inject] private IPlayerManager playerManager;
		[Inject] private IUIMarkManager markManager;

		/// <summary>
		/// Filled from the database with Dictionary.Add, so two entries with the same wall type
		/// throw during PostResolved.
		/// </summary>
		private Dictionary<InvisibleWallType, GameObject> invisibleWallObjects;

		private GameObject sphereAreaPrefab;
		private GameObject sphereAreaInstance;
		private GameObject nextPointEffectInstance;

		private Vector3 currentSpherePosition;
		private float currentSphereRadius;

		/// <summary>
		/// -1 means no waypoint mark is currently shown.
		/// </summary>
		private int curMarkId = -1;
		
		/// <summary>
		/// The margin is added both to the wall's scale and in IsInArea, so the effective boundary
		/// lies 1000 units beyond the requested radius.
		/// </summary>
		private const float AdditionalRadius = 1000;
		private const float VisualEffectEnableDistance = 2;
		private const float markYOffset = 1;

		private const InvisibleWallType DefaultInvisibleWallType = InvisibleWallType.Empty;
		
		private bool visualEffectEnabled;
		
		private int showWallAnimatorHash;
		private Animator wallAnimator;

		/// <summary>
		/// The check is true when the player is closer than 2 units to the effective boundary, or
		/// outside it. For radius 10 at the origin, a player at distance 1009 gives 1010 - 1009 = 1
		/// &lt; 2.
		/// </summary>
		private bool playerNearWall => currentSphereRadius + AdditionalRadius -
		                               Vector3.Distance(currentSpherePosition, playerManager.GetCurrentPlayerPosition()) <
		                               VisualEffectEnableDistance;
		
		public void PostResolved()
		{
			InitInvisibleWallObjects();
			showWallAnimatorHash = Animator.StringToHash("Show");
			invisibleWallObjects.TryGetValue(DefaultInvisibleWallType, out sphereAreaPrefab);

			// The wall Animator is cached here and refreshed in SwapSphereAreaType, and Update
			// drives it.
			sphereAreaInstance = poolManager.GetFromPool(sphereAreaPrefab);
			wallAnimator = sphereAreaInstance.GetComponent<Animator>(); 
			nextPointEffectInstance = poolManager.GetFromPool(dataBase.NextPointEffectPrefab);
			// The marker stays hidden until the first route point arrives. curMarkId is still -1,
			// so no mark is hidden.
			DisableTargetEffect();
			// The default area sits at the origin with radius 10, which gives a wall scale of
			// 1010.
			SetSphereArea(Vector3.zero, 10);
		}

		public void SetSphereArea(Vector3 position, float radius)
		{
			sphereAreaInstance.transform.position = position;
			sphereAreaInstance.transform.localScale = Vector3.one * (radius + AdditionalRadius);
			
			currentSpherePosition = position;
			currentSphereRadius = radius;
		}
		
		public void RoutePointUpdated(Vector3 curPosition, Vector3 nextPosition)
		{
			// The current point becomes the centre and the next point lies at the requested
			// radius. From (0,0,0) to (1,1,1) the radius is about 1.732 and the scale about
			// 1001.732.
			float radius = (nextPosition - curPosition).magnitude;
			SetSphereArea(curPosition, radius);
			EnableTargetEffect(nextPosition);
		}
		
		public void DisableTargetEffect()
		{
			nextPointEffectInstance.SetActive(false);

			if (curMarkId == -1) return;
			
			markManager.HideMark(curMarkId);
			curMarkId = -1;
		}

		public void SwapSphereAreaType(InvisibleWallType type)
		{
			// The current wall goes back to the pool before the new type is looked up.
			if (sphereAreaInstance != null) poolManager.ReturnToPool(sphereAreaInstance);
			if (!invisibleWallObjects.TryGetValue(type, out sphereAreaPrefab))
			{
				Debug.LogError("Object with InvisibleWallType not exist on AvaliableAreaManagerDataBase");
				return;
			}

			sphereAreaInstance = poolManager.GetFromPool(sphereAreaPrefab);
			// The stored centre and radius are reapplied so the new wall matches the old one's
			// placement and scale.
			SetSphereArea(currentSpherePosition, currentSphereRadius);
			
			wallAnimator = sphereAreaInstance.GetComponent<Animator>();
		}

		public float GetAreaRadius()
		{
			return currentSphereRadius;
		}

		public bool IsInArea(Vector3 point)
		{
			// Uses the same radius-plus-margin boundary as the wall scale.
			return Vector3.Distance(point, currentSpherePosition) <= currentSphereRadius + AdditionalRadius;
		}
		
		private void InitInvisibleWallObjects()
		{
			invisibleWallObjects = new Dictionary<InvisibleWallType, GameObject>();
			foreach (InvisibleWallObject wallObject in dataBase.InvisibleWallObjects)
			{
				invisibleWallObjects.Add(wallObject.Type, wallObject.InvisibleWallPrefab);
			}
		}

		private void EnableTargetEffect(Vector3 position)
		{
			// Any previous mark is hidden first, so at most one waypoint mark is tracked at a
			// time.
			if (curMarkId != -1)
			{
				markManager.HideMark(curMarkId);
				curMarkId = -1;
			}
			nextPointEffectInstance.transform.position = position;
			nextPointEffectInstance.SetActive(true);
			// The UI mark sits 1 unit above the marker effect.
			curMarkId = markManager.ShowMark(UIMarkType.Waypoint, position + Vector3.up * markYOffset);
		}
		
		private void Update()
		{
			// The Animator is touched only when the near-wall state changes, not every frame. The
			// return keeps both branches from running in one frame.
			if (!visualEffectEnabled && playerNearWall)
			{
				visualEffectEnabled = true;
				EnableWallEffect();
				return;
			}
			if (visualEffectEnabled && !playerNearWall)
			{
				visualEffectEnabled = false;
				DisableWallEffect();
			}
		}

		private void EnableWallEffect()
		{
			wallAnimator.SetBool(showWallAnimatorHash, true);
		}

		private void DisableWallEffect()
		{
			wallAnimator.SetBool(showWallAnimatorHash, false);
		}
	}
}
