/*
 * Asset holding a skill's tuning. cooldown is serialized through its backing field, so it can be
 * edited in the inspector but is read-only to code.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SObj_Skill", menuName = "Scriptable Objects/SkillStats")]
public class SkillStats : ScriptableObject
{
    public string skillName;
    public Sprite skillIcon;

    public SkillType skillType;
    public ActionType actionType;

    [field:SerializeField]
    public float cooldown { get; private set; } = 2f;
    public float range = 2f;
    public float damageMultiplier = 1f;
}
