using System;
using System.Linq;
using Brarorix.Concept.Global.InfoStash;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Menu.Missions;
using Brarorix.Concept.Round.Swarm;
using Brarorix.Host;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;

namespace Brarorix.Tests.Round
{
    /// <summary>A round started as the missions start one once the start is done (the policy accepted, the tutorial
    /// round played, the menu reached): the info stash filled, the round's scene loaded.</summary>
    public abstract class RoundTest : GameTest
    {
        protected const string Task = "Kill the robots";
        protected const string Description = "Robots come over the wall";

        /// <param name="loadout">What the player has bought and equipped before he starts it.</param>
        protected void StartMission(Action loadout = null, string round = "RoundMainT1_1")
        {
            Boot();
            // The menu gets an empty scene only while nothing is registered under its name, so the
            // start can reach the menu without building it.
            if (!SceneManager.IsRegistered(Scenes.Menu))
                SceneManager.Register(Scenes.Menu, () => { });
            // The policy is accepted before Restart, as on a player's first start; the stash is
            // filled only after the restart.
            Do("click PrivacyPolicyView.AcceptButtonClicked");
            Restart();
            IInfoStashManager stash = Bean<IInfoStashManager>();
            stash.SetLineID(0);
            stash.SetLineType(MissionsLineType.Main);
            stash.SetRoundID(1);
            stash.SetRoundStatus(RoundStatus.None);
            stash.SetRoundTask(Task);
            stash.SetRoundDescription(Description);
            // The round's power of 10 is the divisor in ShootTests' body damage: 8 × 15 / 10 = 12.
            stash.SetRoundPower(10f);
            stash.SetOverridedWeaponsInfo(new OverridedWeaponInfo[0]);
            // The loadout runs after the stash is filled and before the scene loads, so the round
            // starts with what it set.
            loadout?.Invoke();
            Bean<ILoadSceneManager>().LoadSceneAsync(round, LoadSceneMode.Single);
            // StartMission and StartTutorial both wait the same way, so every test begins at the
            // same point of the round.
            WaitForTheRound();
        }

        /// <summary>A new player's start: the policy accepted, the tutorial round loads.</summary>
        protected void StartTutorial()
        {
            Boot();
            Do("click PrivacyPolicyView.AcceptButtonClicked");
            WaitForTheRound();
        }

        private static void WaitForTheRound()
        {
            WaitForTheGameView();
            Do("wait 1");
        }

        /// <summary>The living enemies' bodies.</summary>
        protected static SwarmHittable[] Enemies()
        {
            // Only Body hittables count, so a robot that also has a head hittable is counted once.
            return Object.FindObjectsOfType<SwarmHittable>().Where(hittable => hittable.HittableType == HittableType.Body).ToArray();
        }
    }
}
