namespace cysaLin.Objects
{
    /// <summary>
    /// A session's template as inserted into a mail: the session, the marker of its place in
    /// the body, its HTML and its title.
    /// </summary>
    public class Template
    {
        public string Session_ID;
        public int TemplateMarker;
        public string PreviewHTML;
        public string Title;
    }
}
