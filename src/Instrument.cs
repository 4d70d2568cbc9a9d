/*
 * Wraps one serial connection with the instrument-level steps of the update, each built from a
 * Command executed synchronously on the shared InstrumentSerialPort. Connect runs first: it either
 * switches the device to remote mode and reads its identity, or detects that it is already in boot
 * mode. EnterBootMode, IsBatteryDriven and UpdateFirmware follow. Disconnect leaves remote mode
 * only if Connect entered it, and Dispose closes the port.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DP40_FirmUpdater
{
    class Instrument : IDisposable
    {
        /// <summary>
        /// Firmware is sent in chunks of at most 2048 bytes per put command.
        /// </summary>
        private const int MAX_SEND_BYTE = 1024 * 2;

        private InstrumentSerialPort Connection { get; }

        /// <summary>
        /// Set only when the remote-on command succeeds, and cleared after the reboot so Disconnect
        /// sends nothing to a restarting device.
        /// </summary>
        private bool RemoteMode { get; set; }

        public bool BootMode { get; private set; }

        public bool Dp40 { get; private set; }

        public string FirmwareVersion { get; private set; } = "";

        public string SerialNo { get; private set; } = "";

        public Instrument(InstrumentSerialPort connection)
        {
            Connection = connection;
        }

        public bool Connect()
        {
            var command_remote = Command.CreateRemoteCommand(true);
            command_remote.Execute(Connection);
            // A rejected remote command leads to an operation-mode query. Connect succeeds only if
            // that query succeeds and reports boot; Dp40 is then assumed true and the version and
            // serial get placeholder texts.
            if (!command_remote.IsSuccess)
            {
                if (!IsBootMode(out var is_boot_mode))
                {
                    return false;
                }
                else if (!is_boot_mode)
                {
                    return false;
                }

                BootMode = true;
                Dp40 = true;
                FirmwareVersion = "(Running on Boot)";
                SerialNo = "(Running on Boot)";
            }
            else
            {
                RemoteMode = true;
                if (!GetInformation(out var is_dp40, out var firm_ver, out var serial))
                {
                    return false;
                }

                Dp40 = is_dp40;
                FirmwareVersion = firm_ver;
                SerialNo = serial;
            }

            return true;
        }

        public bool Disconnect()
        {
            if (!RemoteMode)
            {
                return true;
            }

            var command = Command.CreateRemoteCommand(false);
            command.Execute(Connection);
            return command.IsSuccess;
        }

        public bool EnterBootMode()
        {
            // In boot mode both steps are skipped. Otherwise the jig command must succeed before
            // the update-mode command is tried.
            if (!BootMode)
            {
                if (!EnableJigCommand())
                {
                    return false;
                }
                if (!UpdateMode())
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsBatteryDriven(out bool is_battery)
        {
            var command = Command.CreateBsrCommand();
            command.Execute(Connection);
            // is_battery is set even when the command fails, from whatever status was parsed.
            is_battery = command.IsBattery;
            return command.IsSuccess;
        }

        public bool UpdateFirmware(IProgress<int> progress_bar, ProgramData program)
        {
            // The device must accept the start command, and then the total size and checksum,
            // before any data is sent.
            if (!StartUpdate())
            {
                return false;
            }

            if (!UpdateInformation(program.ByteCount, program.Checksum))
            {
                return false;
            }

            var send_data_list = program.Chunks(MAX_SEND_BYTE).ToList();
            var sended_bytes = 0;
            var is_continue = true;
            for (int i = 0; i < send_data_list.Count; i++)
            {
                // Only the last chunk is flagged END. A 5000-byte program goes as 2048 and 2048
                // bytes with CNT and 904 with END, reporting 2048, 4096 and 5000 to the progress
                // bar.
                if (i == (send_data_list.Count - 1))
                {
                    is_continue = false;
                }
                if (!ProgramUpdate(is_continue, send_data_list[i]))
                {
                    return false;
                }
                sended_bytes += send_data_list[i].Count();
                progress_bar.Report(sended_bytes);
            }

            // The reboot reply is not checked; the update counts as done once every chunk has been
            // accepted.
            Reboot();
            RemoteMode = false;
            return true;
        }

        public void Dispose()
        {
            Connection.Dispose();
        }

        private bool IsBootMode(out bool is_boot_mode)
        {
            var command = Command.CreateOperationModeCheckCommand();
            command.Execute(Connection);
            is_boot_mode = command.IsBootMode();
            return command.IsSuccess;
        }

        private bool GetInformation(out bool is_dp40, out string version, out string serial_no)
        {
            var command = Command.CreateInformationCommand();
            command.Execute(Connection);
            is_dp40 = command.IsDP40();
            version = command.Version;
            serial_no = command.SerialNo;
            return command.IsSuccess;
        }

        private bool EnableJigCommand()
        {
            var command = Command.CreateEnableJigCommand();
            command.Execute(Connection);
            return command.IsSuccess;
        }

        private bool UpdateMode()
        {
            var command = Command.CreateUpdateModeInCommand();
            command.Execute(Connection);
            return command.IsSuccess;
        }

        private bool StartUpdate()
        {
            var command = Command.CreateProgramUpdateStartModeCommand();
            command.Execute(Connection);
            return command.IsSuccess;
        }

        private bool UpdateInformation(int byte_count, ushort checksum)
        {
            var command = Command.CreateProgramUpdateInformationCommand(byte_count, checksum);
            command.Execute(Connection);
            return command.IsSuccess;
        }

        private bool ProgramUpdate(bool isContinue, IEnumerable<byte> send_data)
        {
            var command = Command.CreateProgramUpdateDataTx(isContinue, send_data);
            command.Execute(Connection);
            return command.IsSuccess;
        }

        private bool Reboot()
        {
            var command = Command.CreateRebootCommand();
            command.Execute(Connection);
            return command.IsSuccess;
        }
    }
}
