using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace EduPlate.Tests
{
    /// <summary>
    /// Drives the running site as a browser does: keeps cookies, GETs pages and posts them back
    /// with the page's hidden fields (__VIEWSTATE and the rest), __EVENTTARGET and the given fields.
    /// </summary>
    public class Browser
    {
        public static readonly string Root = "http://127.0.0.1:" +
            (System.Environment.GetEnvironmentVariable("EDU_WEB_PORT") ?? "8080") + "/";

        private readonly HttpClient client = new HttpClient(new HttpClientHandler
        {
            CookieContainer = new CookieContainer(),
            AllowAutoRedirect = true
        });

        public Browser()
        {
            client.DefaultRequestHeaders.UserAgent.ParseAdd("Mozilla/5.0 (X11; Linux x86_64) Chrome/120.0 Safari/537.36");
        }

        public string Html { get; private set; } = "";
        public string Url { get; set; } = "";
        /// <summary>The last response's body as it came (a download).</summary>
        public byte[] Bytes { get; private set; } = new byte[0];

        public async Task<string> Get(string path)
        {
            return await Send(new HttpRequestMessage(HttpMethod.Get, Root + path));
        }

        /// <summary>Posts an empty form to a path, as a page's script calls a web method.</summary>
        public async Task<string> Post(string path)
        {
            var res = await client.PostAsync(Root + path, new FormUrlEncodedContent(new Dictionary<string, string>()));
            return await Read(res);
        }

        /// <summary>Posts an XML document to a path, as a page's script posts to a web method; the
        /// page stays the last page.</summary>
        public async Task<string> PostXml(string path, string xml)
        {
            var res = await client.PostAsync(Root + path, new StringContent(xml, System.Text.Encoding.UTF8, "text/xml"));
            return await res.Content.ReadAsStringAsync();
        }

        /// <summary>Posts the last page back to itself.</summary>
        public async Task<string> PostBack(string eventTarget, Dictionary<string, string> fields = null)
        {
            var form = HiddenFields(Html);
            form["__EVENTTARGET"] = eventTarget ?? "";
            form["__EVENTARGUMENT"] = "";
            if (fields != null)
                foreach (var kv in fields) form[kv.Key] = kv.Value;
            return await Send(new HttpRequestMessage(HttpMethod.Post, Url) { Content = new FormUrlEncodedContent(form) });
        }

        /// <summary>Posts the last page back to itself as a form with a file input sends it
        /// (multipart); the file input fileField carries fileName and content, an empty part when
        /// fileName is "".</summary>
        public async Task<string> PostBackFile(string eventTarget, Dictionary<string, string> fields, string fileField,
            string fileName = "", byte[] content = null)
        {
            var form = HiddenFields(Html);
            form["__EVENTTARGET"] = eventTarget ?? "";
            form["__EVENTARGUMENT"] = "";
            if (fields != null)
                foreach (var kv in fields) form[kv.Key] = kv.Value;
            var body = new MultipartFormDataContent();
            foreach (var kv in form)
            {
                var part = new StringContent(kv.Value);
                part.Headers.ContentType = null;
                body.Add(part, "\"" + kv.Key + "\"");
            }
            var file = new ByteArrayContent(content ?? new byte[0]);
            file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
            body.Add(file, "\"" + fileField + "\"", "\"" + fileName + "\"");
            return await Send(new HttpRequestMessage(HttpMethod.Post, Url) { Content = body });
        }

        /// <summary>Signs in through Login.aspx and returns the page that follows.</summary>
        public async Task<string> SignIn(string loginID, string password)
        {
            await Get("Login.aspx");
            return await PostBack(null, new Dictionary<string, string>
            {
                ["tbLoginID"] = loginID, ["tbPassWord"] = password, ["btnLogin"] = "登录"
            });
        }

        /// <summary>Sends the page it comes from as the Referer, as a browser does (kept through redirects).</summary>
        private async Task<string> Send(HttpRequestMessage req)
        {
            if (Url.Length > 0) req.Headers.Referrer = new System.Uri(Url);
            return await Read(await client.SendAsync(req));
        }

        private async Task<string> Read(HttpResponseMessage res)
        {
            Url = res.RequestMessage.RequestUri.ToString();
            Html = await res.Content.ReadAsStringAsync();
            Bytes = await res.Content.ReadAsByteArrayAsync();
            return Html;
        }

        /// <summary>The postback target of the link with this id in the grid row that shows rowText.</summary>
        public string RowTarget(string rowText, string linkId)
        {
            foreach (Match row in Regex.Matches(Html, "<tr[^>]*>.*?</tr>", RegexOptions.Singleline))
            {
                if (!row.Value.Contains(rowText)) continue;
                var m = Regex.Match(row.Value, "__doPostBack\\(&#39;([^&]*\\$" + linkId + ")&#39;");
                if (m.Success) return m.Groups[1].Value;
            }
            throw new System.InvalidOperationException(linkId + " not found in the row of " + rowText);
        }

        public static Dictionary<string, string> HiddenFields(string html)
        {
            var d = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(html, "<input[^>]*type=\"hidden\"[^>]*>", RegexOptions.IgnoreCase))
            {
                var name = Regex.Match(m.Value, "name=\"([^\"]*)\"").Groups[1].Value;
                var value = Regex.Match(m.Value, "value=\"([^\"]*)\"").Groups[1].Value;
                if (name.Length > 0) d[name] = WebUtility.HtmlDecode(value);
            }
            return d;
        }
    }
}
