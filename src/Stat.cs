/*
 * A stat type paired with a value, used for base stats and item bonuses.
 */
using System;

[Serializable]
public struct Stat
{
    public StatType statType;
    public float value;

    public Stat(StatType statType, float value)
    {
        this.statType = statType;
        this.value = value;
    }
}
