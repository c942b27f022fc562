using DeviceCommunicator.DeviceEnums;
using DeviceCommunicator.DeviceInterface;

namespace DeviceCommunicator.AbstractDeviceCommnunicator
{
    public abstract class AbstractFlasherCommunicator
    {
        public abstract IDeviceCommunicator GetDeviceType(string port, DeviceTypes deviceType);
    }
}
