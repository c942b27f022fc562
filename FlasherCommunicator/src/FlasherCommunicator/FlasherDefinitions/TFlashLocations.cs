namespace FlasherCommunicator.FlasherDefinitions
{
    /// <summary>
    /// Addresses of the seven ID code bytes of the R8C
    /// </summary>
    public enum TFlashLocations
    {
        Id1 = 0xFFDF,
        Id2 = 0xFFE3,
        Id3 = 0xFFEB,
        Id4 = 0xFFEF,
        Id5 = 0xFFF3,
        Id6 = 0xFFF7,
        Id7 = 0xFFFB
    }
}
