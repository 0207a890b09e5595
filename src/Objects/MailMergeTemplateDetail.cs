/*
 * Holds a newsletter template's id, marker, title and preview HTML as public fields.
 */
namespace cysaLin.Objects
{
  public class MailMergeTemplateDetail
  {
    public int NewsLetterId;
    public int TemplateMarker;
    public string Title;
    public string PreviewHTML;

    public MailMergeTemplateDetail()
    {

    }
  }
}
