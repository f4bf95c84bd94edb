/*
 * Holds one candidate CAN bit-timing configuration. From quanta per bit (NBT), TSEG1 and SJW,
 * together with the clock and target bit rate, the constructor derives segment lengths, sample
 * point, oscillator tolerance, maximum physical delay, prescaler and the resulting bit-rate
 * deviation. Every value is read-only after construction. Candidates are ordered by oscillator
 * tolerance.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace CANculator.CAN
{
    public class CANData : IComparable<CANData>
    {
        private int nbt;
        private int tseg1;
        private int sjw;
        private int prop_seg;
        private int phase_seg1;
        private int tseg2;
        private int sync_seg;
        private int prop_seg_len;
        /// <summary>
        /// Sample point as a percentage of the bit time, rounded to two decimals.
        /// </summary>
        private decimal samplingPoint;
        /// <summary>
        /// Delay in microseconds: the quantum length multiplied by Prop_Seg_Len.
        /// </summary>
        private decimal maxPhysicalDelay;
        private decimal maxOscTolerance;


        /// <summary>
        /// Whole-number prescaler, never below 1.
        /// </summary>
        private decimal brp;
        private decimal baudRateDeviation;

        private MCUtypes mcuType;

        public int NBT
        {
            get { return nbt; }
        }
        public int Tseg1
        {
            get { return tseg1; }
        }
        public int SJW
        {
            get { return sjw; }
        }
        public int Prop_Seg
        {
            get { return prop_seg; }
        }
        public int Phase_Seg1
        {
            get { return phase_seg1; }
        }
        public int Tseg2
        {
            get { return tseg2; }
        }
        public int Sync_Seg
        {
            get { return sync_seg; }
        }
        public decimal SamplingPoint
        {
            get { return samplingPoint; }
        }
        public decimal MaxPhysicalDelay
        {
            get { return maxPhysicalDelay; }
        }
        public decimal MaxOscTolerance
        {
            get { return maxOscTolerance; }
        }
        public int Prop_Seg_Len
        {
            get { return prop_seg_len; }
        }
        public decimal BRP
        {
            get { return brp; }
        }
        public decimal BitRateDeviation
        {
            get { return baudRateDeviation; }
        }
        public MCUtypes McuType
        {
            get { return mcuType; }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="CANData"/> class.
        /// </summary>
        public CANData()
        {

        }
        /// <summary>
        /// Initializes a new instance of the <see cref="CANData"/> class using specified CAN and network parameters.
        /// </summary>
        /// <param name="nbt">The nbt.</param>
        /// <param name="tseg1">The tseg1.</param>
        /// <param name="sjw">The sjw.</param>
        /// <param name="canBaudRate">The can baud rate.</param>
        /// <param name="mcuFreq">The mcu freq.</param>
        /// <param name="mcuType">Type of the MCU.</param>
        /// <param name="settings">The settings.</param>
        public CANData(int nbt, int tseg1, int sjw, int canBaudRate, decimal mcuFreq, MCUtypes mcuType, Settings settings)
        {
            try
            {
                sync_seg = 1;
                this.nbt = nbt;
                this.tseg1 = tseg1;
                this.sjw = sjw;

                this.mcuType = mcuType;

                // The propagation segment is capped at 8 quanta. For example, tseg1 12 and sjw 2
                // give 10, so it is capped to 8 and phase_seg1 becomes 4.
                if (this.tseg1 - this.sjw > 8)
                    prop_seg = 8;
                else
                    prop_seg = this.tseg1 - this.sjw;
                phase_seg1 = this.tseg1 - prop_seg;
                // Uses the uncapped difference, so it can exceed prop_seg + 1.
                prop_seg_len = sync_seg + this.tseg1 - this.sjw;
                tseg2 = this.nbt - this.tseg1 - sync_seg;
                // For example, nbt 16 and tseg1 12 give (1 + 12) / 16 × 100 = 81.25.
                samplingPoint = (decimal)(sync_seg + this.tseg1) / this.nbt * 100;
                samplingPoint = Math.Round(samplingPoint, 2);
                maxOscTolerance = Math.Round(CalculateMaxOscTolerance(), 2);
                // At 500000 bit/s with nbt 16, one quantum is 125 ns, and prop_seg_len 11 gives
                // 1.375 µs, stored as 1.38.
                maxPhysicalDelay = 1 / (decimal)(canBaudRate * this.nbt) * prop_seg_len * 1000000;
                maxPhysicalDelay = Math.Round(maxPhysicalDelay, 2);

                // These three MCU types divide the clock by the prescaler directly; all others get
                // an extra halving. floor(x + 0.5) rounds to the nearest value. For example, 16
                // MHz, 500 kbit/s and nbt 16 give brp 2 here and 1 in the other branch.
                if(this.mcuType == MCUtypes.ARMSTELLARIS ||
                    this.mcuType == MCUtypes.AVR ||
                        this.mcuType == MCUtypes.ARMSTM)
                    brp = Math.Max(1, Math.Floor(mcuFreq * 1000000 / (this.nbt * canBaudRate) + 0.5m));
                else
                {
                    // The halved clock stays in mcuFreq, so the bit-rate calculation below uses it
                    // too.
                    if (this.mcuType == MCUtypes.dsPIC && settings.NetworkType == 2)
                        mcuFreq /= 2;
                    brp = Math.Max(1, Math.Floor((mcuFreq * 1000000 / (this.nbt * canBaudRate)) / 2 + 0.5m));
                }

                decimal can_bit_rate;
                if(this.mcuType == MCUtypes.ARMSTELLARIS ||
                    this.mcuType == MCUtypes.AVR ||
                        this.mcuType == MCUtypes.ARMSTM)
                    can_bit_rate = (mcuFreq * 1000000) / (brp * this.nbt);
                else
                    can_bit_rate = (mcuFreq * 1000000) / (brp * this.nbt * 2);
                // The deviation is a signed percentage. For example, 16 MHz, nbt 15 and 500 kbit/s
                // give brp 2, an actual rate of 533333.33 and a deviation of 6.66666667.
                baudRateDeviation = Math.Round(can_bit_rate * 100 / canBaudRate - 100, 8);
            }
            catch (Exception e)
            {
                // On failure, for example nbt 0 dividing by zero at the sample point, a message
                // box is shown. Fields assigned before the failure keep their values, and the rest
                // stay zero.
                MessageBox.Show(e.Message);
            }
        }

        private decimal CalculateMaxOscTolerance()
        {
            // Takes the smaller of two bounds and returns it as a percentage. For nbt 16, tseg1
            // 12, sjw 2: result1 = 3 / 410 ≈ 0.0073 and result2 = 2 / 320 = 0.00625, so 0.625 is
            // returned. The constructor rounds this to even, giving 0.62.
            decimal result1 = Math.Min(phase_seg1, tseg2) / (decimal)(2 * (13 * nbt - tseg2));
            decimal result2 = (decimal)sjw / (20 * nbt);
            decimal res = Math.Min(result1, result2);
            res *= 100;
            return res;
        }

        /// <summary>
        /// Comparer&lt;CANData&gt;.Default uses this comparison, so LINQ Max in Calculator picks
        /// the candidate with the highest tolerance.
        /// </summary>
        int IComparable<CANData>.CompareTo(CANData cd)
        {
            if (this.maxOscTolerance < cd.maxOscTolerance) return -1;
            else if (this.maxOscTolerance == cd.maxOscTolerance) return 0;
            else return 1;
        }

        /// <summary>
        /// Treats two candidates as equal when prescaler and NBT match, whatever their segment
        /// split or SJW. This is an overload, not an override of object.Equals.
        /// </summary>
        public bool Equals(CANData cd)
        {
            if (this.brp == cd.brp && this.nbt == cd.nbt) return true;
            else return false;
        }
    }
}
