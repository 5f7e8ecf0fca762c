/*
 * Request DTO for the VerlaengereLizenz route, pairing an Email with a Lizenzcode; the reply is a
 * string.
 */
namespace ClientDataAcess.Requests
{
    using ServiceStack;

    [Route("/schueler/VerlaengereLizenz")]
    public class VerlaengereLizenzRequest : IReturn<string>
    {
        public string Email { get; set; }

        public string Lizenzcode { get; set; }
    }
}
