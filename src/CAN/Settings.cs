/*
 * Stores the selected device, network type, module and network parameters, serialised to XML under
 * a Settings root with no namespace. Each public field, including Filename, is written. SetParams
 * writes into the existing CANNetworkParameters, so SetDefaultParams or deserialisation must fill
 * that field first.
 */
using System;
using System.Xml.Serialization;

namespace CANculator.CAN
{
    [XmlRoot("Settings", Namespace = "", IsNullable = false)]
    public class Settings
    {
        public int Device;
        public int NetworkType;
        public int CANModule;
        public NetworkProperties CANNetworkParameters;
        public string Filename = "Settings.xml";

        public Settings()
        {

        }
        /// <summary>
        /// Sets default parameters.
        /// </summary>
        public void SetDefaultParams()
        {
            Device = -1;
            NetworkType = -1;
            CANModule = -1;
            CANNetworkParameters = new NetworkProperties();
            // The arguments in order are: clock -1, bit rate 200000, cable delay 5, propagation
            // delay 150, tolerance 0.1, bus length -1.
            CANNetworkParameters.SetNetworkProperties(-1, 200000, 5, 150, 0.1m, -1);
        }
        /// <summary>
        /// Sets the CAN settings parameters.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="networkType">Type of the network.</param>
        /// <param name="netProperties">The net properties.</param>
        public void SetParams(int device, int networkType, NetworkProperties netProperties)
        {
            Device = device;
            NetworkType = networkType;
            // Copies the values instead of keeping the caller's object, which also recomputes
            // ReqPropDelay. CANModule is left unchanged.
            CANNetworkParameters.SetNetworkProperties(netProperties.MCUFreq, netProperties.CANBaudRate,
                netProperties.LineCableDelay, netProperties.PropagationDelay, netProperties.MaxOscTolerance, netProperties.BusLength);
        }
    }
}
