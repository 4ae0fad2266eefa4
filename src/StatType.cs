/// <summary>
/// Seven stats valued 0 to 6 in declared order, so MaxHealth is the default.
/// </summary>
public enum StatType
{
    MaxHealth,
    MoveSpeed,
    Regeneration,
    Damage,
    DamageMultiplier,
    CooldownReduction,
    AoeMultiplier
}
