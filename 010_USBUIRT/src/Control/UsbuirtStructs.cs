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
}
