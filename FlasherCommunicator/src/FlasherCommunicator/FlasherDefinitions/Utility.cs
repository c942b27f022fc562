namespace FlasherCommunicator.FlasherDefinitions
{
    public static class Utility
    {
        // start of an XModem frame
        public const byte SOH = 0x01;
    }
}
