// Stand-in for PCLStorage and Plugin.EmbeddedResource: folders and files under the data folder, through System.IO.
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms.Stubs;

namespace PCLStorage
{
    public enum ExistenceCheckResult { NotFound, FileExists, FolderExists }
    public enum CreationCollisionOption { ReplaceExisting, OpenIfExists }
    public enum FileAccess { Read, ReadAndWrite }

    public interface IFile { string Path { get; } Task<Stream> OpenAsync(FileAccess access); Task DeleteAsync(); }
    public interface IFolder
    {
        string Path { get; }
        Task<ExistenceCheckResult> CheckExistsAsync(string name);
        Task<IFolder> GetFolderAsync(string name);
        Task<IFile> GetFileAsync(string name);
        Task<IFolder> CreateFolderAsync(string name, CreationCollisionOption option);
        Task<IFile> CreateFileAsync(string name, CreationCollisionOption option);
        Task DeleteAsync();
    }

    class DiskFile : IFile
    {
        public DiskFile(string p) { Path = p; }
        public string Path { get; }
        public Task<Stream> OpenAsync(FileAccess access) => Task.FromResult<Stream>(access == FileAccess.Read ? File.OpenRead(Path) : File.Open(Path, FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite));
        public Task DeleteAsync() { File.Delete(Path); return Task.CompletedTask; }
    }

    class DiskFolder : IFolder
    {
        public DiskFolder(string p) { Path = p; }
        public string Path { get; }
        string Sub(string name) => System.IO.Path.Combine(Path, name);
        public Task<ExistenceCheckResult> CheckExistsAsync(string name) => Task.FromResult(
            File.Exists(Sub(name)) ? ExistenceCheckResult.FileExists : Directory.Exists(Sub(name)) ? ExistenceCheckResult.FolderExists : ExistenceCheckResult.NotFound);
        public Task<IFolder> GetFolderAsync(string name) =>
            Directory.Exists(Sub(name)) ? Task.FromResult<IFolder>(new DiskFolder(Sub(name))) : throw new DirectoryNotFoundException(Sub(name));
        public Task<IFile> GetFileAsync(string name) =>
            File.Exists(Sub(name)) ? Task.FromResult<IFile>(new DiskFile(Sub(name))) : throw new FileNotFoundException(Sub(name));
        public Task<IFolder> CreateFolderAsync(string name, CreationCollisionOption option)
        {
            if (option == CreationCollisionOption.ReplaceExisting && Directory.Exists(Sub(name))) Directory.Delete(Sub(name), true);
            return Task.FromResult<IFolder>(new DiskFolder(Directory.CreateDirectory(Sub(name)).FullName));
        }
        public Task<IFile> CreateFileAsync(string name, CreationCollisionOption option)
        {
            if (option != CreationCollisionOption.OpenIfExists || !File.Exists(Sub(name))) File.WriteAllBytes(Sub(name), new byte[0]);
            return Task.FromResult<IFile>(new DiskFile(Sub(name)));
        }
        public Task DeleteAsync() { Directory.Delete(Path, true); return Task.CompletedTask; }
    }

    public class FileSystem
    {
        public static FileSystem Current { get; } = new FileSystem();
        public IFolder LocalStorage => new DiskFolder(DataFolder.Ensure());
    }
}

namespace Plugin.EmbeddedResource
{
    using PCLStorage;

    public class ResourceWriter
    {
        readonly Assembly assembly;
        public ResourceWriter(Assembly assembly) { this.assembly = assembly; }

        /// <summary>Copies the manifest resource named like the path ('/' as '.') into the folder.</summary>
        public async Task WriteFile(string resourcePath, string folder, CreationCollisionOption option)
        {
            string suffix = "." + resourcePath.Replace('/', '.');
            string name = assembly.GetManifestResourceNames().Single(n => n == resourcePath || n.EndsWith(suffix));
            string target = Path.Combine(folder, Path.GetFileName(resourcePath));
            if (option == CreationCollisionOption.OpenIfExists && File.Exists(target)) return;
            using var s = assembly.GetManifestResourceStream(name);
            using var f = File.Create(target);
            await s.CopyToAsync(f);
        }
    }
}
