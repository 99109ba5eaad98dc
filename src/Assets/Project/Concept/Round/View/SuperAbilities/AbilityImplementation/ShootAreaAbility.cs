/*
 * Runs a scripted slow-motion shooting sequence that finds head hitboxes of swarm or pedestrian
 * hittables near the player and kills them one after another while steering the camera and the
 * player. StartAbility picks one of three step lists built in InitPatterns, and ProceedUpdate
 * calls the step at actionIndex once per update. Each step is a parameterless method that reads
 * and writes shared fields (target, bullet, cameraTarget, start times and directions) and advances
 * actionIndex only when it is finished, so timed steps repeat across updates while instant ones
 * take a single call. EndAbility returns pooled objects, restores the camera to the last snapshot,
 * and resets time scale and UI.
 */
using Brarorix.Concept.Common.Pool;
using Brarorix.Concept.Common.VisualEffects;
using Brarorix.Concept.Global.Sound;
using Brarorix.Concept.Round.Camera;
using Brarorix.Concept.Round.GameUI;
using Brarorix.Concept.Round.Pedestrians;
using Brarorix.Concept.Round.Player;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Injectro.Core;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Brarorix.Concept.Round.SuperAbilities
{
    public class ShootAreaAbility : BaseAbility
    {
        /// <summary>
        /// Durations in seconds of Time.time, which is scaled by Time.timeScale, so under
        /// SlowTimeScale 0.1 the 0.3 s AimTime lasts 3 real seconds; ShowShootTime and
        /// ExolosionShowTime are the lengths of the ShowShoot and ShowExplosion steps.
        /// </summary>
        private const float AimTime = 0.3f;
        private const float FlyTime = 0.2f;
        /// <summary>
        /// A fraction of FlyTime, not a duration: Fly eases the camera target into its orbit during
        /// the first 0.2 * 0.1 = 0.02 s of flight.
        /// </summary>
        private const float FlyPartTime = 0.1f;


        /// <summary>
        /// Written to Time.timeScale by SetSlowTimeScale and SetMiddleSlowTimeScale; ResetTimeScale
        /// and EndAbility set it back to 1.
        /// </summary>
        private const float SlowTimeScale = 0.1f;
        private const float ShowShootTime = 0.1f;
        private const float ExolosionShowTime = 0.2f;
        private const float SlowMiddleTimeScale = 0.5f;



        /// <summary>
        /// Radius of the Physics.OverlapSphere around the player that FindeTarget searches.
        /// </summary>
        [SerializeField] private float        ablityRadius = 15f;
        /// <summary>
        /// Mode name that SetCamera passes to cameraManager.SetMode for the close-up shots
        /// following cameraTarget; controllCameraMod is the mode set by
        /// SetCotrollDirectionCameraMod after ResetCamera.
        /// </summary>
        [SerializeField, SelectiveString("CameraBehaviours")]
        private string cameraMod;
        [SerializeField, SelectiveString("CameraBehaviours")]
        private string controllCameraMod;
        [SerializeField, SelectiveString("VisualEffect")]
        private string muzzleFireType;

        [SelectiveString("SoundTypes")]
        public string ShootSound;
        /// <summary>
        /// Both are taken from the pool per use: StartAbility takes a camera target and StartShoot
        /// takes a bullet, and both go back through EndAbility or DestoryBullet.
        /// </summary>
        [SerializeField] private GameObject cameraTargetPrefab;
        [SerializeField] private GameObject bulletPrefab;


        private IPedestrianManager pedestrianManager;
        private ICameraManager     cameraManager;
        private IPlayerManager     playerManager;
        private IShootManager      shootManager;
        private ISwarmManager      swarmManager;
        private ISoundManager      soundManager;
        private IPoolManager poolManager;
        private IVFXManager vfxManager;
        private IGameView gameView;


        /// <summary>
        /// Reused for every shot; StartAbility fills it with the muzzle effect type and muzzle
        /// transform, and StartShoot hands it to vfxManager.
        /// </summary>
        private readonly ParentedVFXParameters muzzleFireVFXParameters = new ParentedVFXParameters();

        /// <summary>
        /// Maps the exact runtime type of a Hittable to the manager that applies its hit;
        /// FindeTarget only accepts targets whose type is a key here, so KillTarget's lookup finds
        /// an entry.
        /// </summary>
        private Dictionary<System.Type, IHitTransmitter> hitTransmitters;

        private Transform        mazzleTransform;
        private Transform        cameraTarget;
        private Transform        bullet;
        private Hittable         target;
        /// <summary>
        /// scenario is the step list chosen from patterns for the current use, and actionIndex is
        /// the cursor into it that every step advances when done.
        /// </summary>
        private List<System.Action> scenario;
        private List<List<System.Action>> patterns;

        /// <summary>
        /// Set to 0, 1 or 2 by ChoseType and read by GetOffset.
        /// </summary>
        private int          directionType;
        private int          actionIndex;
        /// <summary>
        /// Time.time values recorded by StartShowExplosion, StartCameraFolow or StartFly, and
        /// StartShoot, which the timed steps subtract to get elapsed time.
        /// </summary>
        private float        startShowExplosionTime;
        private float        startActionTime;
        private float        startShootTime;
        private float        angle;
        /// <summary>
        /// Captured when a timed step starts and interpolated from; startDir is shared, so
        /// CameraFolow begins from whatever direction the last StartCameraFolow,
        /// InstantCameraFolow, StartFly or StartShowExplosion stored.
        /// </summary>
        private Vector3      startBulletPos;
        /// <summary>
        /// Camera pose from the most recent SnapShotCameraPos, written back in EndAbility.
        /// </summary>
        private Vector3      cameraPos;
        private Vector3      startPos;
        private Vector3      startDir;
        private Quaternion   cameraRot;

        /// <summary>
        /// Builds three fixed step sequences of delegates bound to this instance. Each holds six
        /// KillTarget steps, each group starting with ChoseType, FindeTarget and CheckTarget, then
        /// an aiming step and StartShoot. Sections that begin with SetCamera and SetSlowTimeScale
        /// use the close-up camera following cameraTarget until ResetCamera or EndAbility; the rest
        /// aim the controlled camera with CameraFolow. Every sequence ends with EndAbility.
        /// </summary>
        private void InitPatterns() 
        {
            patterns = new List<List<System.Action>> {
                new List<System.Action>{ 
                    // An instant step advances actionIndex in the same call, but ProceedUpdate
                    // runs only one step per update, so a run like ChoseType, FindeTarget,
                    // CheckTarget takes three updates.
                    SnapShotCameraPos,
                    SetCamera,
                    SetSlowTimeScale,
                    ChoseType,
                    FindeTarget,
                    CheckTarget,
                    InstantCameraFolow,
                    StartShoot,
                    ShowShoot,
                    StartFly,
                    Fly,
                    StartCameraFolow,
                    KillTarget,
                    StartShowExplosion,
                    ShowExplosion,
                    ResetCamera,
                    SetCotrollDirectionCameraMod,
                     ResetTimeScale,
                    ChoseType,
                    FindeTarget,
                    CheckTarget,
                    CameraFolow,
                    StartShoot,
                    ShowShoot,
                    StartCameraFolow,
                    KillTarget,

                    SnapShotCameraPos,
                    ChoseType,
                    FindeTarget,
                    CheckTarget,
                    CameraFolow,
                    StartShoot,
                    StartFly,
                    KillTarget,

                    SnapShotCameraPos,
                    SetMiddleSlowTimeScale,
                    StartShowExplosion,
                    ShowExplosion,
                    SnapShotCameraPos,
                    ResetTimeScale,

                    ChoseType,
                    FindeTarget,
                    CheckTarget,
                    CameraFolow,
                    StartShoot,
                    StartCameraFolow,
                    KillTarget,

                    SnapShotCameraPos,
                    ChoseType,
                    FindeTarget,
                    CheckTarget,
                    CameraFolow,
                    StartShoot,
                    StartCameraFolow,
                    KillTarget,

                    SnapShotCameraPos,
                    ChoseType,
                    FindeTarget,
                    CheckTarget,
                    CameraFolow,
                    StartShoot,
                    StartCameraFolow,
                    KillTarget,
                    SetSlowTimeScale,
                    StartShowExplosion,
                    ShowExplosion,
                    SnapShotCameraPos,
                    EndAbility
                },



                new List<System.Action>
                {
                    SnapShotCameraPos,
                    SetCamera,
                    SetSlowTimeScale,
                    ChoseType,
                    FindeTarget,
                    CheckTarget,
                    InstantCameraFolow,
                    StartShoot,
                    ShowShoot,
                    StartFly,
                    Fly,
                    StartCameraFolow,
                    KillTarget,
                    StartShowExplosion,
                    ShowExplosion,
                    ResetCamera,
                    SetCotrollDirectionCameraMod,
                     ResetTimeScale,
                    ChoseType,
                    FindeTarget,
                    CheckTarget,
                    CameraFolow,
                    StartShoot,
                    ShowShoot,
                    StartCameraFolow,
                    KillTarget,

                    SnapShotCameraPos,
                    ChoseType,
                    FindeTarget,
                    CheckTarget,
                    CameraFolow,
                    StartShoot,
                    StartCameraFolow,
                    KillTarget,
                    SetMiddleSlowTimeScale,
                    StartShowExplosion,
                    ShowExplosion,
                    SnapShotCameraPos,
                    ResetTimeScale,

                    ChoseType,
                    FindeTarget,
                    CheckTarget,
                    CameraFolow,
                    StartShoot,
                    StartCameraFolow,
                    KillTarget,

                    SnapShotCameraPos,
                    ChoseType,
                    FindeTarget,
                    CheckTarget,
                    CameraFolow,
                    StartShoot,
                    StartCameraFolow,
                    KillTarget,

                    SnapShotCameraPos,
                    SetCamera,
                    SetSlowTimeScale,
                    ChoseType,
                    FindeTarget,
                    CheckTarget,
                    InstantCameraFolow,
                    StartShoot,
                    ShowShoot,
                    StartFly,
                    Fly,
                    KillTarget,
                    StartShowExplosion,
                    ShowExplosion,
                    EndAbility
                },


                new List<System.Action>{
                    SnapShotCameraPos,
                    SetCamera,
                    SetSlowTimeScale,

                    ChoseType,
                    FindeTarget,
                    CheckTarget,
                    InstantCameraFolow,
                    StartShoot,
                    ShowShoot,
                    StartFly,
                    Fly,
                    KillTarget,
                    StartShowExplosion,
                    ShowExplosion,

                    ChoseType,
                    FindeTarget,
                    CheckTarget,
                    InstantCameraFolow,
                    StartShoot,
                    ShowShoot,
                    StartFly,
                    Fly,
                    StartCameraFolow,
                    KillTarget,
                    StartShowExplosion,
                    ShowExplosion,
                    ResetCamera,
                    SetCotrollDirectionCameraMod,
                    ResetTimeScale,
                    ChoseType,
                    FindeTarget,
                    CheckTarget,
                    CameraFolow,
                    StartShoot,
                    ShowShoot,
                    StartCameraFolow,
                    KillTarget,

                    SnapShotCameraPos,
                    ChoseType,
                    FindeTarget,
                    CheckTarget,
                    CameraFolow,
                    StartShoot,
                    StartCameraFolow,
                    KillTarget,

                    SnapShotCameraPos,
                    ChoseType,
                    FindeTarget,
                    CheckTarget,
                    CameraFolow,
                    StartShoot,
                    StartCameraFolow,
                    KillTarget,
                    SnapShotCameraPos,
                    ChoseType,
                    FindeTarget,
                    CheckTarget,
                    CameraFolow,
                    StartShoot,
                    StartFly,
                    KillTarget,
                    SetSlowTimeScale,
                    StartShowExplosion,
                    ShowExplosion,
                    SnapShotCameraPos,
                    EndAbility
                } };
        }



        /// <summary>
        /// Resolves services from the context, then builds patterns and hitTransmitters;
        /// InitHitTransmitters must run after swarmManager and pedestrianManager are assigned,
        /// because the dictionary stores the references held at that moment.
        /// </summary>
        public override void InitAbility(IAbilityController abilityController, InjectroContext context)
        {
            base.InitAbility(abilityController, context);

            cameraManager = context.GetBean<ICameraManager>();
            playerManager = context.GetBean<IPlayerManager>();
            poolManager = context.GetBean<IPoolManager>();
            vfxManager = context.GetBean<IVFXManager>();
            shootManager = context.GetBean<IShootManager>();
            swarmManager = context.GetBean<ISwarmManager>();
            pedestrianManager = context.GetBean<IPedestrianManager>();
            soundManager = context.GetBean<ISoundManager>();
            gameView = context.GetBean<IGameView>();
            InitPatterns();
            InitHitTransmitters();
            actionIndex = 0;
        }

        /// <summary>
        /// FindeTarget fills target as a side effect, so the ability is offered only when at least
        /// one eligible head is in range.
        /// </summary>
        public override bool IsAvailableToUse()
        {
            FindeTarget();
            return base.IsAvailableToUse() && target != null;
        }

        public override bool AvailableToShoot()
        {
            return false;
        }

        public override void StartAbility()
        {
            base.StartAbility();
            // Reset because FindeTarget, called from IsAvailableToUse, advances the index.
            actionIndex = 0;
            cameraTarget = poolManager.GetFromPool(cameraTargetPrefab).transform;
            mazzleTransform = playerManager.GetMuzzleTransform();
            muzzleFireVFXParameters.Set
                (muzzleFireType, playerManager.GetMuzzleTransform());
            cameraManager.StopControllPlayerLookDirection();
            // Integer Random.Range excludes the maximum, so this picks pattern 0, 1 or 2.
            scenario = patterns[Random.Range(0,patterns.Count)];
            // Places the camera target one unit to the muzzle's right, facing back at the muzzle,
            // where ShowShoot's camera slide begins.
            cameraTarget.position = mazzleTransform.position + mazzleTransform.right;
            cameraTarget.forward = mazzleTransform.position - cameraTarget.position;
            // The UI closed here is opened again in EndAbility.
            gameView.Close();
        }
        /// <summary>
        /// Calls one step per update; an unfinished step leaves actionIndex unchanged and is called
        /// again next update, and past the end of the scenario the ability ends.
        /// </summary>
        public override void ProceedUpdate()
        {
            base.ProceedUpdate();
            if(actionIndex >= scenario.Count)
            {
                EndAbility();
                return;
            }
            scenario[actionIndex]();
        }
        /// <summary>
        /// Releases the pooled camera target and bullet, returns the camera to player control,
        /// reopens the UI and sets time scale to 1. The snapshot pose is written after each
        /// camera-manager call and again at the end, so the last write leaves the camera at the
        /// snapshot.
        /// </summary>
        public override void EndAbility() 
        {
            base.EndAbility();
            poolManager.ReturnToPool(cameraTarget);
            cameraTarget = null;
            cameraManager.GetMainCamera().transform.position = cameraPos;
            cameraManager.GetMainCamera().transform.rotation = cameraRot;
            cameraManager.ResetMode();
            cameraManager.GetMainCamera().transform.position = cameraPos;
            cameraManager.GetMainCamera().transform.rotation = cameraRot;
            cameraManager.StartControllPlayerLookDirection();
            cameraManager.GetMainCamera().transform.position = cameraPos;
            cameraManager.GetMainCamera().transform.rotation = cameraRot;
            playerManager.ResetCameraFollow();
            cameraManager.GetMainCamera().transform.position = cameraPos;
            cameraManager.GetMainCamera().transform.rotation = cameraRot;
            DestoryBullet();
            gameView.Open();
            Time.timeScale = 1;
            cameraManager.GetMainCamera().transform.position = cameraPos;
            cameraManager.GetMainCamera().transform.rotation = cameraRot;
        }



        /// <summary>
        /// Stores the direction from a point 2 units above the player to the target, along with the
        /// start time that CameraFolow interpolates from. In the patterns it runs just before
        /// KillTarget, so the next CameraFolow turns from the killed target toward the newly found
        /// one.
        /// </summary>
        private void StartCameraFolow() 
        {
            startDir = (target.transform.position - 
                (playerManager.GetCurrentPlayerPosition() + 
                Vector3.up * 2));
            startActionTime = Time.time;
            actionIndex++;
        }

        /// <summary>
        /// Turns camera and player from startDir toward the target over AimTime; Vector3.Lerp
        /// clamps the fraction, e.g. at 0.15 s part is 0.5, and once more than 0.3 s have passed
        /// since startActionTime was set, a single call snaps to the target direction and advances.
        /// </summary>
        private void CameraFolow()
        {
            float part = (Time.time - startActionTime) / AimTime;
            if (target != null)
            {
                var dir = (target.transform.position - (playerManager.GetCurrentPlayerPosition() + Vector3.up * 2));
                cameraManager.GetCurrentMode().LookOnDirection(Vector3.Lerp(startDir.normalized, dir.normalized, part));
                playerManager.SetPlayerLookAtDirection(Vector3.Lerp(startDir.normalized, dir.normalized, part));
            }
            if(Time.time - startActionTime >= AimTime)
                actionIndex++;
        }

        /// <summary>
        /// Points camera and player straight at the target in one call and keeps that direction in
        /// startDir.
        /// </summary>
        private void InstantCameraFolow()
        {
            startDir = (target.transform.position -
                (playerManager.GetCurrentPlayerPosition() +
                Vector3.up * 2));
            cameraManager.GetCurrentMode().LookOnDirection(startDir.normalized);
            playerManager.SetPlayerLookAtDirection(startDir.normalized);
            actionIndex++;
        }

        private void SnapShotCameraPos() 
        {
            cameraPos = cameraManager.GetMainCamera().transform.position;
            cameraRot = cameraManager.GetMainCamera().transform.rotation;
            actionIndex++;
        }

        /// <summary>
        /// Time.timeScale also scales Time.time and Time.deltaTime, so every timed step after this
        /// runs proportionally slower in real time.
        /// </summary>
        private void SetMiddleSlowTimeScale() 
        {
            Time.timeScale = SlowMiddleTimeScale;
            actionIndex++;
        }

        private void SetSlowTimeScale() 
        {
            Time.timeScale = SlowTimeScale;
            actionIndex++;
        }

        /// <summary>
        /// Integer Random.Range excludes 3, so directionType is always one of GetOffset's named
        /// cases.
        /// </summary>
        private void ChoseType() 
        {
            directionType = Random.Range(0, 3);
            actionIndex++;
        }

        /// <summary>
        /// Leaves the cameraTarget close-up: resets the camera mode, resumes player look control
        /// and restores camera follow.
        /// </summary>
        private void ResetCamera()
        {
            cameraManager.ResetMode();
            cameraManager.StartControllPlayerLookDirection();
            playerManager.ResetCameraFollow();
            actionIndex++;
        }
        private void SetCotrollDirectionCameraMod() 
        {
            cameraManager.SetMode(controllCameraMod);
            actionIndex++;
        }
        /// <summary>
        /// Points the close-up mode at the pooled cameraTarget that ShowShoot, Fly and
        /// ShowExplosion move.
        /// </summary>
        private void SetCamera() 
        {
            cameraManager.SetFollowTarget(cameraTarget);
            cameraManager.SetMode(cameraMod);
            actionIndex++;
        }

        /// <summary>
        /// End point offset from the target for ShowExplosion: 0 is the target's right, 1 its left,
        /// 2 forward minus right (about 1.41 units away for unit axes).
        /// </summary>
        private Vector3 GetOffset() 
        {
            switch(directionType) 
            {
                case 0:
                    return target.transform.right;
                case 1:
                    return -target.transform.right;
                case 2:
                    return target.transform.forward - target.transform.right;
                default:
                    return Vector3.forward;
            }
        }

        /// <summary>
        /// Records the camera target pose, bullet start and time for Fly; it reads bullet, so
        /// StartShoot must come first.
        /// </summary>
        private void StartFly() 
        {
            startActionTime = Time.time;
            startPos = cameraTarget.position;
            startDir = cameraTarget.forward;
            startBulletPos = bullet.transform.position;
            angle = 0;
            actionIndex++;
        }
        private void Fly() 
        {
            // Mathf.Lerp clamps, so angle goes from 0 to 360 degrees over FlyTime and then holds,
            // circling the camera target half a unit behind the bullet around the world Y axis.
            angle = Mathf.Lerp(0, 360, (Time.time - startActionTime) / FlyTime);
            // For the first 0.02 s the camera target eases from its start pose to the orbit point;
            // after that it is placed on the orbit point each update.
            if (Time.time - startActionTime < FlyTime * FlyPartTime)
            {
                cameraTarget.position = Vector3.Lerp(startPos, bullet.position -
                    Quaternion.Euler(0, angle, 0) * bullet.forward * 0.5f,
                    (Time.time - startActionTime) / (FlyTime * FlyPartTime));
            }
            else
            {
                cameraTarget.position = bullet.position;
                cameraTarget.position -= Quaternion.Euler(0, angle, 0) * bullet.forward * 0.5f;
            }

            cameraTarget.forward = bullet.position - cameraTarget.position;
            // The bullet re-aims at the target every update and moves deltaTime / FlyTime of the
            // starting distance, so it covers that distance in about FlyTime; e.g. 10 units at
            // deltaTime 0.002 s moves 0.1 units.
            bullet.forward = target.transform.position - bullet.position;
            bullet.position += 
                bullet.forward * 
                Time.deltaTime / FlyTime * 
                Vector3.Distance(startBulletPos, target.transform.position);
            // Finishes after FlyTime or once the bullet is within 0.1 units of the target.
            if (Time.time - startActionTime > FlyTime || Vector3.Distance(bullet.position, target.transform.position) < 0.1f) 
            {
                actionIndex++;
            }
        }

        /// <summary>
        /// Removes the bullet and records the camera target pose and time that ShowExplosion
        /// interpolates from.
        /// </summary>
        private void StartShowExplosion()
        {
            DestoryBullet();
            startShowExplosionTime = Time.time;
            startPos = cameraTarget.position;
            startDir = cameraTarget.forward;
            actionIndex++;
        }
        /// <summary>
        /// Swings the camera target from its start to the GetOffset point beside the target while
        /// turning it toward the target. Vector3.Slerp clamps the fraction, so after 0.2 s it holds
        /// the end pose, and on positions it interpolates them as vectors from the world origin, so
        /// the path is curved.
        /// </summary>
        private void ShowExplosion() 
        {
            cameraTarget.forward  = target.transform.position - cameraTarget.position;
            cameraTarget.position = Vector3.Slerp(startPos, target.transform.position + GetOffset(), (Time.time - startShowExplosionTime) / ExolosionShowTime);
            cameraTarget.forward  = Vector3.Slerp(startDir, (target.transform.position - cameraTarget.position).normalized, (Time.time - startShowExplosionTime) / ExolosionShowTime);
            if (Time.time - startShowExplosionTime > ExolosionShowTime) 
            {
                actionIndex++;
            }
        }
        /// <summary>
        /// Does nothing when no bullet is held; clearing the field means calls from StartShoot,
        /// StartShowExplosion and EndAbility return each bullet to the pool once.
        /// </summary>
        private void DestoryBullet() 
        {
            if (bullet != null) 
            {
                poolManager.ReturnToPool(bullet);
                bullet = null;
            }
        }

        /// <summary>
        /// Sends a hit with float.MaxValue damage at the target's position through the transmitter
        /// registered for its runtime type.
        /// </summary>
        private void KillTarget() 
        {
            hitTransmitters[target.GetType()].TransmitHit(target, float.MaxValue, target.transform.position);
            actionIndex++;
        }

        /// <summary>
        /// Replaces any previous bullet with a fresh pooled one at the muzzle point, fires the
        /// player's shot at the target, plays the muzzle effect and sound, and records
        /// startShootTime for ShowShoot.
        /// </summary>
        private void StartShoot() 
        {
            DestoryBullet();
            bullet = poolManager.GetFromPool(bulletPrefab).transform;
            playerManager.PlayerShoot(target.transform.position);
            Vector3 dir = (target.transform.position - playerManager.GetCurrentPlayerPosition()).normalized;
            // Scaling by (1, 0, 1) zeroes the vertical part so the player turns only around the
            // vertical axis; Quaternion.LookRotation does not need a unit vector.
            dir.Scale(Vector3.right + Vector3.forward);
            playerManager.ResetRotation(Quaternion.LookRotation(dir));
            vfxManager.PlayEffect(muzzleFireVFXParameters);
            soundManager.Play(ShootSound, playerManager.GetMuzzlePoint(), 1);
            startShootTime = Time.time;
            bullet.position = playerManager.GetMuzzlePoint();
            startBulletPos = bullet.position;
            actionIndex++;
        }

        /// <summary>
        /// Over ShowShootTime slides the bullet 0.1 units out of the muzzle and the camera target
        /// from 1 to 0.5 units right of the muzzle, aimed at the bullet. The time check comes
        /// first, so the advancing update still positions both at the clamped end.
        /// </summary>
        private void ShowShoot() 
        {
            if(Time.time - startShootTime > ShowShootTime)
                actionIndex++;
            bullet.position = Vector3.Lerp(mazzleTransform.position, mazzleTransform.position + mazzleTransform.forward * 0.1f, (Time.time - startShootTime) / ShowShootTime);
            bullet.forward = mazzleTransform.forward;
            cameraTarget.position = Vector3.Lerp(mazzleTransform.position + mazzleTransform.right, 
                mazzleTransform.position + mazzleTransform.right * 0.5f, 
                (Time.time - startShootTime) / ShowShootTime);
            cameraTarget.forward = bullet.position - cameraTarget.position;
            playerManager.SetPlayerLookAtDirection(target.transform.position - playerManager.GetMuzzlePoint());
        }

        private void ResetTimeScale() 
        {
            Time.timeScale = 1;
            actionIndex++;
        }


        /// <summary>
        /// Gathers colliders within ablityRadius on the shoot layer mask, keeps Hittables of
        /// HittableType.Head whose exact type is in hitTransmitters, and picks the farthest, e.g.
        /// heads at 4 and 12 units give the one at 12. With no match, target is null.
        /// </summary>
        private void FindeTarget() 
        {
            Vector3 curPos = playerManager.GetCurrentPlayerPosition();
            Collider[] hits = Physics.OverlapSphere(curPos, ablityRadius, shootManager.GetShootLayerMaslk());
            Dictionary<Hittable, float> targetPresintages = new Dictionary<Hittable, float>();
            for (int i = 0; i < hits.Length; i++) {
                Hittable hittable = hits[i].GetComponent<Hittable>();
                if ( hittable != null
                    && hittable.HittableType == HittableType.Head
                    && hitTransmitters.ContainsKey(hittable.GetType())) 
                    {
                    targetPresintages.Add(hittable, Vector3.Distance(hittable.transform.position, curPos));
                }
            }
            target = targetPresintages.Count > 0 ? targetPresintages.OrderByDescending(x => x.Value).First().Key : null;
            actionIndex++;
        }

        /// <summary>
        /// When FindeTarget found nothing it calls EndAbility, then advances actionIndex either
        /// way.
        /// </summary>
        private void CheckTarget() 
        {
            if (target == null) 
            {
                EndAbility();
            }
            actionIndex++;
        }

        /// <summary>
        /// Keys are exact types compared with GetType(), so a subclass of a key type is not
        /// accepted by FindeTarget.
        /// </summary>
        private void InitHitTransmitters() 
        {
            hitTransmitters = new Dictionary<System.Type, IHitTransmitter> 
            { 
                { typeof(SwarmHittable),      swarmManager },
                { typeof(PedestrianHittable), pedestrianManager } 
            };
        }
    }
}
