/*
 * Equips the M4 before the mission starts and checks the bullets shown as clip / carried. Shots
 * spend the clip, and a reload refills it from the carried ammo. A switch shows the pistol with
 * its own ammo. A shot at an empty clip reloads, and a switch cancels a running reload.
 */
using Brarorix.Concept.Global.Goods;
using Brarorix.Concept.Round.GameUI.Displays;
using Brarorix.Concept.Round.Shoot;
using Brarorix.Host;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Brarorix.Tests.Round
{
    public class WeaponTests : CombatTest
    {
        [Test]
        public void Shots_spend_the_clip_the_reload_button_refills_it_from_the_carried_ammo_and_the_weapon_button_switches_guns_each_keeping_its_ammo()
        {
            StartMission(EquipTheM4);
            Bean<IShootManager>().SetAutoAttackState(false);
            Assert.That(Commands.Execute("show"), Does.Contain("Bullets: 30 / 180"), "the M4 of the first slot");

            for (int shot = 0; shot < 3; shot++)
            {
                Fire();
                EngineLoop.Run(0.2f);
            }
            Assert.That(Commands.Execute("show"), Does.Contain("Bullets: 27 / 180"));
            Do("click ReloadButton.OnPointerDown");
            // The reload takes the three spent rounds from the carried 180, giving 30 / 177.
            Assert.That(Commands.Execute("show"), Does.Contain("Bullets: 30 / 177"));

            Do("click ChangeWeaponButton.OnPointerDown");
            Assert.That(Commands.Execute("show"), Does.Contain("Bullets: 12 / 60"));
            Assert.That(Object.FindObjectOfType<WeaponDisplay>().GetComponent<Image>().sprite.name, Is.EqualTo("PISTOL"));
            Do("click ChangeWeaponButton.OnPointerDown");
            Assert.That(Commands.Execute("show"), Does.Contain("Bullets: 30 / 177"));
        }

        [Test]
        public void A_shot_at_an_empty_clip_reloads_it_instead_a_full_clip_is_not_reloaded_and_a_switch_drops_the_reload()
        {
            StartMission(EquipTheM4);
            Bean<IShootManager>().SetAutoAttackState(false);
            Do("click ReloadButton.OnPointerDown");
            Assert.That(Commands.Execute("show"), Does.Contain("Bullets: 30 / 180"));

            // Thirty shots empty the 30-round clip. The 31st tap finds it empty and starts a
            // reload instead, so the display reads 0 / 180 until the reload finishes and 30 / 150
            // after.
            for (int shot = 0; shot < 31; shot++)
            {
                Fire();
                EngineLoop.Run(0.12f);
            }
            Assert.That(Commands.Execute("show"), Does.Contain("Bullets: 0 / 180"), "the last tap reloads");
            EngineLoop.Run(0.5f);
            Assert.That(Commands.Execute("show"), Does.Contain("Bullets: 30 / 150"));

            Fire();
            Commands.Execute("click ReloadButton.OnPointerDown");
            // Switching away and back while the reload started here is running drops it, so the
            // clip keeps the 29 left after the shot.
            Do("click ChangeWeaponButton.OnPointerDown");
            Do("click ChangeWeaponButton.OnPointerDown");
            Assert.That(Commands.Execute("show"), Does.Contain("Bullets: 29 / 150"));
        }

        private void EquipTheM4()
        {
            IGoodsManager goods = Bean<IGoodsManager>();
            // Buys weapon 0 and puts it into slot 0, which the first test shows as the M4 with 30
            // / 180.
            goods.AddBoughtWeapon(0);
            goods.ChangeEquipedWeapons(0, 0);
        }
    }
}
