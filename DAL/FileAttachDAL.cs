/*
 * Lists and deletes attached file records for an owner, identified by owner id, owner type and
 * attachment type.
 */
using System.Data;
using BELTATRO.Core.Interfaces;
using BELTATRO.DAL.Service;

namespace BELTATRO.DAL
{
    public class FileAttachDAL : DataAccess, IFileAttachDAL
    {
        public DataTable GetFileAttachList(int ownerID, string ownerType, int fileAttachTypeID)
        {
            // All three keys must match, and the rows are ordered by file_attach_id.
            return GetDataTable(@"SELECT f.file_attach_id, f.file_name, f.extension FROM file_attach f
                WHERE f.owner_id = @ownerID AND f.owner_type = @ownerType AND f.file_attach_type_id = @typeID ORDER BY f.file_attach_id",
                "ownerID", ownerID, "ownerType", ownerType, "typeID", fileAttachTypeID);
        }

        public void DeleteFileAttach(int fileAttachID)
        {
            // Deletes the row outright.
            ExecuteNonQuery("DELETE FROM file_attach WHERE file_attach_id = @id", "id", fileAttachID);
        }
    }
}
