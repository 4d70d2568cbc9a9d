/*
 * Turns the firmware, embedded as an Intel HEX text resource, into one flat byte list, computes a
 * 16-bit checksum over it, and hands it out in fixed-size chunks for transfer. HexFileRecord
 * parses one text line, and ToBinary keeps only valid data records and joins their bytes in file
 * order. All parsing happens in the constructor.
 */
using System.Collections.Generic;
using System.Linq;

namespace DP40_FirmUpdater
{
    class ProgramData
    {
        private List<byte> BinaryData { get; }

        public int ByteCount => BinaryData.Count;

        public ushort Checksum { get; }

        public ProgramData()
        {
            BinaryData = ToBinary(Properties.Resources.Firmware);
            Checksum = CalculateChecksum(BinaryData);
        }

        private class HexFileRecord
        {
            private List<byte> m_data;

            public bool Valid { get; }

            public byte ByteCount { get; }

            public ushort Address { get; }

            public byte RecordType { get; }

            public IEnumerable<byte> Data
            {
                get
                {
                    foreach (var data in m_data)
                    {
                        yield return data;
                    }
                }
            }

            public byte Checksum { get; }

            public HexFileRecord(string line)
            {
                Valid = IsValid(line);
                if (Valid)
                {
                    ByteCount = ReadByteCount(line);
                    Address = ReadAddress(line);
                    RecordType = ReadRecordType(line);
                    m_data = ReadData(line, ByteCount);
                    Checksum = ReadChecksum(line, ByteCount);
                }
            }

            static bool IsValid(string line)
            {
                if (line.Length < 9)
                {
                    return false;
                }
                // Lines shorter than the nine-character header, or not starting with a colon (such
                // as blank lines), are skipped rather than parsed.
                return line.Substring(0, 1) == ":";
            }

            static byte ReadByteCount(string line)
            {
                return byte.Parse(line.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
            }

            static ushort ReadAddress(string line)
            {
                return ushort.Parse(line.Substring(3, 4), System.Globalization.NumberStyles.HexNumber);
            }

            static byte ReadRecordType(string line)
            {
                return byte.Parse(line.Substring(7, 2), System.Globalization.NumberStyles.HexNumber);
            }

            static List<byte> ReadData(string line, byte byte_count)
            {
                var data = new List<byte>(byte_count);
                // Data starts after the colon, the two count digits, the four address digits and
                // the two type digits. The trailing carriage return left by splitting on newline
                // lies past the checksum and is never read.
                var data_txt = line.Substring(9, byte_count * 2);
                for (int i = 0; i < byte_count; i++)
                {
                    var txt = data_txt.Substring(i * 2, 2);
                    var val = byte.Parse(txt, System.Globalization.NumberStyles.HexNumber);
                    data.Add(val);
                }
                return data;
            }

            static byte ReadChecksum(string line, byte byte_count)
            {
                var start = 9 + byte_count * 2;
                var chksum_txt = line.Substring(start, 2);
                return byte.Parse(chksum_txt, System.Globalization.NumberStyles.HexNumber);
            }
        }

        public IEnumerable<IEnumerable<byte>> Chunks(int chunk_size)
        {
            for (var i = 0; i < BinaryData.Count; i += chunk_size)
            {
                // GetRange copies each chunk, and the last chunk is shorter when the size does not
                // divide the total evenly.
                yield return BinaryData.GetRange(i, System.Math.Min(chunk_size, BinaryData.Count - i));
            }
        }

        static List<byte> ToBinary(string hex)
        {
            // Only record type 0 (data records) contributes bytes. Other record types and each
            // record's address are ignored, so bytes are joined in file order.
            return hex.Split('\n')
               .Select(line => new HexFileRecord(line))
               .Where(record => record.Valid)
               .Where(record => record.RecordType == 0)
               .SelectMany(data_record => data_record.Data)
               .ToList();
        }

        static ushort CalculateChecksum(List<byte> binary_data)
        {
            var sum = binary_data.Sum(x => (int)x);
            // Returns the two's complement of the sum's low 16 bits, so sum plus checksum is 0
            // modulo 65536. For example, bytes 0x01 and 0x02 sum to 3, and 3 XOR 0xffff plus 1
            // gives 0xfffd.
            return (ushort)((sum ^ 0xffff) + 1);
        }
    }
}
