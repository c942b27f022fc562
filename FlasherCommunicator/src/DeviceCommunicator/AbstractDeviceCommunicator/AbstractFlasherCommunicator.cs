using DeviceCommunicator.DeviceEnums;
using DeviceCommunicator.DeviceInterface;

namespace DeviceCommunicator.AbstractDeviceCommunicator
{
    public abstract class AbstractFlasherCommunicator
    {
        public abstract IDeviceCommunicator GetDeviceType(string port, DeviceTypes deviceType);
    }
}
