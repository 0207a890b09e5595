using System.Collections;
using System.Collections.Generic;

namespace cysaLin.Objects
{
    /// <summary>
    /// The templates inserted into one mail, in insertion order, found by session id.
    /// </summary>
    public class TemplateCollection : IEnumerable<Template>
    {
        private readonly List<Template> templates = new List<Template>();

        public int Count
        {
            get { return templates.Count; }
        }

        public Template this[int index]
        {
            get { return templates[index]; }
        }

        public bool ContainsKey(string session_ID)
        {
            return GetByKey(session_ID) != null;
        }

        public Template GetByKey(string session_ID)
        {
            // First match in insertion order, or null; Add does not block a second template for
            // the same session.
            return templates.Find(t => t.Session_ID == session_ID);
        }

        public void Add(Template template)
        {
            templates.Add(template);
        }

        public void Remove(Template template)
        {
            // Removes the first equal entry only; nothing happens when it is not there.
            templates.Remove(template);
        }

        public IEnumerator<Template> GetEnumerator()
        {
            return templates.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
