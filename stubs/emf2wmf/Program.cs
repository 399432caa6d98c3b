// Stand-in for emf2wmf.exe, the outside converter that WinCCExportManagement starts beside itself.
// Called as emf2wmf "<file.emf>" "<file.wmf>", it reads the EMF's header and writes a placeable WMF
// of the same bounds: a header and the end record. The EMF's other records are not converted.
using System.IO;

namespace emf2wmf
{
    static class Program
    {
        static void Main(string[] args)
        {
            int[] header = new int[22];
            using (BinaryReader reader = new BinaryReader(File.OpenRead(args[0])))
            {
                for (int i = 0; i < header.Length; i++)
                    header[i] = reader.ReadInt32();
            }
            if (header[0] != 1 || header[10] != 0x464D4520)
                throw new InvalidDataException("'" + args[0] + "' is not an EMF file");
            // placeable header: key, bounds (EMF's are inclusive) at 96 units an inch, checksum;
            // then the metafile header (in memory, version 3, 12 words, largest record 3 words) and META_EOF
            ushort[] words = { 0xCDD7, 0x9AC6, 0, (ushort)header[2], (ushort)header[3], (ushort)(header[4] + 1), (ushort)(header[5] + 1), 96, 0, 0, 0,
                1, 9, 0x300, 12, 0, 0, 3, 0, 0,
                3, 0, 0 };
            for (int i = 0; i < 10; i++)
                words[10] ^= words[i];
            using (BinaryWriter writer = new BinaryWriter(File.Create(args[1])))
            {
                foreach (ushort word in words)
                    writer.Write(word);
            }
        }
    }
}
