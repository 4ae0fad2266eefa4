using UnityEngine;

/// <summary>
/// Dash skill that asks the owner to move speedFactor times faster with its direction locked for
/// duration seconds, and reports the cast finished immediately.
/// </summary>
public class SkillDash : Skill
{
    [SerializeField] private float speedFactor = 1.5f;
    [SerializeField] private float duration = 0.3f;

    protected override void SkillAction()
    {
        owner.StartDash(duration, speedFactor);
        castFinished.Invoke();
    }
}
