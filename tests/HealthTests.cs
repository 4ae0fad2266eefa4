/*
 * Checks HealthSystem alone. 30 damage from 100 leaves 70, and 10 per second of regeneration over
 * 50 frames of 0.02 s brings about 80. Healing caps at the maximum, and 150 damage drops health to
 * -50 with exactly one died event. The assembly attribute runs tests one at a time, since they
 * share the engine's world.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HealthTests
{
    [Fact]
    public void DamageHealRegenerationAndDeath()
    {
        Engine.Clear();
        HealthSystem health = new GameObject("Unit").AddComponent<HealthSystem>();
        health.maxHealth = 100f;
        health.regeneration = 10f;
        int deaths = 0;
        health.died.AddListener(() => deaths++);
        Engine.Tick(0.02f);

        health.DealDamage(30f);
        Assert.Equal(70f, health.health, 0.01f);
        for (int frame = 0; frame < 50; frame++)
            Engine.Tick(0.02f);
        Assert.InRange(health.health, 78f, 81f);

        health.Heal(100f);
        Assert.Equal(100f, health.health);

        health.DealDamage(150f);
        for (int frame = 0; frame < 50; frame++)
            Engine.Tick(0.02f);
        Assert.Equal(1, deaths);
        Assert.Equal(-50f, health.health);
    }
}
