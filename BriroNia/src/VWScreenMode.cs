namespace BriroNia
{
    /// <summary>
    /// LandScape is the only mode and the AVInfo default.
    /// </summary>
    public enum VWScreenMode
    {
        LandScape,
    }
}
