/*
 * Builds the text commands sent to the instrument over serial and reads the one-line reply to
 * each. A static factory creates a Command holding the request string. Execute appends a carriage
 * return, sends it through InstrumentSerialPort.SendSync and blocks for the reply. ParseResponse
 * then sets IsSuccess and any data fields, choosing which fields to read by matching the stored
 * request text, so a Command is executed once and then read.
 */
using System.Collections.Generic;
using System.Linq;

namespace DP40_FirmUpdater
{
    class Command
    {
        public static Command CreateRemoteCommand(bool is_on)
        {
            var value = is_on ? "1" : "0";
            return new Command($"COM,{value}");
        }

        public static Command CreateOperationModeCheckCommand()
        {
            return new Command("opm");
        }

        public static Command CreateInformationCommand()
        {
            return new Command("IDO,1");
        }

        public static Command CreateEnableJigCommand()
        {
            return new Command("pwd,85");
        }

        public static Command CreateUpdateModeInCommand()
        {
            return new Command("upd");
        }

        public static Command CreateProgramUpdateStartModeCommand()
        {
            return new Command("pst");
        }

        public static Command CreateProgramUpdateInformationCommand(int byte_count, ushort checksum)
        {
            // Both numbers are sent as lowercase hex at fixed widths: 4096 bytes with checksum
            // 0xfffd gives "pui,0001000,fffd".
            return new Command($"pui,{byte_count:x7},{checksum:x4}");
        }

        public static Command CreateProgramUpdateDataTx(bool isContinue, IEnumerable<byte> send_data)
        {
            // The payload is a byte count in four hex digits followed by two lowercase hex digits
            // per byte, so a full 2048-byte chunk with more to follow starts "put,CNT,0800,". END
            // marks the last chunk.
            return new Command($"put,{(isContinue ? "CNT" : "END")},{send_data.Count():x4},{string.Join(string.Empty, send_data.Select(data => data.ToString("x2")))}");
        }

        public static Command CreateRebootCommand()
        {
            return new Command("rbt");
        }

        public static Command CreateBsrCommand()
        {
            return new Command("BSR");
        }

        private string OperationMode { get; set; } = "";

        private string Variation { get; set; } = "";

        private string BatteryStatus { get; set; } = "";

        private string CommandStr { get; }

        public bool IsSuccess { get; private set; }

        public string Version { get; private set; } = "";

        public string SerialNo { get; private set; } = "";

        private Command(string command)
        {
            CommandStr = command;
        }

        public bool IsBootMode()
        {
            return OperationMode == "BOOT";
        }

        public bool IsDP40()
        {
            return Variation == "00100";
        }

        /// <summary>
        /// Anything other than the exact string "4" counts as battery, including the empty default
        /// left when no BSR reply was parsed.
        /// </summary>
        public bool IsBattery => BatteryStatus != "4";


        public void Execute(InstrumentSerialPort serial_port)
        {
            var request = CommandStr + "\r";
            var response = serial_port.SendSync(request);
            ParseResponse(response);
        }

        private void ParseResponse(string response)
        {
            char[] delimiters = { ',', '\r' };
            // Commas and carriage returns both split the reply and empty pieces are dropped, so
            // "OK00,BOOT\r" yields two fields.
            var resps = response.Split(delimiters, System.StringSplitOptions.RemoveEmptyEntries);

            // The branch is picked by the request text. If the reply has fewer fields than a
            // branch needs, or the request matches no branch, IsSuccess stays false and the data
            // fields keep their empty defaults.
            if ((CommandStr == "COM,1") || (CommandStr == "pwd,85") || (CommandStr == "upd"))
            {
                if (resps.Length >= 1)
                {
                    IsSuccess = ((resps[0] == "OK00") || (resps[0] == "OK08"));
                    return;
                }
            }
            else if ((CommandStr == "pst") || CommandStr.StartsWith("pui") || (CommandStr == "rbt"))
            {
                if (resps.Length >= 1)
                {
                    IsSuccess = (resps[0] == "OK00");
                    return;
                }
            }
            else if (CommandStr == "opm")
            {
                if (resps.Length >= 2)
                {
                    IsSuccess = (resps[0] == "OK00");
                    OperationMode = resps[1];
                    return;
                }
            }
            else if (CommandStr == "IDO,1")
            {
                // The information reply needs at least six fields: the variation comes from the
                // third, the version from the fifth and the serial number from the sixth, and the
                // second and fourth are not read.
                if (resps.Length >= 6)
                {
                    IsSuccess = (resps[0] == "OK00") || (resps[0] == "OK08");
                    Variation = resps[2];
                    Version = resps[4];
                    SerialNo = resps[5];
                    return;
                }
            }
            else if (CommandStr.StartsWith("put"))
            {
                if (resps.Length >= 1)
                {
                    IsSuccess = (resps[0] == "OK00") || (resps[0] == "OK11");
                    return;
                }
            }
            else if (CommandStr == "BSR")
            {
                if (resps.Length >= 2)
                {
                    IsSuccess = (resps[0] == "OK00") || (resps[0] == "OK64");
                    BatteryStatus = resps[1];
                    return;
                }
            }
        }
    }
}
