/*
 * Checks the calculator's steps on known inputs. Run builds settings and network properties as the
 * main form does, always with line cable delay 5 and propagation delay 150, and can stop before
 * the filter so the protocol-checked list is seen whole. The tests pin exact timings at 16 MHz,
 * prescaler rounding, each segment rule, the deviation filter, the delay and tolerance cut, the
 * required delay and the dsPIC clock halving.
 */
using System.Linq;
using CANculator.CAN;
using Xunit;

namespace CANculator.Tests
{
    public class CalculatorTests
    {
        /// <summary>
        /// Defaults are loaded first and only NetworkType is overridden; the network properties go
        /// to Calculate directly, not through the settings.
        /// </summary>
        internal static Calculator Run(MCUtypes mcu, decimal mcuFreq, int canBaudRate, int busLength,
            decimal maxOscTolerance = 0.1m, int networkType = 0, bool filter = true)
        {
            Settings settings = new Settings();
            settings.SetDefaultParams();
            settings.NetworkType = networkType;
            NetworkProperties net = new NetworkProperties();
            net.SetNetworkProperties(mcuFreq, canBaudRate, 5, 150, maxOscTolerance, busLength);
            Calculator calculator = new Calculator();
            calculator.Calculate(net, mcu, settings);
            calculator.ApplyCANProtocol();
            if (filter)
                calculator.FilterCANResults();
            return calculator;
        }

        /// <summary>
        /// A candidate is named by NBT, Tseg1 and SJW; BRP is not compared.
        /// </summary>
        private static bool Holds(Calculator calculator, int nbt, int tseg1, int sjw)
        {
            return calculator.CanList.Any(cd => cd.NBT == nbt && cd.Tseg1 == tseg1 && cd.SJW == sjw);
        }

        [Fact]
        public void CalculateKeepsExactTimingsFor16MHzAt500k()
        {
            // 16 MHz over 500000 bit/s is 32 clock cycles per bit, so every kept candidate splits
            // 32 exactly, e.g. BRP 2 × NBT 16 or BRP 4 × NBT 8, with no deviation.
            Calculator calculator = Run(MCUtypes.ARMSTM, 16, 500000, 20);

            Assert.NotEmpty(calculator.CanList);
            Assert.All(calculator.CanList, cd =>
            {
                Assert.Equal(0, cd.BitRateDeviation);
                Assert.Equal(32, cd.BRP * cd.NBT);
            });
        }

        // Both give 24 time quanta per bit at 500000 bit/s, as the dsPIC's BRP counts two clock
        // cycles.
        [Theory]
        [InlineData(MCUtypes.ARMSTM, 12)]
        [InlineData(MCUtypes.dsPIC, 24)]
        public void CalculateTakesTheNearestPrescaler(MCUtypes mcu, int mcuFreq)
        {
            // 24 cycles per bit: for NBT 10, 24 / 10 = 2.4, so BRP must be 2 or 3, and the 0.5
            // bound allows only those.
            Assert.All(Run(mcu, mcuFreq, 500000, 20, filter: false).CanList,
                cd => Assert.True(System.Math.Abs(24m / cd.NBT - cd.BRP) <= 0.5m));
        }

        [Theory]
        [InlineData(16, 13, 1, true)]
        [InlineData(9, 4, 3, true)]
        [InlineData(16, 14, 1, false)] // Tseg2 1 is below 2
        [InlineData(25, 4, 1, false)]  // Tseg2 20 is above 8
        [InlineData(8, 2, 1, false)]   // Prop_Seg + Phase_Seg1 2 is below Tseg2 5
        [InlineData(8, 5, 3, false)]   // Tseg2 2 is below SJW 3
        [InlineData(9, 4, 4, false)]   // Prop_Seg 0
        public void ApplyCANProtocolDropsCandidatesThatBreakARule(int nbt, int tseg1, int sjw, bool kept)
        {
            // Tseg2 is NBT minus Tseg1 minus one: 16 and 14 leave 1, 25 and 4 leave 20, 8 and 5
            // leave 2. The rule-breaking cases must be absent even before filtering.
            Assert.Equal(kept, Holds(Run(MCUtypes.ARMSTM, 16, 500000, 20, filter: false), nbt, tseg1, sjw));
        }

        // 40 MHz at 125000 divides evenly (BRP 20, NBT 16), so NBT 23 at -0.62% goes too. 15.9 MHz
        // never does: NBT 8 and 16 at -0.625% stay below the best tolerance of 1.49%, NBT 11 at
        // -3.6% does not.
        [Theory]
        [InlineData(40, 125000, 0)]
        [InlineData(15.9, 500000, -0.625)]
        public void FilterCANResultsKeepsOnlyTheBestDeviations(double mcuFreq, int canBaudRate, double deviation)
        {
            // InlineData cannot carry decimal, so values arrive as double and are cast; 15.9 and
            // -0.625 convert exactly.
            Calculator calculator = Run(MCUtypes.ARMSTM, (decimal)mcuFreq, canBaudRate, 20);

            Assert.NotEmpty(calculator.CanList);
            Assert.All(calculator.CanList, cd => Assert.Equal((decimal)deviation, cd.BitRateDeviation));
        }

        // NBT 8, Tseg1 4, SJW 2 reaches 0.75 µs with a tolerance of 0.99%. 20 m need 0.55 µs and
        // 40 m need 0.77 µs.
        [Theory]
        [InlineData(20, 0.1, true)]
        [InlineData(40, 0.1, false)]
        [InlineData(20, 1.0, false)]
        public void FilterCANResultsCutsOnPropagationDelayAndTolerance(int busLength, double maxOscTolerance, bool kept)
        {
            // Only bus length and tolerance vary; the candidate checked is always NBT 8, Tseg1 4,
            // SJW 2.
            Assert.Equal(kept, Holds(Run(MCUtypes.ARMSTM, 16, 500000, busLength, (decimal)maxOscTolerance), 8, 4, 2));
        }

        [Fact]
        public void ReqPropDelayIsTheRoundTripWithMargin()
        {
            NetworkProperties net = new NetworkProperties();
            // 40 m at 5 ns/m is 200 ns, plus 150 ns gives 350 ns, doubled 700 ns; 770 ns is 10%
            // above that, expressed in seconds.
            net.SetNetworkProperties(16, 500000, 5, 150, 0.1m, 40);

            Assert.Equal(0.00000077m, net.ReqPropDelay);
        }

        [Fact]
        public void DsPICHalvesItsClockOnNetworkType2()
        {
            // With the dsPIC's BRP counting two cycles, 32 clock cycles per bit become 16 quanta;
            // network type 2 halves that to 8.
            Calculator full = Run(MCUtypes.dsPIC, 16, 500000, 20, networkType: 0);
            Calculator halved = Run(MCUtypes.dsPIC, 16, 500000, 20, networkType: 2);

            Assert.NotEmpty(full.CanList);
            Assert.All(full.CanList, cd => Assert.Equal(16, cd.BRP * cd.NBT));
            Assert.NotEmpty(halved.CanList);
            Assert.All(halved.CanList, cd => Assert.Equal(8, cd.BRP * cd.NBT));
        }
    }
}
