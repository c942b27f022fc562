namespace DeviceCommunicator.DeviceEnums
{
    public enum DeviceTypes
    {
        Serial
    }
}
