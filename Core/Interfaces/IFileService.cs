/*
 * Opens a file by path as a Stream, lists an owner's attachments of one type, and deletes one
 * attachment. The attach type arrives as a Code, where IFileAttachDAL takes an id.
 */
using System.Collections.ObjectModel;
using System.IO;
using BELTATRO.Core.Codes;
using BELTATRO.Core.Models;

namespace BELTATRO.Core.Interfaces
{
    public interface IFileService
    {
        Stream GetFileByStream(string path);
        ObservableCollection<FileAttach> GetFileAttachList(int ownerID, string ownerType, Code fileAttachType);
        void DeleteFileAttach(FileAttach fileAttach);
    }
}
