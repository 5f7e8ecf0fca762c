/*
 * ServiceStack request DTO for the AutoLogout route, carrying one Email; typed clients receive a
 * string.
 */
namespace ClientDataAcess.Requests
{
    using ServiceStack;

    [Route("/schueler/AutoLogout")]
    public class AutoLogoutRequest : IReturn<string>
    {
        public string Email { get; set; }
    }
}
