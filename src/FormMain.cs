/*
 * Drives the update from a single Windows Forms window. On load it finds exactly one matching
 * serial port, connects, and shows the serial number and the current and target firmware versions.
 * The Update button then runs the version check, power check, boot-mode entry and firmware
 * transfer in that order, stopping at the first step that fails. m_instrument holds the connection
 * state shared by these steps; it is replaced when the device restarts into boot mode, and it is
 * disconnected and disposed when the form closes.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace DP40_FirmUpdater
{
    public partial class FormMain : Form
    {
        private const string UPDATE_VERSION = "Ver.1.02.0000";

        /// <summary>
        /// Stays null until PrepareInstrument succeeds, which is why the close handler uses
        /// null-conditional calls.
        /// </summary>
        private Instrument m_instrument = null;

        public FormMain()
        {
            InitializeComponent();
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            if (!PrepareInstrument())
            {
                return;
            }
            else if (!m_instrument.Connect())
            {
                ShowErrorThenClose("Connection failed");
                return;
            }
            else if (!m_instrument.Dp40)
            {
                ShowErrorThenClose("The connected device is not CA-DP40.");
                return;
            }

            Lbl_SerialNo.Text = $"Serial No. : {m_instrument.SerialNo}";
            Lbl_FrimVer.Text = $"Firmware version : {m_instrument.FirmwareVersion} -> {UPDATE_VERSION}";
        }

        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            m_instrument?.Disconnect();
            m_instrument?.Dispose();
        }

        private void Btn_Cancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private async void Btn_Update_Click(object sender, EventArgs e)
        {
            BeforeUpdate();
            // BeforeUpdate runs first so both buttons are disabled while the awaited update runs;
            // AfterUpdate then re-enables only the button that now closes the form.
            AfterUpdate(await ProcessUpdateAsync());
        }

        private bool PrepareInstrument()
        {
            var instruments = InstrumentSerialPort.SearchInstrumnets();
            // Exactly one matching port is required; finding none or several closes the form with
            // an error.
            var instruments_num = instruments.Count();
            if (instruments_num == 0)
            {
                ShowErrorThenClose("The measuring instrument isn't connected.");
                return false;
            }
            else if (instruments_num > 1)
            {
                ShowErrorThenClose("Multiple measuring instruments are connected.\nPlease only one.");
                return false;
            }

            var serial_port = new InstrumentSerialPort(instruments.First());
            try
            {
                // Only UnauthorizedAccessException from Open is handled here; other exceptions
                // propagate.
                serial_port.Open();
            }
            catch (System.UnauthorizedAccessException ex)
            {
                ShowErrorThenClose(ex.Message);
                return false;
            }
            m_instrument = new Instrument(serial_port);
            return true;
        }

        private void ShowErrorThenClose(string error_message)
        {
            MessageBox.Show(error_message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            Close();
        }

        private void BeforeUpdate()
        {
            Lbl_Operation.Text = "Updating...";
            Btn_Update.Enabled = false;
            Btn_Cancel.Enabled = false;
            Pbar_Updating.Value = 0;
            Pbar_Updating.Visible = true;
        }

        private async Task<bool> ProcessUpdateAsync()
        {
            if (!CheckVersion())
            {
                return false;
            }
            if (IsBatteryDriven())
            {
                return false;
            }
            if (!EnterBootMode())
            {
                return false;
            }
            return await UpdateFirmwareAsync();
        }

        private bool CheckVersion()
        {
            // In boot mode the firmware version is placeholder text, so the comparison is skipped.
            if (m_instrument.BootMode)
            {
                return true;
            }
            // Version drops the first dot-separated token, so "Ver.1.02.0000" becomes 1, 2, 0. An
            // update that is not newer, meaning equal or older, goes ahead only if the dialog
            // returns OK.
            var update_version = new Version(UPDATE_VERSION);
            var current_version = new Version(m_instrument.FirmwareVersion);
            if (!current_version.Valid)
            {
                MessageBox.Show("The firmware version is invalid.\nUpdate was not performed.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else if (update_version.IsNewer(current_version))
            {
                return true;
            }
            return new YseNoDialog().ShowDialog() == DialogResult.OK;
        }

        private bool IsBatteryDriven()
        {
            // A true return aborts the update. If the power query fails, this shows a reminder and
            // returns false, so ProcessUpdateAsync carries on.
            if (!m_instrument.IsBatteryDriven(out var is_battery))
            {
                MessageBox.Show("Please confirm the plug is put into the socket.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else if (is_battery)
            {
                MessageBox.Show("CA-DP40 is running by battery. Please put the plug into the socket.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return true;
            }

            return false;
        }

        private bool EnterBootMode()
        {
            if (m_instrument.BootMode)
            {
                return true;
            }

            if (!m_instrument.EnterBootMode())
            {
                MessageBox.Show("Failed to enter boot mode.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Entering update mode makes the device restart. The port is closed, the UI thread
            // waits five seconds, and the port is searched for and opened again as a fresh
            // Instrument in m_instrument.
            m_instrument.Dispose();
            Thread.Sleep(5 * 1000);
            return PrepareInstrument();
        }

        private async Task<bool> UpdateFirmwareAsync()
        {
            var program = new ProgramData();
            Pbar_Updating.Maximum = program.ByteCount;
            // Progress<int> is created on the UI thread, so reports from the background transfer
            // update the bar there. The reported values are bytes sent, which matches a Maximum
            // set from ByteCount.
            var progress = new Progress<int>(send_byte_count => Pbar_Updating.Value = send_byte_count);
            // The blocking serial exchange runs on a thread-pool thread so the window stays
            // responsive.
            var is_update_success = await Task.Run(() => m_instrument.UpdateFirmware(progress, program));
            if (!is_update_success)
            {
                MessageBox.Show("Failed to update.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return is_update_success;
        }

        private void AfterUpdate(bool isUpdated)
        {
            if (isUpdated)
            {
                Lbl_Operation.Text = "Completed.";
            }
            else
            {
                Lbl_Operation.Text = "Aborted.";
            }
            Btn_Update.Visible = false;
            Btn_Cancel.Text = "Close";
            Btn_Cancel.Enabled = true;
        }
    }
}
