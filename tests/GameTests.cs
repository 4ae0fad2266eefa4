/*
 * Each test instance loads its own scene, drives it with typed commands and fixed runs, and checks
 * positions, health and skill effects against the stats set in Scene.Load. EnemyAt places a
 * spawned enemy near the player, so a test need not wait for the wave to walk in from 20 units
 * away.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    readonly Scene scene = Scene.Load();
    PlayerController player => scene.gameManager.player;

    Enemy EnemyAt(float x, float z)
    {
        // Only enemies still more than 15 units out are taken, so successive calls move different
        // ones: once the first sits at (2, 0, 0), the next call skips it.
        Enemy enemy = Object.FindObjectsByType<Enemy>().First(e => Vector3.Distance(e.transform.position, Vector3.zero) > 15f);
        enemy.transform.position = new Vector3(x, 0f, z);
        return enemy;
    }

    [Fact]
    public void StartMakesPlayerUiAndSpawnerAndNightOne()
    {
        Assert.Equal(Vector3.zero, player.transform.position);
        Assert.NotNull(Object.FindAnyObjectByType<SpawnManager>());
        Enemy[] wave = Object.FindObjectsByType<Enemy>();
        Assert.Equal(3, wave.Length);
        Assert.All(wave, e => Assert.Equal(20f, Vector3.Distance(e.transform.position, Vector3.zero), 0.1f));
        Assert.Contains("city panel hidden", scene.Status());
    }

    [Fact]
    public void MoveActionMovesThePlayerAtItsSpeed()
    {
        scene.Do("move 0 1");
        scene.Run(1f);
        // Speed 5 over 50 frames of 0.02 s moves 0.1 units a frame, so z reaches 5; releasing the
        // stick leaves it there.
        Assert.Equal(5f, player.transform.position.z, 0.2f);
        scene.Do("move 0 0");
        scene.Run(1f);
        Assert.Equal(5f, player.transform.position.z, 0.2f);
    }

    [Fact]
    public void AimFacesTheMouseOrTheMoveDirection()
    {
        // Pixel (600, 300) lands on the floor at (10, 0, 0), so mouse aim faces +x. Under Gamepad
        // the facing follows the stick and is kept after release.
        scene.Do("look 600 300");
        scene.Run(0.1f);
        Assert.Equal(1f, (player.transform.rotation * Vector3.forward).x, 0.01f);

        scene.Do("scheme Gamepad");
        scene.Do("move -1 0");
        scene.Run(0.1f);
        Assert.Equal(-1f, (player.transform.rotation * Vector3.forward).x, 0.01f);
        scene.Do("move 0 0");
        scene.Run(0.1f);
        Assert.Equal(-1f, (player.transform.rotation * Vector3.forward).x, 0.01f);
    }

    [Fact]
    public void AttackHitsEnemiesInFrontOnceACooldown()
    {
        // The second tap falls inside the 0.5 s cooldown, so the front enemy keeps 20 - 10 = 10
        // health. The tap after the cooldown removes it.
        Enemy front = EnemyAt(2f, 0f), behind = EnemyAt(-2f, 0f);
        scene.Do("look 600 300");
        scene.Run(0.02f);
        scene.Do("attack");
        scene.Do("attack");
        Assert.Equal(10f, front.healthSystem.health);
        Assert.Equal(20f, behind.healthSystem.health);
        Assert.Equal(100f, player.healthSystem.health);
        scene.Run(0.5f);
        scene.Do("attack");
        scene.Run(0.02f);
        Assert.True(front == null);
    }

    [Fact]
    public void DashHoldsTheDirectionAtAScaledSpeedThenRestores()
    {
        scene.Do("move 0 1");
        scene.Run(0.1f);
        // The dash keeps the +z direction it started with, so the sideways stick moves nothing
        // until moveScale is back at 1.
        scene.Do("secondary");
        scene.Do("move 1 0");
        scene.Run(0.2f);
        Assert.Equal(1.5f, player.moveScale);
        Assert.Equal(0f, player.transform.position.x);
        scene.Run(0.2f);
        Assert.Equal(1f, player.moveScale);
        Assert.True(player.transform.position.x > 0f);
    }

    [Fact]
    public void BlastSlowsGrowsThenHitsEnemiesInRange()
    {
        // near at 2.5 lies inside the range-3 blast and far at 9 outside it. Nothing is hit until
        // the indicator reaches 3.
        Enemy near = EnemyAt(2.5f, 0f), far = EnemyAt(0f, 9f);
        Transform indicator = player.transform.Find("Blast").Find("Indicator");
        scene.Do("utility");
        Assert.Equal(0.5f, player.moveScale);
        scene.Run(0.5f);
        Assert.InRange(indicator.localScale.x, 1.1f, 2.9f);
        Assert.Equal(20f, near.healthSystem.health);
        scene.Run(0.6f);
        Assert.Equal(3f, indicator.localScale.x, 0.01f);
        Assert.True(near == null);
        Assert.Equal(20f, far.healthSystem.health);
        Assert.Equal(100f, player.healthSystem.health);
        Assert.Equal(1f, player.moveScale);
    }

    [Fact]
    public void EnemyFollowsCastsHurtsAndDies()
    {
        // At (4, 4) this enemy is √32 ≈ 5.66 away, inside its detectRange of 6, while the rest are
        // still walking in. The 5 health the player loses matches the Weak unit's damage.
        Enemy enemy = EnemyAt(4f, 4f);
        Enemy[] walkers = Object.FindObjectsByType<Enemy>().Where(e => e != enemy).ToArray();
        scene.Do("move 0 1");
        scene.Run(1f);
        scene.Do("move 0 0");
        scene.Run(1f);
        Assert.All(walkers, e => Assert.InRange(Vector3.Distance(e.transform.position, Vector3.zero), 14f, 17f));
        Assert.InRange(Vector3.Distance(enemy.transform.position, player.transform.position), 0f, 1.6f);
        Assert.False(enemy.enabled);
        scene.Run(1f);
        Assert.Equal(95f, player.healthSystem.health, 0.5f);
        Assert.True(enemy.enabled);

        MeshRenderer visuals = enemy.GetComponentsInChildren<MeshRenderer>()[0];
        enemy.healthSystem.DealDamage(5f);
        // A hit turns the visuals white, and they are red again within 0.2 s.
        Assert.Equal(Color.white, visuals.material.color);
        scene.Run(0.2f);
        Assert.Equal(Color.red, visuals.material.color);
        enemy.healthSystem.DealDamage(100f);
        scene.Run(0.02f);
        Assert.True(enemy == null);
    }

    [Fact]
    public void SkillSlotsShowIconsAndRunTheCooldownBarAfterAttackAndDash()
    {
        SkillSlot[] slots = player.GetComponentsInChildren<SkillSlot>();
        Image[] bars = slots.Select(s => Scene.Get<Image>(s, "cooldownBar")).ToArray();
        scene.Run(0.02f);
        Assert.All(slots, s => Assert.Same(s.skill.skillStats.skillIcon, Scene.Get<Image>(s, "skillIcon").sprite));
        // bars[1] is the dash slot, empty until the dash is cast.
        Assert.Equal(0f, bars[1].fillAmount);
        scene.Do("attack");
        scene.Do("secondary");
        scene.Run(0.2f);
        Assert.All(bars.Take(2), bar => Assert.InRange(bar.fillAmount, 0.01f, 0.99f));
    }
}
