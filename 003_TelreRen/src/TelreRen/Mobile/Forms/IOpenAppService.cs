/*
 * Asynchronous contract that checks whether a URI string can be launched and launches it, each
 * returning a bool.
 */
using System.Threading.Tasks;

namespace TelreRen.Mobile.Forms
{
    public interface IOpenAppService
    {
        Task<bool> Launch(string stringUri);
        Task<bool> CanLaunch(string stringUri);
    }
}
