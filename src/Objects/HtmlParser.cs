using System.Linq;
using System.Text.RegularExpressions;

namespace cysaLin.Objects
{
    /// <summary>
    /// Edits a mail's HTML body. Each inserted template sits between two comments that carry its
    /// marker; a body read keeps its templates, which ReplaceTemplate and RemoveTemplate change
    /// whole. The signature banner lives in one element with the id SolvoMexSignatureMarker.
    /// </summary>
    public class HtmlParser
    {
        private const string SignatureMarker = "SolvoMexSignatureMarker";
        private const string SignatureQuote = "#_SolvoMexSignatureQuote#";
        private const int DefaultTemplateMarker = 0;

        private static readonly Regex TemplateBlock = new Regex(@"<!--SolvoMexTemplate:(\d+):start-->.*?<!--SolvoMexTemplate:\1:end-->", RegexOptions.Singleline);
        private static readonly Regex Signature = new Regex("(<div id=\"" + SignatureMarker + "\"[^>]*>)(.*?)(</div><!--/" + SignatureMarker + "-->)", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        private static readonly Regex BodyEnd = new Regex("</body>", RegexOptions.IgnoreCase);
        private static readonly Regex BodyStart = new Regex("<body[^>]*>", RegexOptions.IgnoreCase);

        /// <summary>
        /// The last marker handed out.
        /// </summary>
        private static int uniqueTemplateMarker = DefaultTemplateMarker;

        private string source;

        public HtmlParser(string source)
        {
            this.Source = source;
        }

        /// <summary>
        /// The body as edited so far; setting it reads a new body.
        /// </summary>
        public string Source
        {
            get { return this.source; }
            set { this.source = value ?? string.Empty; }
        }

        public string GetSource()
        {
            return this.source;
        }

        public static void SetUniqueTemplateMarkerToDefault()
        {
            uniqueTemplateMarker = DefaultTemplateMarker;
        }

        /// <summary>
        /// Inserts the template after those already in the body and above the signature (at the
        /// top of a reply), and answers its marker: the next one after the highest in this body.
        /// </summary>
        public int InsertTemplate(string html, bool isNewsLetter, bool isReply, bool atCursor)
        {
            Match[] markers = TemplateBlock.Matches(this.source).Cast<Match>().ToArray();
            int marker = markers.Select(m => int.Parse(m.Groups[1].Value)).DefaultIfEmpty(DefaultTemplateMarker).Max() + 1;
            uniqueTemplateMarker = marker;
            string block = Wrap(marker, html);
            Match signature = Signature.Match(this.source);
            Match last = markers.LastOrDefault();
            if (last != null)
            {
                this.source = this.source.Insert(last.Index + last.Length, block);
            }
            else if (isReply)
            {
                this.InsertAtTop(block);
            }
            else if (signature.Success)
            {
                this.source = this.source.Insert(signature.Index, block);
            }
            else
            {
                this.InsertAtEnd(block);
            }
            return marker;
        }

        /// <summary>
        /// Puts the HTML in the place of the marker's template.
        /// </summary>
        public void ReplaceTemplate(int marker, string html)
        {
            this.ReplaceBlock(marker, Wrap(marker, html));
        }

        /// <summary>
        /// Takes the marker's template out of the body; false when the body does not have it.
        /// </summary>
        public bool RemoveTemplate(int marker)
        {
            return this.ReplaceBlock(marker, string.Empty);
        }

        /// <summary>
        /// Adds the place of the signature: at the end of a new mail, at the top of a reply (with
        /// the quote placeholder). A body that has one keeps it.
        /// </summary>
        public void AddSignatureMarker(bool isSignatureActive, bool isReply)
        {
            if (Signature.IsMatch(this.source))
            {
                return;
            }
            string marker = "<div id=\"" + SignatureMarker + "\">" + (isReply ? SignatureQuote : string.Empty) + "</div><!--/" + SignatureMarker + "-->";
            if (isReply)
            {
                this.InsertAtTop(marker);
            }
            else
            {
                this.InsertAtEnd(marker);
            }
        }

        public void InsertNewSignature(string html)
        {
            this.source = Signature.Replace(this.source, m => m.Groups[1].Value + html + m.Groups[3].Value, 1);
        }

        /// <summary>
        /// Puts the signature of a reply before the quote placeholder.
        /// </summary>
        public void InsertSignatureQuote(string html)
        {
            this.source = Signature.Replace(this.source, m => m.Groups[1].Value + html + SignatureQuote + m.Groups[3].Value, 1);
        }

        /// <summary>
        /// Empties the signature's place, which stays for the next one; false when the body has
        /// no signature.
        /// </summary>
        public bool RemoveSignature(bool isReply)
        {
            Match signature = Signature.Match(this.source);
            if (!signature.Success || signature.Groups[2].Value.Replace(SignatureQuote, string.Empty).Length == 0)
            {
                return false;
            }
            this.source = this.source.Remove(signature.Groups[2].Index, signature.Groups[2].Length)
                .Insert(signature.Groups[2].Index, isReply ? SignatureQuote : string.Empty);
            return true;
        }

        private bool ReplaceBlock(int marker, string replacement)
        {
            bool found = false;
            this.source = TemplateBlock.Replace(this.source, m =>
            {
                if (m.Groups[1].Value != marker.ToString())
                {
                    return m.Value;
                }
                found = true;
                return replacement;
            });
            return found;
        }

        private static string Wrap(int marker, string html)
        {
            return "<!--SolvoMexTemplate:" + marker + ":start-->" + html + "<!--SolvoMexTemplate:" + marker + ":end-->";
        }

        private void InsertAtEnd(string html)
        {
            Match end = BodyEnd.Match(this.source);
            this.source = end.Success ? this.source.Insert(end.Index, html) : this.source + html;
        }

        private void InsertAtTop(string html)
        {
            Match start = BodyStart.Match(this.source);
            this.source = start.Success ? this.source.Insert(start.Index + start.Length, html) : html + this.source;
        }
    }
}
