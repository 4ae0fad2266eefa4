/*
 * Asset with a unit's base stats, each defaulting to 0. Unit.CalculateStats reads only the values,
 * so the types tagged here are not consulted. It also holds four skill prefab slots.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Unit_", menuName = "Scriptable Objects/Unit Stats")]
public class UnitStats : ScriptableObject
{
    public string unitName;

    [Space(10)]
    public Stat maxHealth = new Stat(StatType.MaxHealth, 0);
    public Stat moveSpeed = new Stat(StatType.MoveSpeed, 0);
    public Stat regeneration = new Stat(StatType.Regeneration, 0);
    public Stat damage = new Stat(StatType.Damage, 0);
    public Stat damageMultiplier = new Stat(StatType.DamageMultiplier, 0);
    public Stat cooldownReduction = new Stat(StatType.CooldownReduction, 0);
    public Stat aoeMultiplier = new Stat(StatType.AoeMultiplier, 0);

    [Space(10)]
    public GameObject[] skills = new GameObject[4];
}
