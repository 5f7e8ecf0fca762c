// Stand-in for ServiceStack's Android PCL assembly: its resource ids, which the app's Resource.UpdateIdValues sets.
namespace ServiceStack.Pcl.Android
{
    public partial class Resource
    {
        public partial class String { public static int ApplicationName, Hello; }
    }
}
