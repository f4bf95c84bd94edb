using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CANculator.CAN
{
    /// <summary>
    /// Builds every candidate bit timing and then narrows the list. Call Calculate, then
    /// ApplyCANProtocol, then FilterCANResults, in that order, because each step works on the list
    /// the step before it left.
    /// </summary>
    public class Calculator
    {
        private List<CANData> canList;
        private NetworkProperties net;

        public List<CANData> CanList
        {
            get { return canList; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Calculator"/> class.
        /// </summary>
        public Calculator()
        {
            canList = new List<CANData>();
        }

        /// <summary>
        /// Calculates all possible values of CAN timing parameters.
        /// </summary>
        /// <param name="networkProperties">The network properties.</param>
        /// <param name="mcuType">Type of the MCU.</param>
        /// <param name="settings">The settings.</param>
        public void Calculate(NetworkProperties networkProperties, MCUtypes mcuType, Settings settings)
        {
            canList.Clear();
            net = networkProperties;
            // 18 NBT values × 15 tseg1 values × 4 SJW values gives 1080 candidates per run.
            for (int nbt = 25; nbt >= 8; nbt--) //number of Time Quanta
            {
                for (int tseg1 = 16; tseg1 >= 2; tseg1--)
                {
                    for (int sjw = 1; sjw <= 4; sjw++)
                    {
                        // The prescaler is worked out inside CANData from the clock.
                        CANData cd = new CANData(nbt, tseg1, sjw, net.CANBaudRate, net.MCUFreq, mcuType, settings);
                        canList.Add(cd);
                    }
                }
            }
        }

        /// <summary>
        /// Applies CAN protocol. List <see cref="CanList"/> is refreshed.
        /// </summary>
        public void ApplyCANProtocol()
        {
            // Rejected items are collected and removed after the loop, because removing from a
            // List while enumerating it throws InvalidOperationException.
            List<CANData> errorList = new List<CANData>();
            foreach (CANData cd in canList)
            {
                // A candidate is dropped at the first rule it breaks. Phase_Seg1 must be 1..8,
                // Tseg2 2..8 and Prop_Seg_Len 1..16, and NBT must exceed both Phase_Seg1 + Tseg2
                // and 2·SJW.
                if (cd.Phase_Seg1 < 1 || cd.Phase_Seg1 > 8)
                {
                    errorList.Add(cd);
                    continue;
                }
                else if (cd.Tseg2 < 2 || cd.Tseg2 > 8)
                {
                    errorList.Add(cd);
                    continue;
                }
                else if (cd.Prop_Seg_Len < 1 || cd.Prop_Seg_Len > 16)
                {
                    errorList.Add(cd);
                    continue;
                }
                else if (cd.NBT <= (cd.Phase_Seg1 + cd.Tseg2))
                {
                    errorList.Add(cd);
                    continue;
                }
                else if (cd.NBT <= (2 * cd.SJW))
                {
                    errorList.Add(cd);
                    continue;
                }
                else if (cd.Prop_Seg + cd.Phase_Seg1 < cd.Tseg2)
                {
                    errorList.Add(cd);
                    continue;
                }
                else if (cd.Tseg2 < cd.SJW)
                {
                    errorList.Add(cd);
                    continue;
                }
                else if (cd.Prop_Seg < 1)
                {
                    errorList.Add(cd);
                    continue;
                }
            }
            foreach (CANData cd in errorList)
                canList.Remove(cd);
        }

        /// <summary>
        /// Filters the over all calculated results (list ) to give final results. List <see cref="CanList"/> is refreshed.
        /// </summary>
        public void FilterCANResults()
        {
            // One exact match means the clock divides evenly to the bus rate, and then only exact
            // matches are kept.
            bool isCrystalCanBaudRate = false;
            foreach (CANData cd in canList)
            {
                if (cd.BitRateDeviation == 0)
                {
                    isCrystalCanBaudRate = true;
                    break;
                }
            }

            List<CANData> removeList = new List<CANData>();

            // Max uses CompareTo, so this is the candidate with the largest MaxOscTolerance. On an
            // empty list it is null, but then no loop below reads from it.
            CANData maxValue = canList.Max();

            if(isCrystalCanBaudRate)
            {
                //If crystal CAN_BAUD_RATE is selected, then results are filtered to have 0 bit rate deviation
                foreach (CANData cd in canList)
                    if (cd.BitRateDeviation != 0)
                        removeList.Add(cd);
                foreach(CANData cd in removeList)
                {
                    canList.Remove(cd);
                }
            }
            else
            {
                //results are filtered to have bit rate deviation below the max oscillator tolerance
                foreach (CANData cd in canList)
                    if (Math.Abs(cd.BitRateDeviation) >= maxValue.MaxOscTolerance)
                        removeList.Add(cd);
                foreach (CANData cd in removeList)
                {
                    canList.Remove(cd);
                }
            }

            removeList.Clear();

            // MaxPhysicalDelay is in microseconds, so dividing by 1,000,000 gives seconds to match
            // ReqPropDelay.
            foreach (CANData cd in canList)
                if (cd.MaxPhysicalDelay/ 1000000 < net.ReqPropDelay || cd.MaxOscTolerance < net.MaxOscTolerance)
                    removeList.Add(cd);
            foreach (CANData cd in removeList)
            {
                canList.Remove(cd);
            }
        }
    }
}
