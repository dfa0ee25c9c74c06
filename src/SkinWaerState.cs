/// <summary>
/// state of a skin from the server: 0 not owned, 1 owned, 2 worn.
/// </summary>
public enum SkinWaerState
{
    NoActive = 0,
    Active = 1,
    AlreadyWorn = 2
}
