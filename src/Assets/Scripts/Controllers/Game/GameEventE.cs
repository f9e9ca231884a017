namespace Assets.Scripts.Controllers.Game
{
    /// <summary>
    /// The player's actions that keys are mapped to.
    /// </summary>
    public enum GameEventE
    {
        Attack,
        Sprint,
        PickBody,
        UseEnvironment,
        UseItem,
        Dance,
        ShowSuspect,
    }
}
