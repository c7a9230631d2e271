/*
 * Keeps one HTTP answer as a browser would: its status, Location header, HTML and the form fields
 * a browser would post. Get fetches a page. Set changes a field by the end of its name. Post and
 * Click send the fields back to the same URL as an ASP.NET postback and return the answer as a new
 * WebPage. Every answer, redirects and error pages included, has its fields read again, so a chain
 * of calls follows the form's state from one answer to the next.
 */
namespace CYROMEX.Tests.Pages
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// A page of the stand-in host as a browser holds it: its answer and its form's fields, which
    /// it posts back as a browser would.
    /// </summary>
    public class WebPage
    {
        /// <summary>
        /// Reads only name="value" pairs in double quotes; ReadFields depends on it to see type,
        /// name, value, checked and disabled.
        /// </summary>
        private static readonly Regex Attribute = new Regex("([\\w-]+)=\"([^\"]*)\"");

        /// <summary>
        /// The address the page was fetched from; Post and Click send the form back to it.
        /// </summary>
        public Uri Url { get; private set; }

        public int Status { get; private set; }

        /// <summary>
        /// The Location header, which is filled on redirects because Send never follows them.
        /// </summary>
        public string Location { get; private set; }

        public string Html { get; private set; }

        /// <summary>
        /// Field name to value, as the next post will send them; Set edits this map in place.
        /// </summary>
        public Dictionary<string, string> Fields { get; private set; }

        public static WebPage Get(string url)
        {
            return Send(new Uri(url), null);
        }

        /// <summary>
        /// Posts the form back as a postback of the control with the given ID path ("$" between IDs).
        /// </summary>
        public WebPage Post(string idPath)
        {
            // The HTML is decoded first because __doPostBack calls sit entity-encoded in
            // attributes. The pattern allows a backslash before each quote and needs the full
            // control name to end in "$" plus idPath. Group 1 is that full name, sent as
            // __EVENTTARGET. With no match, the target is an empty string.
            Match target = Regex.Match(WebUtility.HtmlDecode(this.Html), "__doPostBack\\(\\\\?'([^'\\\\]*\\$" + Regex.Escape(idPath) + ")\\\\?'");
            return this.Send(target.Groups[1].Value, null);
        }

        /// <summary>
        /// Posts the form back as a click on the submit button with the given ID.
        /// </summary>
        public WebPage Click(string id)
        {
            // An empty event target plus the button's name in the fields is what a click on a
            // submit button posts.
            return this.Send(string.Empty, this.Name(id));
        }

        /// <summary>
        /// The name of the form field whose name ends with the given ID path ("$" between IDs).
        /// </summary>
        public string Name(string idPath)
        {
            // Distinct is needed because radio buttons in one group share a name. The final check
            // keeps only names equal to idPath or ending in "$" + idPath, so a name that merely
            // ends in the same letters is dropped. Single throws when no name, or more than one,
            // is left.
            return Regex.Matches(this.Html, "name=\"([^\"]*" + Regex.Escape(idPath) + ")\"").Cast<Match>().Select(m => m.Groups[1].Value).Distinct().Single(n => n == idPath || n.EndsWith("$" + idPath));
        }

        public void Set(string idPath, string value)
        {
            // Setting a checkbox or radio that is missing from Fields adds it, which checks it for
            // the next post.
            this.Fields[this.Name(idPath)] = value;
        }

        public string Text(string id)
        {
            // Returns the first textarea whose id ends in the given id, decoded and trimmed;
            // returns an empty string when there is none.
            Match match = Regex.Match(this.Html, "<textarea[^>]*id=\"[^\"]*" + id + "\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline);
            return WebUtility.HtmlDecode(match.Groups[1].Value).Trim();
        }

        private WebPage Send(string eventTarget, string button)
        {
            // Works on a copy, so this page keeps its own fields and can be posted again with
            // other changes.
            Dictionary<string, string> fields = new Dictionary<string, string>(this.Fields);
            fields["__EVENTTARGET"] = eventTarget;
            if (button != null)
            {
                // The server only sees which button was clicked through the button's name being
                // present; its value does not matter.
                fields[button] = "x";
            }

            return Send(this.Url, string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
        }

        private static WebPage Send(Uri url, string form)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            // Redirects come back as pages with status 302 and a Location header, so tests can
            // check where they lead.
            request.AllowAutoRedirect = false;
            if (form != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                byte[] body = Encoding.UTF8.GetBytes(form);
                request.GetRequestStream().Write(body, 0, body.Length);
            }

            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException error) when (error.Response != null)
            {
                response = (HttpWebResponse)error.Response;
            }

            using (response)
            {
                WebPage page = new WebPage { Url = url, Status = (int)response.StatusCode, Location = response.Headers["Location"] };
                page.Html = new StreamReader(response.GetResponseStream()).ReadToEnd();
                page.Fields = ReadFields(page.Html);
                return page;
            }
        }

        /// <summary>
        /// The fields a browser posts: enabled inputs but buttons, checked boxes, selected options.
        /// </summary>
        private static Dictionary<string, string> ReadFields(string html)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(html, "<input[^>]*>"))
            {
                Dictionary<string, string> attributes = Attribute.Matches(input.Value).Cast<Match>().ToDictionary(a => a.Groups[1].Value.ToLower(), a => WebUtility.HtmlDecode(a.Groups[2].Value));
                // An input with no type counts as text, as in browsers.
                string type = attributes.ContainsKey("type") ? attributes["type"] : "text";
                if (attributes.ContainsKey("name") && !attributes.ContainsKey("disabled") && type != "submit" && type != "button"
                    && ((type != "checkbox" && type != "radio") || attributes.ContainsKey("checked")))
                {
                    // A checked checkbox with no value posts "on", as a browser does.
                    fields[attributes["name"]] = attributes.ContainsKey("value") ? attributes["value"] : (type == "checkbox" ? "on" : string.Empty);
                }
            }

            foreach (Match select in Regex.Matches(html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // The pattern only sees selected="selected" when it comes straight before value.
                MatchCollection options = Regex.Matches(select.Groups[2].Value, "<option( selected=\"selected\")? value=\"([^\"]*)\"");
                // When no option is selected, the first option is used, which is what a browser
                // posts.
                Match selected = options.Cast<Match>().FirstOrDefault(o => o.Groups[1].Success) ?? options.Cast<Match>().FirstOrDefault();
                // disabled is only looked for in the opening select tag, the text before its first
                // '>'.
                if (selected != null && !select.Value.Substring(0, select.Value.IndexOf('>')).Contains("disabled"))
                {
                    fields[select.Groups[1].Value] = WebUtility.HtmlDecode(selected.Groups[2].Value);
                }
            }

            return fields;
        }
    }
}
