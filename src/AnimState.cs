/// <summary>
/// The animation a soldier plays; kept in SoldierInfo, no value is read yet.
/// </summary>
public enum AnimState
{
}
