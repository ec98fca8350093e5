// Stand-in for ServiceStack.Client's JsonServiceClient (not served here), written from its callers in src/:
// POSTs a request DTO as JSON (ServiceStack.Text), or as a multipart form with a file, to the DTO's POST route.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using ServiceStack.Text;

namespace ServiceStack
{
    public class JsonServiceClient : IDisposable
    {
        private static readonly Regex Placeholder = new Regex(@"\{(?<name>[^}*]+)\*?\}");

        private readonly string baseUrl;

        public JsonServiceClient(string baseUrl)
        {
            this.baseUrl = baseUrl.TrimEnd('/');
        }

        public Action<HttpWebRequest> RequestFilter { get; set; }

        public void Post(IReturnVoid request)
        {
            Send(request, "application/json", Encoding.UTF8.GetBytes(JsonSerializer.SerializeToString(request, request.GetType())));
        }

        public TResponse PostFileWithRequest<TResponse>(FileInfo fileToUpload, object request, string fieldName)
        {
            var boundary = "----" + Guid.NewGuid().ToString("N");
            using (var body = new MemoryStream())
            {
                foreach (var property in request.GetType().GetProperties())
                {
                    var value = property.GetValue(request);
                    if (value != null)
                    {
                        WritePart(body, boundary, $"name=\"{property.Name}\"", Encoding.UTF8.GetBytes(value.ToString()));
                    }
                }

                WritePart(body, boundary, $"name=\"{fieldName}\"; filename=\"{fileToUpload.Name}\"\r\nContent-Type: application/octet-stream",
                    File.ReadAllBytes(fileToUpload.FullName));
                body.Write($"--{boundary}--\r\n");

                var json = Send(request, "multipart/form-data; boundary=" + boundary, body.ToArray());
                return string.IsNullOrEmpty(json) ? default(TResponse) : JsonSerializer.DeserializeFromString<TResponse>(json);
            }
        }

        public void Dispose()
        {
        }

        private static void WritePart(Stream body, string boundary, string disposition, byte[] content)
        {
            body.Write($"--{boundary}\r\nContent-Disposition: form-data; {disposition}\r\n\r\n");
            body.Write(content, 0, content.Length);
            body.Write("\r\n");
        }

        private string Send(object request, string contentType, byte[] body)
        {
            var webRequest = (HttpWebRequest)WebRequest.Create(baseUrl + GetPostPath(request));
            webRequest.Method = "POST";
            webRequest.ContentType = contentType;
            webRequest.Accept = "application/json";
            RequestFilter?.Invoke(webRequest);

            using (var stream = webRequest.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }

            // An error status makes GetResponse throw WebException here, whereas the ServiceStack
            // client raises WebServiceException carrying the server's error details.
            using (var response = webRequest.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        // The [Route] that allows POST and whose placeholders the request fills, the one that fills the most; else the generic reply path.
        private static string GetPostPath(object request)
        {
            var type = request.GetType();
            string GetValue(string name) => type.GetProperties().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
                ?.GetValue(request)?.ToString();

            var route = type.GetCustomAttributes(typeof(RouteAttribute), true).Cast<RouteAttribute>()
                .Where(r => string.IsNullOrEmpty(r.Verbs) || r.Verbs.Split(',').Any(v => v.Trim().Equals("POST", StringComparison.OrdinalIgnoreCase)))
                .Where(r => Placeholder.Matches(r.Path).Cast<Match>().All(m => GetValue(m.Groups["name"].Value) != null))
                .OrderByDescending(r => Placeholder.Matches(r.Path).Count)
                .FirstOrDefault();

            return route == null
                ? "/json/reply/" + type.Name
                : Placeholder.Replace(route.Path, m => Uri.EscapeDataString(GetValue(m.Groups["name"].Value)));
        }
    }
}
