/*
 * Request DTO for /schueler returning one Schueler, sending only an Email.
 */
using ServiceStack;

namespace ClientDataAcess.Requests
{
    [Route("/schueler")]
    public class GetSchueler : IReturn<Schueler>
    {
    
        public string Email { get; set; }
    }
}
