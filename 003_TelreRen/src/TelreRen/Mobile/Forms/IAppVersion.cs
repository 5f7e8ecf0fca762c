/*
 * Contract that reports the app's version as text and its build number as an integer.
 */
namespace TelreRen.Mobile.Forms
{
    public interface IAppVersion
    {
        string GetVersion();
        int GetBuild();
    }
}
