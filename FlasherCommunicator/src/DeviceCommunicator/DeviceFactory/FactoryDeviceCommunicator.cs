using DeviceCommunicator.AbstractDeviceCommunicator;
using DeviceCommunicator.DeviceEnums;
using DeviceCommunicator.DeviceInterface;

namespace DeviceCommunicator.DeviceFactory
{
    public class FactoryDeviceCommunicator : AbstractFlasherCommunicator
    {
        public override IDeviceCommunicator GetDeviceType(string port, DeviceTypes deviceType)
        {
            return new SerialCommunicator(port);
        }
    }
}
