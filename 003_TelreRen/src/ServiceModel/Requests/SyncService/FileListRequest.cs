/*
 * Request body with one user id, spelled NutzerId rather than NutzerID as in sibling requests.
 */
namespace ServiceModel.Requests.SyncService
{
    public class FileListRequest
    {
        public string NutzerId { get; set; }
    }
}
