/// <summary>
/// An enum with no named members, so its only default value is 0.
/// </summary>
public enum ActionType
{
}
