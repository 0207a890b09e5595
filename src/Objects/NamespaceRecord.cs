/*
 * Pairs a parent company's id with its name, each exposed through a get/set property over a
 * private field, with no checks on the values.
 */
using Outlook = Microsoft.Office.Interop.Outlook;

namespace cysaLin.Objects
{
  public class NamespaceRecord
  {
    private int parentCompany_ID;
    private string parentCompanyName;

    public NamespaceRecord()
    {

    }

    public int ParentCompany_ID
    {
      get { return parentCompany_ID; }
      set { parentCompany_ID = value; }
    }

    public string ParentCompanyName
    {
      get { return parentCompanyName; }
      set { parentCompanyName = value; }
    }
  }
}
