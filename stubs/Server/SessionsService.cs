// Stand-in for the vendor's SessionsService web service (and its second proxy in
// cysaLin.net.solvomex.www), written for this project: the content sessions, their HTML
// templates and the content categories of the signed-in user's company and of the vendors a
// reseller resells.
using System.Collections.Generic;
using System.Linq;
using cysaLin.ServerStandIn;

namespace cysaLin.SessionsService
{
    public class SessionTransport
    {
        /// <summary>"T=N" or "T=N_type": T the 1-based session type, N the session number.</summary>
        public string Session_ID { get; set; }
        public string Title { get; set; }
        public string Session_Code { get; set; }
        public string contentCategoryID { get; set; }
        public string optionOrder { get; set; }
    }

    public class SessionTransportForReseller : SessionTransport
    {
        public string VendorPCID { get; set; }
        public string VendorName { get; set; }
        public string Reseller_ID { get; set; }
    }

    public class SessionTransPortForManualReseller : SessionTransport
    {
        /// <summary>The owning company's id; "", "-1" or "0" for the user's own company.</summary>
        public string OwnerPCID { get; set; }
        public string OwnerName { get; set; }
    }

    public class ContentCategory
    {
        public int ContentCategory_ID { get; set; }
        public int Option_ID { get; set; }
        public int ParentCompany_ID { get; set; }
        public string ContentCategoryName { get; set; }

        public override string ToString()
        {
            return ContentCategoryName;
        }
    }

    public class GroupContentCategory
    {
        public int GroupCategoryId { get; set; }
        public string GroupCategoryName { get; set; }
        public ContentCategory[] ContentCategories { get; set; }
    }

    public class SessionsService : ServiceProxy
    {
        /// <summary>The sessions of the user's own company.</summary>
        public SessionTransport[] GetAllSessionsForSolvoMex(int loginSessionId)
        {
            return ServerData.ForUser(loginSessionId, (d, u) => d.Sessions.Where(s => s.Company == u.ParentCompany)
                .Select(s => Fill(new SessionTransport(), s)).ToArray());
        }

        /// <summary>A reseller's vendor sessions; empty for other accounts.</summary>
        public SessionTransportForReseller[] GetAllResellerSessionsForSolvoMex(int loginSessionId)
        {
            return ServerData.ForUser(loginSessionId, (d, u) =>
            {
                List<int> vendors = u.Reseller ? ServerData.Ids(u.Vendors) : new List<int>();
                return d.Sessions.Where(s => vendors.Contains(s.Company)).Select(s => Fill(new SessionTransportForReseller
                {
                    VendorPCID = s.Company.ToString(),
                    VendorName = d.CompanyName(s.Company),
                    Reseller_ID = u.ResellerId.ToString()
                }, s)).ToArray();
            });
        }

        /// <summary>A manual reseller's own sessions and those of the companies it resells; empty for other accounts.</summary>
        public SessionTransPortForManualReseller[] GetAllManualResellerSessionsForSolvoMex(int loginSessionId)
        {
            return ServerData.ForUser(loginSessionId, (d, u) =>
            {
                List<int> companies = u.ManualReseller ? d.CompaniesOf(u) : new List<int>();
                return d.Sessions.Where(s => companies.Contains(s.Company)).Select(s => Fill(new SessionTransPortForManualReseller
                {
                    OwnerPCID = s.Company == u.ParentCompany ? s.OwnMark : s.Company.ToString(),
                    OwnerName = d.CompanyName(s.Company)
                }, s)).ToArray();
            });
        }

        /// <summary>The HTML of a session the user may use; null for any other.</summary>
        public string GetSessionTemplate(int loginSessionId, int sessionNumber)
        {
            return ServerData.ForUser(loginSessionId, (d, u) =>
            {
                TemplateRecord t = d.Templates.FirstOrDefault(x => x.Number == sessionNumber);
                return t == null || d.VisibleSession(u, sessionNumber) == null ? null : t.Html;
            });
        }

        public ContentCategory[] GetAllCategories(int loginSessionId)
        {
            return ServerData.ForUser(loginSessionId, (d, u) => d.Categories.Where(c => d.CompaniesOf(u).Contains(c.Company))
                .Select(Category).ToArray());
        }

        public bool IsGroupCategoryActive(int loginSessionId)
        {
            return ServerData.ForUser(loginSessionId, (d, u) => d.Companies.Any(c => c.Id == u.ParentCompany && c.GroupCategories));
        }

        public GroupContentCategory[] GetAllGroupCategories(int loginSessionId)
        {
            return ServerData.ForUser(loginSessionId, (d, u) => d.GroupCategories.Where(g => d.CompaniesOf(u).Contains(g.Company))
                .Select(g => new GroupContentCategory
                {
                    GroupCategoryId = g.Id,
                    GroupCategoryName = g.Name,
                    ContentCategories = ServerData.Ids(g.Categories).Select(id => d.Categories.FirstOrDefault(c => c.Id == id))
                        .Where(c => c != null).Select(Category).ToArray()
                }).ToArray());
        }

        private static T Fill<T>(T t, SessionRecord s) where T : SessionTransport
        {
            t.Session_ID = s.Id;
            t.Title = s.Title;
            t.Session_Code = s.Code;
            t.contentCategoryID = s.Category.ToString();
            t.optionOrder = s.Order.ToString();
            return t;
        }

        private static ContentCategory Category(CategoryRecord c)
        {
            return new ContentCategory { ContentCategory_ID = c.Id, Option_ID = c.Option, ParentCompany_ID = c.Company, ContentCategoryName = c.Name };
        }
    }
}

namespace cysaLin.net.solvomex.www
{
    public class SessionInternalDetails
    {
        public int session_id { get; set; }
        public string Title { get; set; }
        public string Session_Code { get; set; }
        public int ParentCompany_ID { get; set; }
    }

    public class SessionsService : ServiceProxy
    {
        /// <summary>Details of the listed sessions ("45,46", "_type" and "#company" parts ignored) the user may use.</summary>
        public SessionInternalDetails[] GetMultipleSessionsInternalDetails(int loginSessionId, string sessionIds)
        {
            var numbers = new List<int>();
            foreach (string part in (sessionIds ?? "").Split(','))
            {
                int n;
                if (int.TryParse(part.Split('_')[0].Split('#')[0].Trim(), out n) && !numbers.Contains(n)) numbers.Add(n);
            }
            return ServerData.ForUser(loginSessionId, (d, u) => numbers.Select(n => d.VisibleSession(u, n)).Where(s => s != null)
                .Select(s => new SessionInternalDetails { session_id = s.Number, Title = s.Title, Session_Code = s.Code, ParentCompany_ID = s.Company })
                .ToArray());
        }
    }
}
