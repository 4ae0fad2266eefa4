using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI slot that shows a skill's icon and a cooldown bar, which starts empty.
/// </summary>
public class SkillSlot : MonoBehaviour
{
    public Skill skill;
    [SerializeField] private Image skillIcon;
    [SerializeField] private Image cooldownBar;

    // Start is called before the first frame update
    void Start()
    {
        cooldownBar.fillAmount = 0;
        if (skill != null)
            skillIcon.sprite = skill.skillStats.skillIcon;
    }

    private IEnumerator RunCooldown()
    {
        while (Time.time < skill.cooldownTime)
        {
            // Fill is the current time over the ready time: with the skill ready at 12, the bar
            // shows about 0.92 at time 11.
            cooldownBar.fillAmount = Time.time / skill.cooldownTime;
            yield return new WaitForEndOfFrame();
        }
    }
}
