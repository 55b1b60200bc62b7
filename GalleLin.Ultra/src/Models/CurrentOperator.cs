using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.Models
{
    /// <summary>
    /// The signed-in operator (GlobalData.Operator): what the login form binds (server, company, name,
    /// password) and, after sign-in, the operator record the server returned.
    /// </summary>
    public class CurrentOperator : Operator
    {
        private string serverUrl = string.Empty;
        private string companyName = string.Empty;
        private string pwd = string.Empty;

        public string ServerUrl
        {
            get { return serverUrl; }
            set { Set(ref serverUrl, value); }
        }

        public string CompanyName
        {
            get { return companyName; }
            set { Set(ref companyName, value); }
        }

        /// <summary>
        /// The password as typed in the login form.
        /// </summary>
        public string Pwd
        {
            get { return pwd; }
            set { Set(ref pwd, value); }
        }

        /// <summary>
        /// Takes the operator record returned at sign-in; the server, company and typed password stay.
        /// </summary>
        public override void Update(BaseClass source)
        {
            if (source is Operator op)
            {
                CommonMapper.ValueTypeMap<Operator, Operator>(op, this);
                Tenants = op.Tenants;
            }
        }
    }
}
