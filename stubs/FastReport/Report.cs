// Stand-in for the FastReport renderer, which no registry here serves: only the members the program
// calls. A report renders no content; its export writes one blank page.
using System.IO;
using FastReport.Export;

namespace FastReport
{
    public class Report
    {
        public void Export(ExportBase export, string fileName)
        {
            using (var stream = File.Create(fileName))
                export.Write(stream);
        }
    }
}

namespace FastReport.Export
{
    public abstract class ExportBase
    {
        internal abstract void Write(Stream stream);
    }
}

namespace FastReport.Export.Image
{
    public enum ImageExportFormat
    {
        Tiff
    }

    public class ImageExport : ExportBase
    {
        private const int Width = 595, Height = 842; // an A4 page at 72 dpi

        public ImageExportFormat ImageFormat { get; set; }

        public bool SeparateFiles { get; set; }

        /// <summary>Writes a blank 8-bit grey page as a TIFF file.</summary>
        internal override void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(new byte[] { (byte)'I', (byte)'I', 42, 0 });
            writer.Write(8u);
            var tags = new (ushort Tag, uint Value)[]
            {
                (256, Width), (257, Height), (258, 8), (259, 1), (262, 1),
                (273, 8 + 2 + 9 * 12 + 4), // the pixels follow the header and this directory of 9 tags
                (277, 1), (278, Height), (279, Width * Height)
            };
            writer.Write((ushort)tags.Length);
            foreach (var (tag, value) in tags)
            {
                writer.Write(tag);
                writer.Write((ushort)4); // LONG
                writer.Write(1u);
                writer.Write(value);
            }
            writer.Write(0u);
            var pixels = new byte[Width * Height];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = 0xFF;
            writer.Write(pixels);
            writer.Flush();
        }
    }
}
