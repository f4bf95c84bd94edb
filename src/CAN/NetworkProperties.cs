/*
 * Holds the user's network inputs and derives from them the round-trip propagation delay the bit
 * timing must allow for. SetNetworkProperties is the only place ReqPropDelay is recomputed, so
 * changing BusLength, LineCableDelay or PropagationDelay through their setters leaves it stale.
 */
using System;

namespace CANculator.CAN
{
    public class NetworkProperties
    {
        private decimal mcuFreq;
        private int canBaudRate;
        private int busLength;
        private decimal lineCableDelay;
        private decimal reqPropDelay;
        private decimal maxOscTolerance;
        private int propagationDelay;

        public decimal MCUFreq
        {
            get { return mcuFreq; }
            set { mcuFreq = value; }
        }
        public int CANBaudRate
        {
            get { return canBaudRate; }
            set { canBaudRate = value; }
        }
        public decimal LineCableDelay
        {
            get { return lineCableDelay; }
            set { lineCableDelay = value; }
        }
        public decimal MaxOscTolerance
        {
            get { return maxOscTolerance; }
            set { maxOscTolerance = value; }
        }
        public decimal ReqPropDelay
        {
            get { return reqPropDelay; }
            set { reqPropDelay = value; }
        }
        public int PropagationDelay
        {
            get { return propagationDelay; }
            set { propagationDelay = value; }
        }
        public int BusLength
        {
            get { return busLength; }
            set { busLength = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkProperties"/> class.
        /// </summary>
        public NetworkProperties()
        {

        }

        public void SetNetworkProperties(decimal mcuFreq, int canBaudRate,
            decimal lineCableDelay, int propagationDelay, decimal maxOscTolerance, int busLength)
        {
            this.mcuFreq = mcuFreq;
            this.canBaudRate = canBaudRate;
            this.busLength = busLength;
            this.lineCableDelay = lineCableDelay;
            this.maxOscTolerance = maxOscTolerance;
            this.propagationDelay = propagationDelay;
            // Both terms are in nanoseconds and are scaled to seconds, then doubled for the round
            // trip. With the defaults from Settings (bus length -1, cable delay 5, propagation
            // delay 150), this gives 2 × (-5 + 150) ns = 290 ns.
            reqPropDelay = 2 * (this.busLength * this.lineCableDelay * (decimal)(Math.Pow(10, -9))
               + this.propagationDelay * (decimal)(Math.Pow(10, -9)));
            // Adds a 10% margin; 290 ns becomes 319 ns.
            reqPropDelay += reqPropDelay * 0.1m;

        }
    }
}
