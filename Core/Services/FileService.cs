using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Interfaces;
using BELTATRO.Core.Models;

namespace BELTATRO.Core.Services
{
    /// <summary>
    /// Attached files: a file_attach row per file, the file itself stored as {FileAttachID}_{FileName}{Extension} in
    /// FilesFolder (the Shell sets it from App.config's FilesFolder).
    /// </summary>
    public class FileService : IFileService
    {
        private readonly IFileAttachDAL _fileAttachDAL;

        public static string FilesFolder { get; set; }

        public FileService(IFileAttachDAL fileAttachDAL)
        {
            _fileAttachDAL = fileAttachDAL;
        }

        public ObservableCollection<FileAttach> GetFileAttachList(int ownerID, string ownerType, Code fileAttachType)
        {
            ObservableCollection<FileAttach> list = new ObservableCollection<FileAttach>();
            foreach (DataRow dr in _fileAttachDAL.GetFileAttachList(ownerID, ownerType, fileAttachType.CodeID).Rows)
            {
                list.Add(new FileAttach
                {
                    FileAttachID = dr.Field<int>("file_attach_id"),
                    FileName = dr.Field<string>("file_name"),
                    Extension = dr.Field<string>("extension"),
                    FilePath = FilesFolder
                });
            }
            return list;
        }

        /// <summary>The file's bytes in memory, so that the file is not held open while an image shows it.</summary>
        public Stream GetFileByStream(string path)
        {
            return new MemoryStream(File.ReadAllBytes(path));
        }

        /// <summary>Removes the row and the stored file.</summary>
        public void DeleteFileAttach(FileAttach fileAttach)
        {
            _fileAttachDAL.DeleteFileAttach(fileAttach.FileAttachID);
            File.Delete(Path.Combine(fileAttach.FilePath, fileAttach.FileAttachID + "_" + fileAttach.FileName + fileAttach.Extension));
        }
    }
}
