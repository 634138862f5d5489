namespace PelreVio
{
    /// <summary>
    /// gold is the astrals, supergold the star crystals and playtime the energy. The names reach
    /// the UI as they are written.
    /// </summary>
    public enum Currency
    {
        gold,
        supergold,
        playtime
    }
}
