namespace USBUIRT.Control
{
    public enum CodeFormat
    {
        Uuirt = 0,
        Pronto = 0x10
    }

    public enum LearnCodeModifier
    {
        None = 0x00,
        ForceRaw = 0x100,
        ForceStruct = 0x200,
        ForceFrequency = 0x400,
        FrequencyDetect = 0x800
    }

    /// <summary>
    /// Why the driver or device could not be used; the values are the driver's error codes.
    /// </summary>
    public enum ErrorCodes
    {
        None = 0,
        CantConnect = 0x20000001,
        DrvErrBase = 0x20000002,
        DrvNotFound = 0x20000003,
        DrvNeedsUpdate = 0x20000004
    }
}
