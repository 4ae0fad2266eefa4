/*
 * Plays three nights by killing every living enemy each half second until the city panel shows.
 * Each night it checks the spawn count, the day and the clock, then spends the day so the next
 * night starts.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class NightTests
{
    [Fact]
    public void EachNightEndsOnceItsEnemiesDieAndTheDaySpentStartsTheNext()
    {
        Scene scene = Scene.Load();
        GameManager game = scene.gameManager;
        PlayerController player = game.player;
        TextMeshProUGUI clock = Scene.Get<TextMeshProUGUI>(game.uiManager, "clock");
        int nightsEnded = 0;
        game.spawnManager.nightFinished.AddListener(() => nightsEnded++);
        // Each night spawns 18 more enemies than the last.
        int[] spawned = { 30, 48, 66 };
        for (int night = 1; night <= 3; night++)
        {
            int killed = 0;
            while (!scene.Status().Contains("city panel shown"))
            {
                Assert.Equal(night - 1, nightsEnded);
                // Only enemies above 0 health are counted, so one killed but not yet removed is
                // not counted again.
                foreach (Enemy enemy in Object.FindObjectsByType<Enemy>().Where(e => e.healthSystem.health > 0))
                {
                    killed++;
                    enemy.healthSystem.DealDamage(1000f);
                    enemy.healthSystem.DealDamage(1000f);
                }
                scene.Run(0.5f);
            }
            Assert.Equal(spawned[night - 1], killed);
            Assert.Equal(night, nightsEnded);
            Assert.Equal(night + 1, game.day);
            Assert.EndsWith("16:00", clock.text);
            if (night == 1)
            {
                scene.Do("fool");
                // Fooling around at 16:00 gives these stats and moves the clock to 15:30. Sleeping
                // then heals 33% of the 99 maximum, taking health from 50 to about 82.67.
                Assert.Equal((11f, 5.2f, 0.05f, 99f), (player.damage, player.moveSpeed, player.cooldownReduction, player.healthSystem.maxHealth));
                Assert.EndsWith("15:30", clock.text);
                player.healthSystem.DealDamage(50f);
                scene.Do("sleep");
                Assert.Equal(50f + 99f * 0.33f, player.healthSystem.health, 0.01f);
                Assert.EndsWith("07:30", clock.text);
                scene.Do("upgrade");
                Assert.Equal(16f, player.damage);
            }
            else
            {
                // Later days end with two sleeps before the panel is expected hidden.
                scene.Do("sleep");
                scene.Do("sleep");
            }
            Assert.Contains("city panel hidden", scene.Status());
        }
    }
}
