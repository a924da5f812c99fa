// Stand-in for the FastReport renderer, which no registry here serves: only the members the program
// calls. A report renders no content; its export writes the pages as blank images.
using System.IO;
using FastReport.Export;

namespace FastReport
{
    public class Report
    {
        public void Export(ExportBase export, string fileName)
        {
            // Nothing here prepares pages, so the export holds one blank page.
            using (var stream = File.Create(fileName))
                export.Write(stream, 1);
        }
    }
}

namespace FastReport.Export
{
    public abstract class ExportBase
    {
        internal abstract void Write(Stream stream, int pageCount);
    }
}

namespace FastReport.Export.Image
{
    public enum ImageExportFormat
    {
        Bmp,
        Png,
        Jpeg,
        Gif,
        Tiff,
        Metafile
    }

    public class ImageExport : ExportBase
    {
        private const int Width = 595, Height = 842; // an A4 page at 72 dpi

        public ImageExportFormat ImageFormat { get; set; }

        public bool SeparateFiles { get; set; }

        /// <summary>Writes every page as a blank 8-bit grey page of one multi-page TIFF file.</summary>
        internal override void Write(Stream stream, int pageCount)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(new byte[] { (byte)'I', (byte)'I', 42, 0 });
            writer.Write(8u);
            var pixels = new byte[Width * Height];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = 0xFF;
            var tags = new (ushort Tag, uint Value)[]
            {
                (256, Width), (257, Height), (258, 8), (259, 1), (262, 1),
                (273, 0), (277, 1), (278, Height), (279, (uint)pixels.Length)
            };
            for (int page = 0; page < pageCount; page++)
            {
                uint ifdSize = 2 + (uint)tags.Length * 12 + 4;
                uint dataOffset = (uint)stream.Position + ifdSize;
                uint next = page + 1 < pageCount ? dataOffset + (uint)pixels.Length : 0;
                writer.Write((ushort)tags.Length);
                foreach (var (tag, value) in tags)
                {
                    writer.Write(tag);
                    writer.Write((ushort)4); // LONG
                    writer.Write(1u);
                    writer.Write(tag == 273 ? dataOffset : value);
                }
                writer.Write(next);
                writer.Write(pixels);
            }
            writer.Flush();
        }
    }
}
