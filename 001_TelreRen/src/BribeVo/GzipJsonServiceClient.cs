/*
 * Sends ServiceStack JSON requests with a gzip-compressed body. Both constructors set the
 * Content-Encoding header, and SerializeToStream compresses whatever the base serializer writes,
 * so the header and the body agree.
 */
using ServiceStack;
using ServiceStack.Web;
using System.IO.Compression;
using System.IO;

namespace BribeVo
{
    public class GzipJsonServiceClient : JsonServiceClient
    {
        public GzipJsonServiceClient (string baseUri)
            : base (baseUri)
        {
            this.Headers.Add ("Content-Encoding", "gzip");
        }

        public GzipJsonServiceClient (string syncReplyBaseUri, string asyncOneWayBaseUri)
            : base (syncReplyBaseUri, asyncOneWayBaseUri)
        {
            this.Headers.Add ("Content-Encoding", "gzip");
        }

        public override void SerializeToStream (IRequest requestContext, object request, System.IO.Stream stream)
        {
            // The JSON is first written to a memory buffer and then compressed into the request
            // stream. Disposing the GZipStream writes the gzip trailer and also closes the request
            // stream.
            using (var ms = new System.IO.MemoryStream ()) {
                base.SerializeToStream (requestContext, request, ms);

                using (var gz = new System.IO.Compression.GZipStream (stream, System.IO.Compression.CompressionMode.Compress)) {
                    var buffer = ms.ToArray ();
                    gz.Write (buffer, 0, buffer.Length);
                }
            }
        }
    }
}
