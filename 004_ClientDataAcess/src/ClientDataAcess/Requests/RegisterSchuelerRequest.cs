/*
 * Request DTO for the RegisterSchueler route; its six string properties are each null unless set
 * before sending, and the server answers with a string.
 */
namespace ClientDataAcess.Requests
{
    using ServiceStack;

    [Route("/Schueler/RegisterSchueler")]
    public class RegisterSchuelerRequest : IReturn<string>
    {
        public string Email { get; set; }

        public string Vorname { get; set; }

        public string Name { get; set; }

        public string Kennwort { get; set; }

        public string Code { get; set; }

        public string Fahrschulcode { get; set; }
    }
}
