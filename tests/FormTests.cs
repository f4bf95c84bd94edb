/*
 * Drives the main window through its named controls inside a fresh temporary working directory for
 * each test, so the settings file starts absent and is removed afterwards. One test checks that
 * the grid holds exactly what a direct calculator run gives after a shorter result replaces a
 * longer one; another checks that a calculation writes Settings.xml and that a new form reloads
 * the inputs.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CANculator.CAN;
using Xunit;

// The forms read and write Settings.xml in the working directory, which the tests change.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CANculator.Tests
{
    /// <summary>
    /// xUnit builds a new instance per test, so the constructor and Dispose bracket each test with
    /// its own directory.
    /// </summary>
    public class FormTests : IDisposable
    {
        /// <summary>
        /// Captured before the constructor changes it, so Dispose can restore it.
        /// </summary>
        private readonly string previousDirectory = Environment.CurrentDirectory;
        private readonly string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public FormTests()
        {
            Directory.CreateDirectory(directory);
            Environment.CurrentDirectory = directory;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previousDirectory;
            // Recursive, so the settings file written by a test goes too.
            Directory.Delete(directory, true);
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // Single throws when no control or several carry the name, so a renamed control fails
            // the test.
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Only three text boxes are set; the delays and tolerance keep the values loaded at start
        /// and must parse for the click to run. PerformClick does nothing on a button that cannot
        /// be selected, so the form must already be shown.
        /// </summary>
        private static void Fill(MainForm form)
        {
            Find<ComboBox>(form, "comboBox_mcu").SelectedIndex = (int)MCUtypes.ARMSTM;
            Find<ComboBox>(form, "comboBox_network").SelectedIndex = 0;
            Find<TextBox>(form, "textBox_mcuFreq").Text = "16";
            Find<TextBox>(form, "textBox_canBaudRate").Text = "500000";
            Find<TextBox>(form, "textBox_busLength").Text = "20";
            Find<Button>(form, "button_calculate").PerformClick();
        }

        [Fact]
        public void CalculateListsTheCalculatorsCandidates()
        {
            // The expected rows come from a direct 12 MHz run and are compared in order by NBT,
            // Tseg1, SJW and BRP.
            Calculator calculator = CalculatorTests.Run(MCUtypes.ARMSTM, 12, 500000, 20);

            using (MainForm form = new MainForm())
            {
                form.Show();
                Fill(form);
                // The last row of the 16 MHz result lies past the end of the 12 MHz one.
                DataGridView grid = Find<DataGridView>(form, "dataGridView_results");
                grid.CurrentCell = grid.Rows[grid.Rows.Count - 1].Cells[0];
                Find<TextBox>(form, "textBox_mcuFreq").Text = "12";
                // The second run binds a shorter list while the current cell sits on a row that no
                // longer exists.
                Find<Button>(form, "button_calculate").PerformClick();

                Assert.Equal(
                    calculator.CanList.Select(cd => Tuple.Create(cd.NBT, cd.Tseg1, cd.SJW, cd.BRP)),
                    grid.Rows.Cast<DataGridViewRow>().Select(row => (CANData)row.DataBoundItem)
                        .Select(cd => Tuple.Create(cd.NBT, cd.Tseg1, cd.SJW, cd.BRP)));
            }
        }

        [Fact]
        public void SettingsAreSavedAfterCalculateAndShownAtTheNextStart()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                // No file exists yet, so the defaults show: no MCU selected and these texts.
                Assert.Equal(-1, Find<ComboBox>(form, "comboBox_mcu").SelectedIndex);
                Assert.Equal("-1", Find<TextBox>(form, "textBox_mcuFreq").Text);
                Assert.Equal("200000", Find<TextBox>(form, "textBox_canBaudRate").Text);
                Fill(form);
            }
            // The form is disposed by now; the click wrote the file in the temporary directory.
            Assert.True(File.Exists("Settings.xml"));

            using (MainForm form = new MainForm())
            {
                // This form is not shown: its constructor already filled the controls from the
                // file.
                Assert.Equal((int)MCUtypes.ARMSTM, Find<ComboBox>(form, "comboBox_mcu").SelectedIndex);
                Assert.Equal(0, Find<ComboBox>(form, "comboBox_network").SelectedIndex);
                Assert.Equal("16", Find<TextBox>(form, "textBox_mcuFreq").Text);
                Assert.Equal("500000", Find<TextBox>(form, "textBox_canBaudRate").Text);
                Assert.Equal("20", Find<TextBox>(form, "textBox_busLength").Text);
            }
        }

        [Fact]
        public void AboutLoadsItsBackgroundFromTheResource()
        {
            // Constructing the dialog is enough; it is never shown.
            using (About about = new About())
                Assert.NotNull(about.BackgroundImage);
        }
    }
}
