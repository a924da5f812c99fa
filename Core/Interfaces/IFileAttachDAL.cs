using System.Data;

namespace BELTATRO.Core.Interfaces
{
    public interface IFileAttachDAL
    {
        /// <summary>The owner's files of the attach type, oldest first.</summary>
        DataTable GetFileAttachList(int ownerID, string ownerType, int fileAttachTypeID);
        void DeleteFileAttach(int fileAttachID);
    }
}
