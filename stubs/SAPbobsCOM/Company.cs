// Stand-in for the SAP Business One DI API (see README, "Host stand-ins").
using System;
using System.Data;

namespace SAPbobsCOM
{
    public interface ICompany
    {
        string GetContextCookie();
    }

    /// <summary>A DI API connection to one <see cref="SboDatabase"/>.</summary>
    public class Company : ICompany
    {
        private static int cookieCounter;
        private string cookie;
        private DataSet snapshot;
        private int lastErrCode;
        private string lastErrMsg = "";

        public string CompanyDB { get; set; }
        public string Server { get; set; }
        public string UserName { get; set; }
        public string DbUserName { get; set; }
        public bool UseTrusted { get; set; }
        public BoDataServerTypes DbServerType { get; set; } = BoDataServerTypes.dst_MSSQL2008;
        public bool Connected { get; private set; }
        public int Version { get; set; }
        public string CompanyName { get { return Connected ? (string)Database.Data.Tables["OADM"].Rows[0]["CompnyName"] : ""; } }
        public bool InTransaction { get { return snapshot != null; } }

        /// <summary>The connected database (null when not connected).</summary>
        internal SboDatabase Database { get; private set; }

        #region connection

        public int Connect()
        {
            // Connects to an in-memory database found by CompanyDB alone, and Server, UserName,
            // DbUserName, UseTrusted and DbServerType are ignored, unlike the DI API, which uses
            // them to reach and log into the server.
            SboDatabase db = SboDatabase.Find(CompanyDB);
            if (db == null) return Fail(-111, "Connection to the company database '" + CompanyDB + "' has failed");
            Database = db;
            Connected = true;
            return 0;
        }

        public void Disconnect()
        {
            // Dropping the snapshot keeps an open transaction's changes, whereas a database
            // connection closed mid-transaction rolls them back.
            snapshot = null;
            Connected = false;
            Database = null;
        }

        public string GetContextCookie()
        {
            cookie = "COOKIE" + System.Threading.Interlocked.Increment(ref cookieCounter);
            return cookie;
        }

        /// <summary>Takes the UI client's connection context "cookie;companyDB;userName".</summary>
        public int SetSboLoginContext(string context)
        {
            string[] parts = (context ?? "").Split(';');
            if (parts.Length != 3 || parts[1] == "") return Fail(-8037, "Invalid connection context");
            if (cookie == null || parts[0] != cookie) return Fail(-8037, "Invalid connection context cookie");
            CompanyDB = parts[1];
            UserName = parts[2];
            return 0;
        }

        #endregion

        #region errors

        public void GetLastError(out int errCode, out string errMsg)
        {
            errCode = lastErrCode;
            errMsg = lastErrMsg;
        }

        /// <summary>Records a failure of this company or one of its DI objects and returns the code.</summary>
        internal int Fail(int code, string msg)
        {
            lastErrCode = code;
            lastErrMsg = msg;
            return code;
        }

        internal SboDatabase Db()
        {
            if (!Connected) throw new Exception("You are not connected to a company");
            return Database;
        }

        #endregion

        #region objects

        public object GetBusinessObject(BoObjectTypes type)
        {
            Db();
            // Only these four object types exist here and any other throws, while the DI API
            // offers many more business objects.
            switch (type)
            {
                case BoObjectTypes.oUserTables: return new UserTablesMD(this);
                case BoObjectTypes.oUserFields: return new UserFieldsMD(this);
                case BoObjectTypes.oUserObjectsMD: return new UserObjectsMD(this);
                case BoObjectTypes.BoRecordset: return new Recordset(this);
            }
            throw new Exception("Object type " + type + " is not supported");
        }

        public UserTables UserTables { get { Db(); return new UserTables(this); } }

        #endregion

        #region transactions

        public void StartTransaction()
        {
            if (InTransaction) throw new Exception("Transaction is already active");
            snapshot = Db().Data.Copy();
        }

        public void EndTransaction(BoWfTransOpt option)
        {
            if (!InTransaction) throw new Exception("No active transaction");
            if (option == BoWfTransOpt.wf_RollBack)
            {
                DataSet data = Db().Data;
                data.Tables.Clear();
                foreach (DataTable t in new System.Collections.ArrayList(snapshot.Tables))
                {
                    snapshot.Tables.Remove(t);
                    data.Tables.Add(t);
                }
            }
            snapshot = null;
        }

        #endregion
    }
}
