/*
 * Attached file record: id, name, extension and the path that IFileService.GetFileByStream opens.
 */
using BELTATRO.Core.Classes;

namespace BELTATRO.Core.Models
{
    public class FileAttach : ModelBase
    {
        public int FileAttachID { get; set; }
        public string FileName { get; set; }
        public string Extension { get; set; }
        public string FilePath { get; set; }
    }
}
