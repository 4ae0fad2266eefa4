/*
 * Tracks a unit's health. It regenerates health in 0.1-second steps, raises an event on every
 * change and raises another once on death; Unit.CalculateStats supplies maxHealth and
 * regeneration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class HealthSystem : MonoBehaviour
{
    [HideInInspector] public float maxHealth;
    [HideInInspector] public float health;
    [HideInInspector] public float regeneration;

    public UnityEvent<bool> healthChanged;
    public UnityEvent died;

    void Start()
    {
        health = maxHealth;

        StartCoroutine("Regen");
    }

    IEnumerator Regen()
    {
        while (health > 0)
        {
            // regeneration is a per-second rate: a tenth of it is added every 0.1 seconds, capped
            // at maxHealth.
            health = Mathf.Min(health + regeneration * 0.1f, maxHealth);

            yield return new WaitForSeconds(0.1f);
        }
    }

    public void DealDamage(float damage)
    {
        health -= damage;
        healthChanged.Invoke(true);

        // Death fires only on the hit that crosses zero. Health 5 hit for 8 drops to -3 and dies;
        // a later hit of 2 gives -5, and -5 + 2 is not above 0.
        if (health <= 0 && health + damage > 0)
        {
            Die();
        }
    }

    public void Heal(float heal)
    {
        health = Mathf.Min(health + heal, maxHealth);
        healthChanged.Invoke(false);
    }

    public void Die()
    {
        died.Invoke();
    }
}
