/// <summary>
/// An enum with no named members, so any value of it is a cast integer and 0 by default.
/// </summary>
public enum SkillType
{
}
