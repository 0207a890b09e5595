// Stand-in for the vendor's LoginService web service, written for this project. The licence
// check stays in force: right credentials are always answered as expired (no usable session),
// wrong ones as invalid. Signed-in sessions exist only in the seed data.
using System;
using System.Linq;
using cysaLin.ServerStandIn;

namespace cysaLin.LoginService
{
    public class LoginResult
    {
        public int LoginSession_ID { get; set; }
        public int User_ID { get; set; }
        public int Reseller_ID { get; set; }
        public int ResellerUser_ID { get; set; }
        public int ParentCompany_ID { get; set; }
        public int DefaultPromotion_ID { get; set; }
        public bool IsInternalUser { get; set; }
        public bool IsExpired { get; set; }
        public bool IsInvalid { get; set; }
        public bool IsReseller { get; set; }
        public bool IsManualResellerNS { get; set; }
        public string ParentCompanyName { get; set; }
    }

    public class CompanyTransport
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    public class LoginService : ServiceProxy
    {
        public LoginResult LoginTimeZone(string username, string password, string email, string timeZoneId)
        {
            return SignIn(username, password, email, null);
        }

        /// <summary>An internal user's sign-in for the company picked.</summary>
        public LoginResult AdminLogin(string username, string password, string email, int parentCompanyId)
        {
            return SignIn(username, password, email, parentCompanyId);
        }

        /// <summary>The companies internal users may pick.</summary>
        public CompanyTransport[] GetParentCompanies()
        {
            return ServerData.Use(d => d.Users.Where(u => u.Internal)
                .SelectMany(u => ServerData.Ids(u.Companies)).Distinct()
                .Select(id => new CompanyTransport { ID = id, Name = d.CompanyName(id) }).ToArray(), false);
        }

        private static LoginResult SignIn(string username, string password, string email, int? parentCompanyId)
        {
            return ServerData.Use(d =>
            {
                UserRecord u = d.Users.FirstOrDefault(x =>
                    string.Equals(x.Username, username, StringComparison.OrdinalIgnoreCase)
                    && x.Password == password
                    && string.Equals(x.Email, (email ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
                if (u == null)
                {
                    return new LoginResult { LoginSession_ID = -1, User_ID = -1, ParentCompany_ID = -1, IsInvalid = true, ParentCompanyName = "" };
                }
                // The licence has run out: the account is known, but no session is opened.
                LoginResult result = d.Result(u, -1, parentCompanyId ?? u.ParentCompany);
                result.IsExpired = true;
                return result;
            }, false);
        }
    }
}
