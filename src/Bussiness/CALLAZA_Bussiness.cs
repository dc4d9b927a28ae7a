using System;
using System.Collections;
using System.Data;
using System.Globalization;
using CALLAZA.Base.DataSupply;

namespace CALLAZA.Base.Bussiness
{
    /// <summary>
    /// Business services of the add-on: company display formats and settings, licence data in the
    /// settings table, dates for SQL, SQL helpers and client item values. The DI company is
    /// reached only when a member needs it, never at construction.
    /// </summary>
    public class CALLAZA_Bussiness
    {
        #region Variable
        // The base form name for errors messages
        private string callaza_i_sBaseFormName = "CALLAZA_Bussiness";
        // The add-on owning this object
        private CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsAddOn;
        // The crypting of the stored licence record
        private CALLAZA_GlobalCrypting callaza_i_clsGlobalCrypting;
        // Standard texts read for the current language, by message id
        private Hashtable callaza_i_htStandardMessages = new Hashtable();
        // The language the standard texts are cached for
        private string callaza_i_sMessagesLng = "";
        // Format of dates and times for SQL
        private const string callaza_i_sSqlDateFormat = "yyyyMMdd";
        private const string callaza_i_sSqlTimeFormat = "HHmmss";
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor; runs before the DI company is connected and does not use it
        /// </summary>
        /// <param name="callaza_a_clsAddOn">The add-on</param>
        public CALLAZA_Bussiness(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_clsGlobalCrypting = new CALLAZA_GlobalCrypting();
        }
        #endregion

        #region Property
        /// <summary>
        /// Property to return the crypting of the stored licence record
        /// </summary>
        public CALLAZA_GlobalCrypting CALLAZA_p_GlobalCrypting
        {
            get { return callaza_i_clsGlobalCrypting; }
        }
        #endregion

        #region CALLAZA_m_ReadStandardMessages
        /// <summary>
        /// Re-caches the standard texts for the current language: the cache is emptied, and each
        /// text is read again from the messages on its next use. Needs no DI company.
        /// </summary>
        public void CALLAZA_m_ReadStandardMessages()
        {
            callaza_i_sMessagesLng = CALLAZA_Lang.CALLAZA_p_MessagesLng;
            callaza_i_htStandardMessages.Clear();
        }

        /// <summary>
        /// Returns a standard text of this class in the cached language
        /// </summary>
        private string CALLAZA_m_GetStandardMessage(string callaza_a_sMsgID)
        {
            if (callaza_i_sMessagesLng != CALLAZA_Lang.CALLAZA_p_MessagesLng) CALLAZA_m_ReadStandardMessages();
            if (!callaza_i_htStandardMessages.ContainsKey(callaza_a_sMsgID))
                callaza_i_htStandardMessages[callaza_a_sMsgID] = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, callaza_a_sMsgID);
            return (string)callaza_i_htStandardMessages[callaza_a_sMsgID];
        }
        #endregion

        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        // COMPANY DISPLAY FORMATS (table OADM)
        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        #region CALLAZA_m_GetDateFormat
        /// <summary>
        /// Returns the company's date display format as a .NET format (for example "dd.MM.yyyy")
        /// and its date separator
        /// </summary>
        /// <param name="callaza_a_sDateFormat">The date format</param>
        /// <param name="callaza_a_sDateSeparator">The date separator</param>
        public void CALLAZA_m_GetDateFormat(ref string callaza_a_sDateFormat, ref string callaza_a_sDateSeparator)
        {
            callaza_a_sDateSeparator = CALLAZA_m_GetAdminValue("DateSep");
            string[] callaza_l_asParts;
            // The company keeps the order as a code; the separator is kept apart.
            switch (CALLAZA_m_ParseInt(CALLAZA_m_GetAdminValue("DateFormat")))
            {
                case 0: callaza_l_asParts = new string[] { "dd", "MM", "yy" }; break;
                case 1: callaza_l_asParts = new string[] { "dd", "MM", "yyyy" }; break;
                case 2: callaza_l_asParts = new string[] { "MM", "dd", "yy" }; break;
                case 3: callaza_l_asParts = new string[] { "MM", "dd", "yyyy" }; break;
                case 4: callaza_l_asParts = new string[] { "yyyy", "MM", "dd" }; break;
                case 5: callaza_l_asParts = new string[] { "dd", "MMMM", "yyyy" }; break;
                case 6: callaza_l_asParts = new string[] { "yy", "MM", "dd" }; break;
                default: callaza_l_asParts = new string[] { "dd", "MM", "yyyy" }; break;
            }
            callaza_a_sDateFormat = string.Join(callaza_a_sDateSeparator, callaza_l_asParts);
        }
        #endregion

