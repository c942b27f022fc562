/*
 * Checks two effects against the real machine: making a LoopCardWorkFlow writes a start header and
 * the current hex file name to Logger.txt in the user's application data folder, and a serial
 * channel on a port that can't be opened throws and stays closed.
 */
using System;
using System.IO;
using DeviceCommunicator.DeviceEnums;
using DeviceCommunicator.DeviceFactory;
using FlasherCommunicator.FlasherDefinitions;
using FlasherCommunicator.WorkFlow;
using Xunit;

namespace Flasher.Tests
{
    public class ChannelAndLogTests
    {
        [Fact]
        public void AWorkFlowLogsItsStartToLoggerTxt()
        {
            // A fresh GUID as the file name makes the second assertion match only the entry
            // written by this run.
            FlasherGlobalDefinitions.HexFileName = Guid.NewGuid().ToString();
            new LoopCardWorkFlow();

            string log = File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Prirator Tools\\FlasherLogger", "Logger.txt"));
            Assert.Contains("------Flashing Started------" + Environment.NewLine, log);
            Assert.Contains("Hex File: " + FlasherGlobalDefinitions.HexFileName + Environment.NewLine, log);
        }

        [Fact]
        public void APortThatDoesNotExistDoesNotOpen()
        {
            // Relies on COM3 not being openable on the machine that runs the tests.
            var channel = new FactoryDeviceCommunicator().GetDeviceType("COM3", DeviceTypes.Serial);

            Assert.ThrowsAny<Exception>(() => channel.OpenConnection());
            Assert.False(channel.IsOpen);
        }
    }
}
