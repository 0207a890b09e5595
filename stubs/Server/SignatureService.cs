// Stand-in for the vendor's ReturnSignature (signature) web service, written for this project:
// the signed-in user's signature banners and the banner the user last chose.
using System.Linq;
using cysaLin.ServerStandIn;

namespace cysaLin.SignatureService
{
    public class SignatureSession
    {
        public int SessionID { get; set; }
        public int ParentCompanyID { get; set; }
        public string ParamType { get; set; }
    }

    public class UserSignature
    {
        public int SignatureId { get; set; }
        public string SignatureName { get; set; }
        /// <summary>The banner's HTML; "[SIGN_&lt;SessionID&gt;]" marks the link of its first session.</summary>
        public string SignatureText { get; set; }
        public SignatureSession[] Sessions { get; set; }
    }

    public class ReturnSignature : ServiceProxy
    {
        /// <summary>The HTML of the user's signature; "" when the user has none.</summary>
        public string GetHtmlSignature(int loginSessionId)
        {
            return ServerData.ForUser(loginSessionId, (d, u) =>
            {
                UserSignature s = Signature(d, u, u.DefaultSignature);
                return s == null ? "" : s.SignatureText;
            });
        }

        public UserSignature GetSignatureByUserSession(int loginSessionId)
        {
            return ServerData.ForUser(loginSessionId, (d, u) => Signature(d, u, u.DefaultSignature));
        }

        public UserSignature[] GetAllHtmlSignatureByUserId(int loginSessionId)
        {
            return ServerData.ForUser(loginSessionId, (d, u) => d.Signatures.Where(s => s.User == u.Id).Select(s => Signature(d, u, s.Id)).ToArray());
        }

        /// <summary>The banner the user chose last; null when none was chosen.</summary>
        public UserSignature GetUserLastSelectedSignature(int loginSessionId)
        {
            return ServerData.ForUser(loginSessionId, (d, u) => Signature(d, u, u.LastSelectedSignature));
        }

        /// <summary>Records the choice; false for a banner that is not the user's.</summary>
        public bool SaveUserLastSelectedSignature(int loginSessionId, int signatureId)
        {
            return ServerData.ForUser(loginSessionId, (d, u) =>
            {
                if (Signature(d, u, signatureId) == null) return false;
                u.LastSelectedSignature = signatureId;
                return true;
            }, true);
        }

        public bool IsUserHasMultipleSignatures(int loginSessionId)
        {
            return ServerData.ForUser(loginSessionId, (d, u) => d.Signatures.Count(s => s.User == u.Id) > 1);
        }

        private static UserSignature Signature(ServerDataSet d, UserRecord u, int signatureId)
        {
            SignatureRecord s = d.Signatures.FirstOrDefault(x => x.Id == signatureId && x.User == u.Id);
            return s == null ? null : new UserSignature
            {
                SignatureId = s.Id,
                SignatureName = s.Name,
                SignatureText = s.Text,
                Sessions = s.Sessions.Select(x => new SignatureSession { SessionID = x.Id, ParentCompanyID = x.Company, ParamType = x.Type }).ToArray()
            };
        }
    }
}
