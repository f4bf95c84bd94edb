/*
 * Builds the main window, fills its inputs from the XML settings file or from defaults, and on
 * Calculate parses and checks them, stores them in the settings, runs the calculator's three steps
 * and binds the surviving candidates to the grid. The settings object is the shared state: the
 * constructor loads it, the click handler overwrites it with the new inputs and passes it to the
 * calculator, then writes it back to the same file so the next start shows the last inputs.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using CANculator.CAN;

namespace CANculator
{
	/// <summary>
	/// Main window: takes the MCU and bus inputs, runs the calculator and lists the candidate
	/// timings that pass. The inputs are kept in the settings file between runs.
	/// </summary>
	public class MainForm : Form
	{
		private Label label1;
		private Label label2;
		private Label label3;
		private Label label4;
		private Label label5;
		private Label label6;
		private Label label7;
		private Label label8;
		private ComboBox comboBox_mcu;
		private ComboBox comboBox_network;
		private TextBox textBox_mcuFreq;
		private TextBox textBox_canBaudRate;
		private TextBox textBox_busLength;
		private TextBox textBox_lineCableDelay;
		private TextBox textBox_propagationDelay;
		private TextBox textBox_maxOscTolerance;
		private Button button_calculate;
		private Button button_about;
		private DataGridView dataGridView_results;

		/// <summary>
		/// Replaced by the deserialized object when the file exists, so the instance created first
		/// is then dropped.
		/// </summary>
		private Settings settings;
		private Calculator calculator;

		public MainForm()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
			// Enum.GetNames lists names in value order, and the handler casts SelectedIndex
			// straight back to MCUtypes, so an item index equals its enum value only while the
			// values run 0, 1, 2 without gaps.
			comboBox_mcu.Items.AddRange(Enum.GetNames(typeof(MCUtypes)));

			// The settings file is read from the working directory when it is there.
			settings = new Settings();
			// When the file exists but does not deserialize, XmlSerializer throws here and the
			// form is not built.
			if (File.Exists(settings.Filename))
			{
				using (StreamReader reader = new StreamReader(settings.Filename))
					settings = (Settings)new XmlSerializer(typeof(Settings)).Deserialize(reader);
			}
			else
				settings.SetDefaultParams();
			calculator = new Calculator();

			// A stored -1 leaves the box with no selection; any value beyond the item count
			// throws, so NetworkType must stay within -1 to 2 for the three network items.
			comboBox_mcu.SelectedIndex = settings.Device;
			comboBox_network.SelectedIndex = settings.NetworkType;
			NetworkProperties net = settings.CANNetworkParameters;
			// ToString and the TryParse calls in the click handler both use the current culture,
			// so decimals shown here parse back on the same machine.
			textBox_mcuFreq.Text = net.MCUFreq.ToString();
			textBox_canBaudRate.Text = net.CANBaudRate.ToString();
			textBox_busLength.Text = net.BusLength.ToString();
			textBox_lineCableDelay.Text = net.LineCableDelay.ToString();
			textBox_propagationDelay.Text = net.PropagationDelay.ToString();
			textBox_maxOscTolerance.Text = net.MaxOscTolerance.ToString();

			button_calculate.Click += button_calculate_Click;
			button_about.Click += button_about_Click;
		}

		/// <summary>
		/// Checks the inputs once, so that an unset clock does not make every candidate show its
		/// own message, then runs the three calculator steps and saves the settings.
		/// </summary>
		private void button_calculate_Click(object sender, EventArgs e)
		{
			decimal mcuFreq, lineCableDelay, maxOscTolerance;
			int canBaudRate, busLength, propagationDelay;
			// Any failed parse or unselected MCU returns before the settings change or the file is
			// written. Only clock, bit rate and bus length must be positive: "0" or "abc" for the
			// clock shows the message, while a zero or negative delay or tolerance passes.
			if (comboBox_mcu.SelectedIndex < 0 ||
				!decimal.TryParse(textBox_mcuFreq.Text, out mcuFreq) ||
				!int.TryParse(textBox_canBaudRate.Text, out canBaudRate) ||
				!int.TryParse(textBox_busLength.Text, out busLength) ||
				!decimal.TryParse(textBox_lineCableDelay.Text, out lineCableDelay) ||
				!int.TryParse(textBox_propagationDelay.Text, out propagationDelay) ||
				!decimal.TryParse(textBox_maxOscTolerance.Text, out maxOscTolerance) ||
				mcuFreq <= 0 || canBaudRate <= 0 || busLength <= 0)
			{
				MessageBox.Show("Select the MCU type and fill in every field with a number. " +
					"The MCU clock, CAN bit rate and bus length must be above 0.");
				return;
			}

			NetworkProperties properties = new NetworkProperties();
			properties.SetNetworkProperties(mcuFreq, canBaudRate, lineCableDelay, propagationDelay, maxOscTolerance, busLength);
			settings.SetParams(comboBox_mcu.SelectedIndex, comboBox_network.SelectedIndex, properties);
			// The order matters: Calculate fills CanList, ApplyCANProtocol drops candidates that
			// break a segment rule, and FilterCANResults keeps the best deviations that meet the
			// delay and tolerance.
			calculator.Calculate(settings.CANNetworkParameters, (MCUtypes)settings.Device, settings);
			calculator.ApplyCANProtocol();
			calculator.FilterCANResults();
			// The calculator refills the same list, so a copy is bound: the same list again would
			// keep its old row position, past the end of a shorter result.
			dataGridView_results.DataSource = calculator.CanList.ToArray();

			// Reached only after a successful run; the file is overwritten in the working
			// directory.
			using (StreamWriter writer = new StreamWriter(settings.Filename))
				new XmlSerializer(typeof(Settings)).Serialize(writer, settings);
		}

		private void button_about_Click(object sender, EventArgs e)
		{
			// Modal, and disposed when it closes.
			using (About about = new About())
				about.ShowDialog(this);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.comboBox_mcu = new System.Windows.Forms.ComboBox();
			this.comboBox_network = new System.Windows.Forms.ComboBox();
			this.textBox_mcuFreq = new System.Windows.Forms.TextBox();
			this.textBox_canBaudRate = new System.Windows.Forms.TextBox();
			this.textBox_busLength = new System.Windows.Forms.TextBox();
			this.textBox_lineCableDelay = new System.Windows.Forms.TextBox();
			this.textBox_propagationDelay = new System.Windows.Forms.TextBox();
			this.textBox_maxOscTolerance = new System.Windows.Forms.TextBox();
			this.button_calculate = new System.Windows.Forms.Button();
			this.button_about = new System.Windows.Forms.Button();
			this.dataGridView_results = new System.Windows.Forms.DataGridView();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_results)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Text = "MCU type";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 42);
			this.label2.Name = "label2";
			this.label2.Text = "Network type";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(12, 69);
			this.label3.Name = "label3";
			this.label3.Text = "MCU clock (MHz)";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(12, 96);
			this.label4.Name = "label4";
			this.label4.Text = "CAN bit rate (bit/s)";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(12, 123);
			this.label5.Name = "label5";
			this.label5.Text = "Bus length (m)";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(12, 150);
			this.label6.Name = "label6";
			this.label6.Text = "Line cable delay (ns/m)";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(12, 177);
			this.label7.Name = "label7";
			this.label7.Text = "Propagation delay (ns)";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(12, 204);
			this.label8.Name = "label8";
			this.label8.Text = "Max oscillator tolerance (%)";
			// 
			// comboBox_mcu
			// 
			this.comboBox_mcu.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox_mcu.Location = new System.Drawing.Point(170, 12);
			this.comboBox_mcu.Name = "comboBox_mcu";
			this.comboBox_mcu.Size = new System.Drawing.Size(120, 21);
			this.comboBox_mcu.TabIndex = 0;
			// 
			// comboBox_network
			// 
			this.comboBox_network.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox_network.Items.AddRange(new object[] {
			"0",
			"1",
			"2"});
			this.comboBox_network.Location = new System.Drawing.Point(170, 39);
			this.comboBox_network.Name = "comboBox_network";
			this.comboBox_network.Size = new System.Drawing.Size(120, 21);
			this.comboBox_network.TabIndex = 1;
			// 
			// textBox_mcuFreq
			// 
			this.textBox_mcuFreq.Location = new System.Drawing.Point(170, 66);
			this.textBox_mcuFreq.Name = "textBox_mcuFreq";
			this.textBox_mcuFreq.Size = new System.Drawing.Size(120, 20);
			this.textBox_mcuFreq.TabIndex = 2;
			// 
			// textBox_canBaudRate
			// 
			this.textBox_canBaudRate.Location = new System.Drawing.Point(170, 93);
			this.textBox_canBaudRate.Name = "textBox_canBaudRate";
			this.textBox_canBaudRate.Size = new System.Drawing.Size(120, 20);
			this.textBox_canBaudRate.TabIndex = 3;
			// 
			// textBox_busLength
			// 
			this.textBox_busLength.Location = new System.Drawing.Point(170, 120);
			this.textBox_busLength.Name = "textBox_busLength";
			this.textBox_busLength.Size = new System.Drawing.Size(120, 20);
			this.textBox_busLength.TabIndex = 4;
			// 
			// textBox_lineCableDelay
			// 
			this.textBox_lineCableDelay.Location = new System.Drawing.Point(170, 147);
			this.textBox_lineCableDelay.Name = "textBox_lineCableDelay";
			this.textBox_lineCableDelay.Size = new System.Drawing.Size(120, 20);
			this.textBox_lineCableDelay.TabIndex = 5;
			// 
			// textBox_propagationDelay
			// 
			this.textBox_propagationDelay.Location = new System.Drawing.Point(170, 174);
			this.textBox_propagationDelay.Name = "textBox_propagationDelay";
			this.textBox_propagationDelay.Size = new System.Drawing.Size(120, 20);
			this.textBox_propagationDelay.TabIndex = 6;
			// 
			// textBox_maxOscTolerance
			// 
			this.textBox_maxOscTolerance.Location = new System.Drawing.Point(170, 201);
			this.textBox_maxOscTolerance.Name = "textBox_maxOscTolerance";
			this.textBox_maxOscTolerance.Size = new System.Drawing.Size(120, 20);
			this.textBox_maxOscTolerance.TabIndex = 7;
			// 
			// button_calculate
			// 
			this.button_calculate.Location = new System.Drawing.Point(12, 235);
			this.button_calculate.Name = "button_calculate";
			this.button_calculate.Size = new System.Drawing.Size(135, 25);
			this.button_calculate.TabIndex = 8;
			this.button_calculate.Text = "Calculate";
			// 
			// button_about
			// 
			this.button_about.Location = new System.Drawing.Point(155, 235);
			this.button_about.Name = "button_about";
			this.button_about.Size = new System.Drawing.Size(135, 25);
			this.button_about.TabIndex = 9;
			this.button_about.Text = "About";
			// 
			// dataGridView_results
			// 
			this.dataGridView_results.AllowUserToAddRows = false;
			this.dataGridView_results.AllowUserToDeleteRows = false;
			this.dataGridView_results.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.dataGridView_results.Location = new System.Drawing.Point(305, 12);
			this.dataGridView_results.Name = "dataGridView_results";
			this.dataGridView_results.ReadOnly = true;
			this.dataGridView_results.Size = new System.Drawing.Size(667, 437);
			this.dataGridView_results.TabIndex = 10;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(984, 461);
			this.Controls.Add(this.dataGridView_results);
			this.Controls.Add(this.button_about);
			this.Controls.Add(this.button_calculate);
			this.Controls.Add(this.textBox_maxOscTolerance);
			this.Controls.Add(this.textBox_propagationDelay);
			this.Controls.Add(this.textBox_lineCableDelay);
			this.Controls.Add(this.textBox_busLength);
			this.Controls.Add(this.textBox_canBaudRate);
			this.Controls.Add(this.textBox_mcuFreq);
			this.Controls.Add(this.comboBox_network);
			this.Controls.Add(this.comboBox_mcu);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "CANculator";
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_results)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