        #region CALLAZA_m_GetTimeFormat
        /// <summary>
        /// Returns the company's time display format: "HH:mm" (24 hours) or "hh:mm tt" (12 hours)
        /// </summary>
        public string CALLAZA_m_GetTimeFormat()
        {
            return CALLAZA_m_ParseInt(CALLAZA_m_GetAdminValue("TimeFormat")) == 1 ? "hh:mm tt" : "HH:mm";
        }
        #endregion

        #region CALLAZA_m_GetThousandSeparator
        /// <summary>
        /// Returns the company's thousands separator
        /// </summary>
        public string CALLAZA_m_GetThousandSeparator()
        {
            return CALLAZA_m_GetAdminValue("ThousSep");
        }
        #endregion

        #region CALLAZA_m_GetDecimalSeparator
        /// <summary>
        /// Returns the company's decimal separator
        /// </summary>
        public string CALLAZA_m_GetDecimalSeparator()
        {
            return CALLAZA_m_GetAdminValue("DecSep");
        }
        #endregion

        #region CALLAZA_m_GetAdminInfo
        /// <summary>
        /// Reads a property of the company's administration data
        /// </summary>
        /// <param name="callaza_a_sProperty">The property ("AdditionalIdNumber": the company ID)</param>
        /// <param name="callaza_a_sValue">The value read</param>
        public void CALLAZA_m_GetAdminInfo(string callaza_a_sProperty, ref string callaza_a_sValue)
        {
            switch (callaza_a_sProperty)
            {
                case "AdditionalIdNumber":
                    callaza_a_sValue = CALLAZA_m_GetAdminValue("FreeZoneNo");
                    break;
                default:
                    throw new ArgumentException(CALLAZA_m_GetStandardMessage("CALLAZA_m_GetAdminInfo_01").Replace("%par1%", callaza_a_sProperty));
            }
        }
        #endregion

        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        // SETTINGS AND LICENCE DATA (settings table CALLAZA_p_TableNAS)
        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        #region CALLAZA_m_ExistLic
        /// <summary>
        /// Tells whether the settings table has the user field U_&lt;name&gt;; false when the
        /// settings table does not exist yet
        /// </summary>
        /// <param name="callaza_a_sName">The field name without "U_"</param>
        public bool CALLAZA_m_ExistLic(string callaza_a_sName)
        {
            // The field catalog is read whole and filtered here, so the SQL holds no value.
            using (CALLAZA_DataSupply callaza_l_clsDataSupply = new CALLAZA_DataSupply(callaza_i_clsAddOn.CALLAZA_p_SboCompany, "SELECT TableID, AliasID FROM CUFD"))
            {
                foreach (CALLAZA_Row callaza_l_clsRow in callaza_l_clsDataSupply.CALLAZA_p_Rows)
                {
                    if (string.Equals(CALLAZA_m_GetColumnValue(callaza_l_clsRow, "TableID"), "@" + callaza_i_clsAddOn.CALLAZA_p_TableNAS, StringComparison.OrdinalIgnoreCase)
                        && string.Equals(CALLAZA_m_GetColumnValue(callaza_l_clsRow, "AliasID"), callaza_a_sName, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            return false;
        }
        #endregion

        #region CALLAZA_m_GetNastavenia
        /// <summary>
        /// Reads a field of the settings row (the first row of the settings table by Code)
        /// </summary>
        /// <param name="callaza_a_sColumn">The field name, with "U_"</param>
        /// <returns>The value as text, "" when the table has no row</returns>
        public string CALLAZA_m_GetNastavenia(string callaza_a_sColumn)
        {
            return CALLAZA_m_QueryFirstValue(callaza_i_clsAddOn.CALLAZA_p_SboCompany,
                "SELECT TOP 1 " + callaza_a_sColumn + " FROM [@" + callaza_i_clsAddOn.CALLAZA_p_TableNAS + "] ORDER BY Code");
        }
        #endregion

        #region CALLAZA_m_UpdateLic
        /// <summary>
        /// Writes a field of the settings row; a settings table without rows gets its first row
        /// </summary>
        /// <param name="callaza_a_sValue">The value to store</param>
        /// <param name="callaza_a_sColumn">The field name, with "U_"</param>
        public void CALLAZA_m_UpdateLic(string callaza_a_sValue, string callaza_a_sColumn)
        {
            SAPbobsCOM.Company callaza_l_sboCompany = callaza_i_clsAddOn.CALLAZA_p_SboCompany;
            SAPbobsCOM.UserTable callaza_l_sboUserTable = null;
            try
            {
                string callaza_l_sCode = CALLAZA_m_QueryFirstValue(callaza_l_sboCompany,
                    "SELECT TOP 1 Code FROM [@" + callaza_i_clsAddOn.CALLAZA_p_TableNAS + "] ORDER BY Code");
                callaza_l_sboUserTable = callaza_l_sboCompany.UserTables.Item(callaza_i_clsAddOn.CALLAZA_p_TableNAS);
                int callaza_l_iReturnCode;
                if (callaza_l_sCode != "" && callaza_l_sboUserTable.GetByKey(callaza_l_sCode))
                {
                    callaza_l_sboUserTable.UserFields.Fields.Item(callaza_a_sColumn).Value = callaza_a_sValue;
                    callaza_l_iReturnCode = callaza_l_sboUserTable.Update();
                }
                else
                {
                    callaza_l_sCode = CALLAZA_m_GetUserTableNewPrimaryKey(callaza_i_clsAddOn.CALLAZA_p_TableNAS);
                    callaza_l_sboUserTable.Code = callaza_l_sCode;
                    callaza_l_sboUserTable.Name = callaza_l_sCode;
                    callaza_l_sboUserTable.UserFields.Fields.Item(callaza_a_sColumn).Value = callaza_a_sValue;
                    callaza_l_iReturnCode = callaza_l_sboUserTable.Add();
                }
                if (callaza_l_iReturnCode != 0)
                {
                    int callaza_l_iErrCode;
                    string callaza_l_sErrMsg;
                    callaza_l_sboCompany.GetLastError(out callaza_l_iErrCode, out callaza_l_sErrMsg);
                    throw new Exception(callaza_i_sBaseFormName + " :: UpdateLic :: " + callaza_l_iErrCode.ToString() + " " + callaza_l_sErrMsg);
                }
            }
            finally
            {
                CALLAZA_m_Release(callaza_l_sboUserTable);
            }
        }
        #endregion

        #region CALLAZA_m_GetHistLicences
        /// <summary>
        /// Returns the licence rows of the settings table: the settings row as typ 'N', and every
        /// row holding an encrypted record in U_CALLAZA_LIC as typ 'L'. Columns: typ, Code,
        /// U_CALLAZA_LICF, U_CALLAZA_LIC, and the empty LFROM, LTO and LIC for the caller.
        /// </summary>
        public DataTable CALLAZA_m_GetHistLicences()
        {
            DataTable callaza_l_dtLicences = new DataTable("HistLicences");
            foreach (string callaza_l_sColumn in new string[] { "typ", "Code", "U_CALLAZA_LICF", "U_CALLAZA_LIC", "LFROM", "LTO", "LIC" })
                callaza_l_dtLicences.Columns.Add(callaza_l_sColumn, typeof(string));

            using (CALLAZA_DataSupply callaza_l_clsDataSupply = new CALLAZA_DataSupply(callaza_i_clsAddOn.CALLAZA_p_SboCompany,
                "SELECT * FROM [@" + callaza_i_clsAddOn.CALLAZA_p_TableNAS + "] ORDER BY Code"))
            {
                bool callaza_l_bFirst = true;
                foreach (CALLAZA_Row callaza_l_clsRow in callaza_l_clsDataSupply.CALLAZA_p_Rows)
                {
                    string callaza_l_sLicF = CALLAZA_m_GetColumnValue(callaza_l_clsRow, "U_CALLAZA_LICF");
                    string callaza_l_sLic = CALLAZA_m_GetColumnValue(callaza_l_clsRow, "U_CALLAZA_LIC");
                    string callaza_l_sCode = CALLAZA_m_GetColumnValue(callaza_l_clsRow, "Code");
                    if (callaza_l_bFirst)
                    {
                        callaza_l_dtLicences.Rows.Add("N", callaza_l_sCode, callaza_l_sLicF, callaza_l_sLic, "", "", "");
                        callaza_l_bFirst = false;
                    }
                    if (callaza_l_sLic != "")
                        callaza_l_dtLicences.Rows.Add("L", callaza_l_sCode, callaza_l_sLicF, callaza_l_sLic, "", "", "");
                }
            }
            return callaza_l_dtLicences;
        }
        #endregion

        #region CALLAZA_m_GetVerAttribute
        /// <summary>
        /// Reads a version attribute from the first row (by Code) of the add-on's version table
        /// </summary>
        /// <param name="callaza_a_sSboVer">The version table's layout ("2007" or "2004"); both keep the attribute as a field</param>
        /// <param name="callaza_a_sAddOnVersionTable">The version user table, without "@"</param>
        /// <param name="callaza_a_sColumn">The field, with "U_"</param>
        /// <returns>The value, "" when the table has no row</returns>
        public string CALLAZA_m_GetVerAttribute(string callaza_a_sSboVer, string callaza_a_sAddOnVersionTable, string callaza_a_sColumn)
        {
            return CALLAZA_m_QueryFirstValue(callaza_i_clsAddOn.CALLAZA_p_SboCompany,
                "SELECT TOP 1 " + callaza_a_sColumn + " FROM [@" + callaza_a_sAddOnVersionTable + "] ORDER BY Code");
        }
        #endregion

        #region CALLAZA_m_ExistAddonSP
        /// <summary>
        /// Tells whether the database holds stored procedures of the add-on: procedures whose name
        /// starts with one of the add-on's namespace prefixes
        /// </summary>
        public bool CALLAZA_m_ExistAddonSP()
        {
            string callaza_l_sPrefix = callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace ?? "";
            string callaza_l_sPrefix2 = callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace2 ?? "";
            using (CALLAZA_DataSupply callaza_l_clsDataSupply = new CALLAZA_DataSupply(callaza_i_clsAddOn.CALLAZA_p_SboCompany, "SELECT name, type FROM sysobjects"))
            {
                foreach (CALLAZA_Row callaza_l_clsRow in callaza_l_clsDataSupply.CALLAZA_p_Rows)
                {
                    if (CALLAZA_m_GetColumnValue(callaza_l_clsRow, "type").Trim().ToUpper() != "P") continue;
                    string callaza_l_sName = CALLAZA_m_GetColumnValue(callaza_l_clsRow, "name");
                    if ((callaza_l_sPrefix != "" && callaza_l_sName.StartsWith(callaza_l_sPrefix, StringComparison.OrdinalIgnoreCase))
                        || (callaza_l_sPrefix2 != "" && callaza_l_sName.StartsWith(callaza_l_sPrefix2, StringComparison.OrdinalIgnoreCase)))
                        return true;
                }
            }
            return false;
        }
        #endregion

        #region CALLAZA_m_GetUserFields
        /// <summary>
        /// Returns the user fields of a table as "U_" names. Tables of the add-on (named with one
        /// of the prefixes) are read through the DI user table; other tables from CUFD.
        /// </summary>
        /// <param name="callaza_a_sboCompany">The DI company</param>
        /// <param name="callaza_a_sTableName">The table name (a user table without "@")</param>
        /// <param name="callaza_a_sPrefixNamespace">The namespace prefix</param>
        /// <param name="callaza_a_sPrefixNamespace2">The second namespace prefix, or ""</param>
        public ArrayList CALLAZA_m_GetUserFields(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sTableName, string callaza_a_sPrefixNamespace, string callaza_a_sPrefixNamespace2)
        {
            ArrayList callaza_l_alUserFields = new ArrayList();
            if ((callaza_a_sPrefixNamespace != "" && callaza_a_sTableName.IndexOf(callaza_a_sPrefixNamespace) != -1)
                || (callaza_a_sPrefixNamespace2 != "" && callaza_a_sTableName.IndexOf(callaza_a_sPrefixNamespace2) != -1))
            {
                SAPbobsCOM.UserTable callaza_l_sboUserTable = null;
                SAPbobsCOM.Fields callaza_l_sboFields = null;
                try
                {
                    callaza_l_sboUserTable = callaza_a_sboCompany.UserTables.Item(callaza_a_sTableName);
                    callaza_l_sboFields = callaza_l_sboUserTable.UserFields.Fields;
                    for (int callaza_l_i = 0; callaza_l_i < callaza_l_sboFields.Count; callaza_l_i++)
                        callaza_l_alUserFields.Add(callaza_l_sboFields.Item(callaza_l_i).Name);
                }
                finally
                {
                    CALLAZA_m_Release(callaza_l_sboFields);
                    CALLAZA_m_Release(callaza_l_sboUserTable);
                }
            }
            else
            {
                // The whole catalog is read and filtered here, so the SQL holds no value.
                using (CALLAZA_DataSupply callaza_l_clsDataSupply = new CALLAZA_DataSupply(callaza_a_sboCompany, "SELECT TableID, AliasID FROM CUFD"))
                {
                    foreach (CALLAZA_Row callaza_l_clsRow in callaza_l_clsDataSupply.CALLAZA_p_Rows)
                    {
                        if (string.Equals(CALLAZA_m_GetColumnValue(callaza_l_clsRow, "TableID"), callaza_a_sTableName, StringComparison.OrdinalIgnoreCase))
                            callaza_l_alUserFields.Add("U_" + CALLAZA_m_GetColumnValue(callaza_l_clsRow, "AliasID"));
                    }
                }
            }
            return callaza_l_alUserFields;
        }
        #endregion

        #region CALLAZA_m_GetUserTableNewPrimaryKey
        /// <summary>
        /// Returns the next numeric key of a user table: the largest numeric Code plus one ("1"
        /// for a table without numeric codes)
        /// </summary>
        /// <param name="callaza_a_sUserTable">The user table, without "@"</param>
        public string CALLAZA_m_GetUserTableNewPrimaryKey(string callaza_a_sUserTable)
        {
            long callaza_l_lMax = 0;
            using (CALLAZA_DataSupply callaza_l_clsDataSupply = new CALLAZA_DataSupply(callaza_i_clsAddOn.CALLAZA_p_SboCompany, "SELECT Code FROM [@" + callaza_a_sUserTable + "]"))
            {
                foreach (CALLAZA_Row callaza_l_clsRow in callaza_l_clsDataSupply.CALLAZA_p_Rows)
                {
                    long callaza_l_lCode;
                    if (long.TryParse(CALLAZA_m_GetColumnValue(callaza_l_clsRow, "Code").Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out callaza_l_lCode)
                        && callaza_l_lCode > callaza_l_lMax)
                        callaza_l_lMax = callaza_l_lCode;
                }
            }
            return (callaza_l_lMax + 1).ToString(CultureInfo.InvariantCulture);
        }
        #endregion

        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        // SQL
        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        #region CALLAZA_m_GetFirstValueFromRecord
        /// <summary>
        /// Runs a query and returns the first column of its first row as text
        /// </summary>
        /// <param name="callaza_a_sSql">The query</param>
        /// <returns>The value, or "" when there is no row or the query fails</returns>
        public string CALLAZA_m_GetFirstValueFromRecord(string callaza_a_sSql)
        {
            try
            {
                return CALLAZA_m_QueryFirstValue(callaza_i_clsAddOn.CALLAZA_p_SboCompany, callaza_a_sSql);
            }
            catch
            {
                return "";
            }
        }
        #endregion

        #region CALLAZA_m_ExecSQLCommand
        /// <summary>
        /// Runs a SQL command; a server error is thrown with the server's message
        /// </summary>
        /// <param name="callaza_a_sSql">The command</param>
        public void CALLAZA_m_ExecSQLCommand(string callaza_a_sSql)
        {
            SAPbobsCOM.Recordset callaza_l_sboRecordset = (SAPbobsCOM.Recordset)callaza_i_clsAddOn.CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            try
            {
                callaza_l_sboRecordset.DoQuery(callaza_a_sSql);
            }
            finally
            {
                CALLAZA_m_Release(callaza_l_sboRecordset);
            }
        }

        /// <summary>
        /// Runs a SQL command and returns a server error as text
        /// </summary>
        /// <param name="callaza_a_sSql">The command</param>
        /// <param name="callaza_a_sError">The server's message, "" when the command succeeded</param>
        public void CALLAZA_m_ExecSQLCommand(string callaza_a_sSql, out string callaza_a_sError)
        {
            callaza_a_sError = "";
            try
            {
                CALLAZA_m_ExecSQLCommand(callaza_a_sSql);
            }
            catch (Exception e)
            {
                callaza_a_sError = e.Message;
            }
        }
        #endregion

        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        // DATES AND NUMBERS
        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        #region CALLAZA_m_GetCurrentDateForSQL
        /// <summary>
        /// Returns today's date as yyyyMMdd
        /// </summary>
        /// <param name="callaza_a_bQuoted">True to enclose the date in single quotes, as a SQL date literal</param>
        public string CALLAZA_m_GetCurrentDateForSQL(bool callaza_a_bQuoted)
        {
            string callaza_l_sDate = CALLAZA_m_ConvertDateTimeToSql(DateTime.Now);
            return callaza_a_bQuoted ? "'" + callaza_l_sDate + "'" : callaza_l_sDate;
        }
        #endregion

        #region CALLAZA_m_GetCurrentTimeForSQL
        /// <summary>
        /// Returns the current time as HHmmss (no ':' so it fits in a file name)
        /// </summary>
        public string CALLAZA_m_GetCurrentTimeForSQL()
        {
            return DateTime.Now.ToString(callaza_i_sSqlTimeFormat, CultureInfo.InvariantCulture);
        }
        #endregion

        #region CALLAZA_m_ConvertDateSqlToDateTime
        /// <summary>
        /// Converts a yyyyMMdd date to a DateTime
        /// </summary>
        public DateTime CALLAZA_m_ConvertDateSqlToDateTime(string callaza_a_sDate)
        {
            return DateTime.ParseExact(callaza_a_sDate.Trim(), callaza_i_sSqlDateFormat, CultureInfo.InvariantCulture);
        }
        #endregion

        #region CALLAZA_m_ConvertDateTimeToSql
        /// <summary>
        /// Converts a DateTime to a yyyyMMdd date
        /// </summary>
        public string CALLAZA_m_ConvertDateTimeToSql(DateTime callaza_a_dtDate)
        {
            return callaza_a_dtDate.ToString(callaza_i_sSqlDateFormat, CultureInfo.InvariantCulture);
        }
        #endregion

        #region CALLAZA_m_ConvertDateSqlToSap
        /// <summary>
        /// Converts a yyyyMMdd date to the company's date display format
        /// </summary>
        public string CALLAZA_m_ConvertDateSqlToSap(string callaza_a_sDate)
        {
            string callaza_l_sDateFormat = "";
            string callaza_l_sDateSeparator = "";
            CALLAZA_m_GetDateFormat(ref callaza_l_sDateFormat, ref callaza_l_sDateSeparator);
            return CALLAZA_m_ConvertDateSqlToDateTime(callaza_a_sDate).ToString(callaza_l_sDateFormat, CultureInfo.InvariantCulture);
        }
        #endregion

        #region CALLAZA_m_ConvertNumberSapToSql
        /// <summary>
        /// Converts a number in the company's display form (its thousands and decimal separators)
        /// to invariant form: no thousands separator, '.' as decimal point. "" stays "".
        /// </summary>
        public string CALLAZA_m_ConvertNumberSapToSql(string callaza_a_sNumber)
        {
            if (string.IsNullOrEmpty(callaza_a_sNumber)) return "";
            string callaza_l_sThousand = callaza_i_clsAddOn.CALLAZA_p_ThousandSeparator ?? "";
            string callaza_l_sDecimal = callaza_i_clsAddOn.CALLAZA_p_DecimalSeparator ?? "";
            string callaza_l_sNumber = callaza_a_sNumber.Trim();
            if (callaza_l_sThousand != "" && callaza_l_sThousand != callaza_l_sDecimal) callaza_l_sNumber = callaza_l_sNumber.Replace(callaza_l_sThousand, "");
            if (callaza_l_sDecimal != "" && callaza_l_sDecimal != ".") callaza_l_sNumber = callaza_l_sNumber.Replace(callaza_l_sDecimal, ".");
            return callaza_l_sNumber;
        }
        #endregion

        #region CALLAZA_m_ParseInt
        /// <summary>
        /// Parses an invariant integer; 0 for empty or unparsable text
        /// </summary>
        public int CALLAZA_m_ParseInt(string callaza_a_sValue)
        {
            int callaza_l_iValue;
            if (int.TryParse((callaza_a_sValue ?? "").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out callaza_l_iValue)) return callaza_l_iValue;
            return 0;
        }
        #endregion

        #region CALLAZA_m_ParseDecimal
        /// <summary>
        /// Parses an invariant decimal number; 0 for empty or unparsable text
        /// </summary>
        public decimal CALLAZA_m_ParseDecimal(string callaza_a_sValue)
        {
            decimal callaza_l_dValue;
            if (decimal.TryParse((callaza_a_sValue ?? "").Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out callaza_l_dValue)) return callaza_l_dValue;
            return 0m;
        }
        #endregion

        #region CALLAZA_m_DoplnNaPocetZnakov
        /// <summary>
        /// Pads a text on the left with '0' to the given length; a longer text is kept as it is
        /// </summary>
        public string CALLAZA_m_DoplnNaPocetZnakov(string callaza_a_sValue, int callaza_a_iLength)
        {
            return (callaza_a_sValue ?? "").PadLeft(callaza_a_iLength, '0');
        }
        #endregion

        #region CALLAZA_m_ReleaseDataTable
        /// <summary>
        /// Releases a data table; null is allowed
        /// </summary>
        public void CALLAZA_m_ReleaseDataTable(DataTable callaza_a_dtTable)
        {
            if (callaza_a_dtTable != null)
            {
                callaza_a_dtTable.Clear();
                callaza_a_dtTable.Dispose();
            }
        }
        #endregion

        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        // CLIENT ITEMS
        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        #region CALLAZA_m_GetItemValue
        /// <summary>
        /// Returns the value of a form item: the text of an edit text or static text, the selected
        /// value of a combo box
        /// </summary>
        /// <param name="callaza_a_sboForm">The client form</param>
        /// <param name="callaza_a_sItemUID">The item id</param>
        public object CALLAZA_m_GetItemValue(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID)
        {
            object callaza_l_oSpecific = callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
            if (callaza_l_oSpecific is SAPbouiCOM.EditText) return ((SAPbouiCOM.EditText)callaza_l_oSpecific).Value;
            if (callaza_l_oSpecific is SAPbouiCOM.StaticText) return ((SAPbouiCOM.StaticText)callaza_l_oSpecific).Caption;
            if (callaza_l_oSpecific is SAPbouiCOM.ComboBox) return ((SAPbouiCOM.ComboBox)callaza_l_oSpecific).Selected.Value;
            throw new ArgumentException(CALLAZA_m_GetStandardMessage("CALLAZA_m_GetItemValue_01").Replace("%par1%", callaza_a_sItemUID));
        }
        #endregion

        #region CALLAZA_m_SetItemValue
        /// <summary>
        /// Sets the value of a form item: the text of an edit text or static text
        /// </summary>
        /// <param name="callaza_a_sboForm">The client form</param>
        /// <param name="callaza_a_sItemUID">The item id</param>
        /// <param name="callaza_a_sValue">The value</param>
        public void CALLAZA_m_SetItemValue(SAPbouiCOM.Form callaza_a_sboForm, string callaza_a_sItemUID, string callaza_a_sValue)
        {
            object callaza_l_oSpecific = callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
            if (callaza_l_oSpecific is SAPbouiCOM.EditText) ((SAPbouiCOM.EditText)callaza_l_oSpecific).Value = callaza_a_sValue;
            else if (callaza_l_oSpecific is SAPbouiCOM.StaticText) ((SAPbouiCOM.StaticText)callaza_l_oSpecific).Caption = callaza_a_sValue;
            else throw new ArgumentException(CALLAZA_m_GetStandardMessage("CALLAZA_m_GetItemValue_01").Replace("%par1%", callaza_a_sItemUID));
        }
        #endregion

        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        // PRIVATE HELPERS
        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        #region Private helpers
        /// <summary>
        /// Reads a column of the company's administration row (OADM)
        /// </summary>
        private string CALLAZA_m_GetAdminValue(string callaza_a_sColumn)
        {
            return CALLAZA_m_QueryFirstValue(callaza_i_clsAddOn.CALLAZA_p_SboCompany, "SELECT TOP 1 " + callaza_a_sColumn + " FROM OADM");
        }

        /// <summary>
        /// Runs a query and returns the first column of its first row as text, "" without a row;
        /// errors are thrown
        /// </summary>
        private string CALLAZA_m_QueryFirstValue(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sSql)
        {
            using (CALLAZA_DataSupply callaza_l_clsDataSupply = new CALLAZA_DataSupply(callaza_a_sboCompany, callaza_a_sSql))
            {
                foreach (CALLAZA_Row callaza_l_clsRow in callaza_l_clsDataSupply.CALLAZA_p_Rows)
                    foreach (CALLAZA_Column callaza_l_clsColumn in callaza_l_clsRow.CALLAZA_p_Columns)
                        return callaza_l_clsColumn.CALLAZA_p_Value;
            }
            return "";
        }

        /// <summary>
        /// Returns a column value of a row, "" when the row has no such column
        /// </summary>
        private static string CALLAZA_m_GetColumnValue(CALLAZA_Row callaza_a_clsRow, string callaza_a_sName)
        {
            CALLAZA_Column callaza_l_clsColumn = callaza_a_clsRow.CALLAZA_p_Columns[callaza_a_sName];
            return callaza_l_clsColumn == null ? "" : callaza_l_clsColumn.CALLAZA_p_Value;
        }

        /// <summary>
        /// Releases a DI object
        /// </summary>
        private static void CALLAZA_m_Release(object callaza_a_oObject)
        {
            if (callaza_a_oObject != null && System.Runtime.InteropServices.Marshal.IsComObject(callaza_a_oObject)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_a_oObject);
        }
        #endregion
    }
}
