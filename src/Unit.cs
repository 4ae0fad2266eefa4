/*
 * Shared base for the player and enemies. It holds the movement controller, health, up to four
 * skills and an item list, and turns base stats plus item bonuses into the runtime stats that
 * movement and skills read. Subclasses set the layer mask their skills hit and write
 * moveDirection. A dash scales speed for a while and locks the current direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Unit : MonoBehaviour
{
    [HideInInspector] public CharacterController controller;

    [SerializeField] protected UnitStats baseStats;
    [Space(10)]
    [SerializeField] public HealthSystem healthSystem;

    [SerializeField] public LayerMask layerMask;
    [Space(10)]
    [SerializeField] protected Transform itemsParent;
    /// <summary>
    /// Four slots, matching the player's attack, secondary, utility and special inputs.
    /// </summary>
    [SerializeField] protected Skill[] skills = new Skill[4];
    [SerializeField] protected List<Item> items = new List<Item>();

    [HideInInspector] public float moveSpeed;
    [HideInInspector] public float damage;
    [HideInInspector] public float damageMultiplier;
    [HideInInspector] public float cooldownReduction;
    [HideInInspector] public float aoeMultiplier;

    /// <summary>
    /// Multiplier on moveSpeed used by dashes and slowing skills, each of which saves and restores
    /// the previous value.
    /// </summary>
    [HideInInspector] public float moveScale = 1f;
    [HideInInspector] public bool dashing = false;

    Vector3 _moveDirection;
    public Vector3 moveDirection
    {
        get { return _moveDirection; }

        set
        {
            // Writes are ignored while dashing, so a dash keeps the direction it started with.
            _moveDirection = dashing ? _moveDirection : value;
        }
    }

    protected virtual void Awake()
    {
        controller = GetComponent<CharacterController>();

        foreach (Skill skill in skills)
        {
            if (skill != null)
            {
                skill.owner = this;
            }
        }
    }

    protected void CalculateStats()
    {
        // Without base stats, the runtime stats stay at their defaults.
        if (baseStats == null)
        {
            return;
        }

        float _maxHealth = baseStats.maxHealth.value;
        float _moveSpeed = baseStats.moveSpeed.value;
        float _regeneration = baseStats.regeneration.value;
        float _damage = baseStats.damage.value;
        float _damageMult = baseStats.damageMultiplier.value;
        float _cdReduction = baseStats.cooldownReduction.value;
        float _aoeMult = baseStats.aoeMultiplier.value;

        foreach (Item item in items)
        {
            // Only items flagged STATS contribute, each stat multiplied by the stack count. Base
            // damage 10 plus a +2 damage item held three times gives 16.
            if (item.param.itemType.HasFlag(ItemType.STATS))
            {
                foreach (Stat stat in item.param.stats)
                {
                    float value = stat.value * item.count;
                    switch (stat.statType)
                    {
                        case StatType.MoveSpeed: _moveSpeed += value; break;
                        case StatType.Regeneration: _regeneration += value; break;
                        case StatType.Damage: _damage += value; break;
                        case StatType.DamageMultiplier: _damageMult += value; break;
                        case StatType.AoeMultiplier: _aoeMult += value; break;
                        case StatType.CooldownReduction: _cdReduction += value; break;
                        case StatType.MaxHealth: _maxHealth += value; break;
                    }
                }
            }
        }

        healthSystem.maxHealth = _maxHealth;
        // Sets health to the new maximum, so every recalculation fully heals.
        healthSystem.health += _maxHealth - healthSystem.health;
        healthSystem.regeneration = _regeneration;

        moveSpeed = _moveSpeed;
        damage = _damage;
        damageMultiplier = _damageMult;
        cooldownReduction = _cdReduction;
        aoeMultiplier = _aoeMult;
    }

    private void OnEnable()
    {
        // Runs on each enable, including instantiation, which comes before Start.
        CalculateStats();
    }

    IEnumerator Dash(float duration, float scale)
    {
        dashing = true;
        float prevScale = moveScale;

        moveScale *= scale;
        yield return new WaitForSeconds(duration);
        dashing = false;
        // Clearing the direction stops movement until the next write.
        moveDirection = Vector3.zero;
        moveScale = prevScale;
    }

    public void StartDash(float duration, float scale)
    {
        StartCoroutine(Dash(duration, scale));
    }

    public virtual void Death()
    {
    }
}
