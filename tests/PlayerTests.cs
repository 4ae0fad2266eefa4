/*
 * Checks the health bar, collectables and the player's death against a freshly loaded scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    readonly Scene scene = Scene.Load();
    PlayerController player => scene.gameManager.player;

    [Fact]
    public void HealthBarShowsHealthOverMaxAfterEachHitAndHeal()
    {
        scene.Run(0.02f);
        HealthSystem health = player.healthSystem;
        Image bar = Scene.Get<Image>(scene.gameManager.uiManager, "healthBar");
        Object.FindObjectsByType<Enemy>()[0].transform.position = new Vector3(1f, 0f, 0f);
        scene.Run(1.5f);
        // The enemy moved to x = 1 lands one blast within 1.5 s, leaving 95 of 100 and a bar of 95
        // / 100 = 0.95.
        Assert.Equal(95f, health.health, 0.5f);
        Assert.Equal(0.95f, bar.fillAmount);
        scene.gameManager.NewDay();
        scene.Do("sleep");
        Assert.Equal(100f, health.health);
        Assert.Equal(1f, bar.fillAmount);
    }

    [Fact]
    public void CollectablesAddTheirStatsAtOnceStackAndRefuseTooMuchCorruption()
    {
        // Touch starts at a centre distance of 1, so at speed 5 the whetstone at x = 3 is taken
        // near 0.4 s and the one at 5 near 0.8 s, each adding 5 to damage 10. Heading back for 1.6
        // s reaches the idol at x = -3, which stays uncollected.
        scene.Do("move 1 0");
        scene.Run(0.5f);
        Assert.Equal(15f, player.damage);
        scene.Run(0.5f);
        Assert.Equal(20f, player.damage);
        scene.Do("move -1 0");
        scene.Run(1.6f);
        Assert.Equal(20f, player.damage);
        Assert.Equal("Cursed Idol", Object.FindObjectsByType<Scr_Collectable>().Single().name);
    }

    [Fact]
    public void PlayersDeathStopsTheRun()
    {
        Enemy enemy = Object.FindObjectsByType<Enemy>()[0];
        scene.Run(0.02f);
        Vector3 position = enemy.transform.position;
        float time = Time.time;
        player.healthSystem.DealDamage(1000f);
        scene.Run(6f);
        // After the player's death, time stands still: timeScale is 0, Time.time is unchanged and
        // no enemy moves.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(time, Time.time);
        Assert.Equal(position, enemy.transform.position);
        Assert.Equal(3, Object.FindObjectsByType<Enemy>().Length);
    }
}
