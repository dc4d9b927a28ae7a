/*
 * Collects user-field names and values, then adds, updates or removes one row of a named DI user
 * table and reports the outcome as a CALLAZA_RecordResult. A caller sets Code and Name, queues
 * fields with CALLAZA_m_SetUserFieldAndValue or CALLAZA_m_SetUserTablePrimaryKey, and then calls
 * CALLAZA_m_Add, CALLAZA_m_Update or CALLAZA_m_Remove. All three run one private routine that
 * looks up the table, loads or sets the key, writes the queued values and commits. That routine
 * clears the queue, the code and the name when it ends, on success or failure, so each operation
 * needs its inputs set again. Nonzero DI return codes are turned into results through
 * GetLastError, and lookup or assignment problems become results with the code CALLAZA.
 */
using System;
using System.Collections.Generic;

namespace CALLAZA.Base.Record
{
    /// <summary>
    /// The pending row lives in instance fields, so calls from two callers interleaved on one
    /// instance would mix their queued values.
    /// </summary>
    public class CALLAZA_Record : IDisposable
    {
        /// <summary>
        /// Only selects the branch taken inside CALLAZA_m_Operation. The numeric values are never
        /// passed to DI.
        /// </summary>
        enum callaza_enum_RecordOperation
        {
            Add = 0,
            Update = 1,
            Remove = 2
        }

        SAPbobsCOM.Company callaza_i_sboCompany = null;
        string callaza_i_sUserTable = "";
        /// <summary>
        /// Field names and values are kept in two parallel lists that are matched by position: the
        /// value at index i belongs to the field at index i.
        /// </summary>
        System.Collections.ArrayList callaza_i_alUserFields;
        System.Collections.ArrayList callaza_i_alUserValues;
        string callaza_i_sCode = "";
        string callaza_i_sName = "";
        /// <summary>
        /// Set inside CALLAZA_m_Operation. It is true when Update or Remove found the Code, and is
        /// always set for Add. The finally block of that method resets it to false.
        /// </summary>
        bool callaza_i_bGetByKey = false;

        /// <summary>
        /// The table name is only stored here. It is resolved on each operation, so a wrong name
        /// shows up then as an error result and not as an exception.
        /// </summary>
        public CALLAZA_Record(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sUserTable)
        {
            callaza_i_sboCompany = callaza_a_sboCompany;
            callaza_i_sUserTable = callaza_a_sUserTable;

            callaza_i_alUserFields = new System.Collections.ArrayList();
            callaza_i_alUserValues = new System.Collections.ArrayList();
        }

        public SAPbobsCOM.Company CALLAZA_p_Company
        {
            get { return callaza_i_sboCompany; }

        }
        public string CALLAZA_p_UserTable
        {
            get { return callaza_i_sUserTable; }
        }
        public string CALLAZA_p_Code
        {
            set { callaza_i_sCode = value; }
            get { return callaza_i_sCode; }
        }
        public string CALLAZA_p_Name
        {
            set { callaza_i_sName = value; }
            get { return callaza_i_sName; }
        }
        /// <summary>
        /// Returns the live list, not a copy. Adding to it without adding to CALLAZA_p_UserValues
        /// breaks the pairing by position that is used when the values are written. A values list
        /// shorter than the fields list makes the write step fail with an error result.
        /// </summary>
        public System.Collections.ArrayList CALLAZA_p_UserFields
        {
            get { return callaza_i_alUserFields; }
        }
        public System.Collections.ArrayList CALLAZA_p_UserValues
        {
            get { return callaza_i_alUserValues; }
        }

        /// <summary>
        /// Appends to both lists together, which keeps them the same length. A field queued twice
        /// is assigned twice, and the later value is the last one written to it.
        /// </summary>
        public void CALLAZA_m_SetUserFieldAndValue(string callaza_a_sUserField, string callaza_a_sValue)
        {
            callaza_i_alUserFields.Add(callaza_a_sUserField);
            callaza_i_alUserValues.Add(callaza_a_sValue);
        }

        /// <summary>
        /// Queues the primary-key value under a field name that is derived from the table name. It
        /// then behaves like CALLAZA_m_SetUserFieldAndValue.
        /// </summary>
        public void CALLAZA_m_SetUserTablePrimaryKey(string callaza_a_sUserTableName, string callaza_a_sValuePrimaryKey)
        {
            try
            {
                // The name keeps everything up to and including the last underscore, drops the one
                // character after it, and gets the prefix U_. For 'ABC_XDEF' the last underscore
                // is at index 3, so the result is 'U_ABC_' + 'DEF' = 'U_ABC_DEF'. With no
                // underscore the index is -1 and only the first character is dropped ('XCODE'
                // gives 'U_CODE'). A name that ends in an underscore makes Substring throw, and
                // that exception is rethrown.
                int li_index = callaza_a_sUserTableName.LastIndexOf("_");
                string ls_UserField = "U_" + callaza_a_sUserTableName.Substring(0, li_index + 1) + callaza_a_sUserTableName.Substring(li_index + 2);

                this.CALLAZA_m_SetUserFieldAndValue(ls_UserField, callaza_a_sValuePrimaryKey);
            }
            catch (Exception error)
            {
                throw error;
            }
        }

        #region Record operations

        /// <summary>
        /// Inserts a new row with Code and Name as set. No existence check is made first, so any
        /// rejection of the key by DI comes back as an error result built from GetLastError.
        /// </summary>
        public CALLAZA_RecordResult CALLAZA_m_Add()
        {
            return CALLAZA_m_Operation(callaza_enum_RecordOperation.Add);
        }
        /// <summary>
        /// Finds the row by Code and assigns only the queued fields. Name is replaced only when a
        /// non-empty Name was set.
        /// </summary>
        public CALLAZA_RecordResult CALLAZA_m_Update()
        {
            return CALLAZA_m_Operation(callaza_enum_RecordOperation.Update);
        }
        /// <summary>
        /// Finds the row by Code and deletes it. Queued fields are not written, but they are still
        /// cleared.
        /// </summary>
        public CALLAZA_RecordResult CALLAZA_m_Remove()
        {
            return CALLAZA_m_Operation(callaza_enum_RecordOperation.Remove);
        }


        #endregion


        #region Private Functions

        /// <summary>
        /// Turns a DI return code into a result. Zero gives IsError false with ErrorCode "0". Any
        /// other value makes the method ask the company for its last error, so this call has to
        /// follow the DI operation directly. The stored code and message are the ones DI reports,
        /// not the return code.
        /// </summary>
        private CALLAZA_RecordResult CALLAZA_m_GenerateRecordResultDB(SAPbobsCOM.Company callaza_a_sboCompany, int callaza_a_ReturnCode)
        {
            int li_ErrorCode = 0;
            string lsErrorMsg = "";

            CALLAZA_RecordResult rs_RecordResult = new CALLAZA_RecordResult();

            if (callaza_a_ReturnCode != 0)
            {
                    //Get error from DI
                    try
                    {
                        callaza_a_sboCompany.GetLastError(out li_ErrorCode, out lsErrorMsg);

                        rs_RecordResult.CALLAZA_p_IsError = true;
                        rs_RecordResult.CALLAZA_p_ErrorCode = li_ErrorCode.ToString();
                        rs_RecordResult.CALLAZA_p_ErrorMsg = lsErrorMsg;
                    }
                    catch (Exception error)
                    {
                        rs_RecordResult.CALLAZA_p_IsError = true;
                        rs_RecordResult.CALLAZA_p_ErrorCode = callaza_a_ReturnCode.ToString();
                        rs_RecordResult.CALLAZA_p_ErrorMsg = error.Message;
                        // If GetLastError itself throws, the caller gets an exception with the
                        // CALLAZA_Record prefix instead of a result.
                        throw new Exception("CALLAZA_Record :: " + error.Message);
                    }
            }
            else
            {
                rs_RecordResult.CALLAZA_p_ErrorCode = callaza_a_ReturnCode.ToString();
            }
            return rs_RecordResult;
        }

        /// <summary>
        /// Results built here carry the literal code CALLAZA. This tells them apart from the
        /// numeric codes that CALLAZA_m_GenerateRecordResultDB stores.
        /// </summary>
        private CALLAZA_RecordResult CALLAZA_m_GenerateRecordResultCALLAZA(string callaza_a_sErrMsg)
        {
            CALLAZA_RecordResult rs_RecordResult = new CALLAZA_RecordResult();
            rs_RecordResult.CALLAZA_p_IsError = true;
            rs_RecordResult.CALLAZA_p_ErrorCode = "CALLAZA";
            rs_RecordResult.CALLAZA_p_ErrorMsg = callaza_a_sErrMsg;
            return rs_RecordResult;
        }
        /// <summary>
        /// Returns the defaults: IsError false, with an empty code and message.
        /// </summary>
        private CALLAZA_RecordResult CALLAZA_m_GenerateRecordResultOK()
        {
            CALLAZA_RecordResult rs_RecordResult = new CALLAZA_RecordResult();
            return rs_RecordResult;
        }

        /// <summary>
        /// Shared path for Add, Update and Remove. It looks up the table, clears its fields, loads
        /// or sets the key, writes the queued values except on Remove, and commits. Expected
        /// problems come back as error results. Unexpected exceptions are rethrown with the name of
        /// the operation.
        /// </summary>
        private CALLAZA_RecordResult CALLAZA_m_Operation(callaza_enum_RecordOperation callaza_a_enumOperation)
        {
            SAPbobsCOM.UserTables lUserTables = null;
            SAPbobsCOM.UserTable lUserTable = null;
            SAPbobsCOM.UserFields lUserFields = null;
            SAPbobsCOM.Fields lColFields = null;
            CALLAZA_RecordResult rs_RecordResult = null;
            try
            {
                // Item throws for an unknown table name. That case becomes an error result;
                // returning here still runs the finally block, which clears the queued input and
                // releases what was obtained.
                try
                {
                    lUserTables = callaza_i_sboCompany.UserTables;
                    lUserTable = lUserTables.Item(callaza_i_sUserTable);
                }
                catch
                {
                    rs_RecordResult = CALLAZA_m_GenerateRecordResultCALLAZA("Company {" + callaza_i_sboCompany.CompanyName + "}:  UserTable {" + callaza_i_sUserTable + "}: Invalid UserTable name !");
                    return rs_RecordResult;
                }

                lUserFields = lUserTable.UserFields;
                lColFields = lUserFields.Fields;
                // Every field is set to an empty string before the key is loaded or Code and Name
                // are set. For Add, a field with no queued value is therefore left empty and not
                // holding an earlier value.
                this.CALLAZA_m_ClearFields(lColFields);

                if (callaza_a_enumOperation == callaza_enum_RecordOperation.Update || callaza_a_enumOperation == callaza_enum_RecordOperation.Remove)
                {
                    // GetByKey decides whether the row exists. When it returns false, nothing is
                    // written and the invalid-Code error result is returned.
                    callaza_i_bGetByKey = lUserTable.GetByKey(callaza_i_sCode);
                    // An empty Name means "keep the stored name".
                    if (callaza_i_bGetByKey && callaza_i_sName != "") { lUserTable.Name = callaza_i_sName; }
                }
                else if (callaza_a_enumOperation == callaza_enum_RecordOperation.Add)
                {
                    lUserTable.Code = callaza_i_sCode;
                    lUserTable.Name = callaza_i_sName;
                    // Add does not look up the key, so the write and commit steps always run for
                    // it.
                    callaza_i_bGetByKey = true;
                }

                if (callaza_i_bGetByKey)
                {
                    if (callaza_a_enumOperation != callaza_enum_RecordOperation.Remove)
                    {
                        //Assign values
                        string ls_CurrentUserField = "";
                        try
                        {
                            int li_index = -1;

                            // Values are taken by the same index as their field. If the values
                            // list is shorter, the indexer throws and the catch below reports the
                            // field name that was being written.
                            foreach (string ls_userfield in callaza_i_alUserFields)
                            {
                                li_index += 1;
                                ls_CurrentUserField = ls_userfield;
                                lColFields.Item(ls_userfield).Value = callaza_i_alUserValues[li_index];
                            }
                        }
                        catch (Exception error)
                        {
                            string ls_ErrMsg = "Company {" + callaza_i_sboCompany.CompanyName + "}:  UserTable {" + callaza_i_sUserTable + "}:  UserField {" + ls_CurrentUserField + "} " + error.Message + " !";
                            rs_RecordResult = CALLAZA_m_GenerateRecordResultCALLAZA(ls_ErrMsg);
                            // An unknown field, or a value its field does not take, returns this error
                            // result without a write. The finally block still clears the queued values.
                            return rs_RecordResult;
                        }
                    }

                    //Commit operation

                    int li_ReturnCode = 0;

                    // Exactly one DI call runs, chosen by the operation. Its integer return code
                    // is passed on to CALLAZA_m_GenerateRecordResultDB.
                    switch (callaza_a_enumOperation)
                    {
                        case (callaza_enum_RecordOperation.Add):
                            li_ReturnCode = lUserTable.Add();
                            break;

                        case (callaza_enum_RecordOperation.Update):
                            li_ReturnCode = lUserTable.Update();
                            break;
                        case (callaza_enum_RecordOperation.Remove):
                            li_ReturnCode = lUserTable.Remove();
                            break;

                    }

                    rs_RecordResult = this.CALLAZA_m_GenerateRecordResultDB(callaza_i_sboCompany, li_ReturnCode);

                }
                else
                {
                    rs_RecordResult = CALLAZA_m_GenerateRecordResultCALLAZA("Company {" + callaza_i_sboCompany.CompanyName + "}:  UserTable {" + callaza_i_sUserTable + "}:  Code {" + callaza_i_sCode + "} invalid !");
                }
            }
            catch (System.Exception error)
            {
                // Any exception not handled above, including one from GetLastError, is rethrown
                // with the operation name in its message, for example "CALLAZA_Record :: Operation
                // :: Update :: ...".
                throw new Exception("CALLAZA_Record :: Operation :: " + callaza_a_enumOperation.ToString() + " :: " + error.Message);
            }
            finally
            {
                // Runs on every exit path. After any operation the object holds no queued fields,
                // no Code and no Name.
                callaza_i_alUserFields.Clear();
                callaza_i_alUserValues.Clear();
                callaza_i_sCode = "";
                callaza_i_sName = "";
                callaza_i_bGetByKey = false;

                // The COM objects are released from the innermost one (Fields) out to the
                // UserTables collection.
                if (lColFields != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(lColFields)) System.Runtime.InteropServices.Marshal.ReleaseComObject(lColFields);
                    lColFields = null;
                }
                if (lUserFields != null && System.Runtime.InteropServices.Marshal.IsComObject(lUserFields)) System.Runtime.InteropServices.Marshal.ReleaseComObject(lUserFields);
                if (lUserTable != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(lUserTable)) System.Runtime.InteropServices.Marshal.ReleaseComObject(lUserTable);
                    lUserTable = null;
                }
                if (lUserTables != null && System.Runtime.InteropServices.Marshal.IsComObject(lUserTables)) System.Runtime.InteropServices.Marshal.ReleaseComObject(lUserTables);
            }

            return rs_RecordResult;
        }

        /// <summary>
        /// Counts indexes from 0 up to Count and sets each field value to the empty string. A table
        /// with no fields leaves the loop at once.
        /// </summary>
        private void CALLAZA_m_ClearFields(SAPbobsCOM.Fields callaza_a_sboFields)
        {
            for (int li_Count = callaza_a_sboFields.Count, li_index = 0; li_index != li_Count; li_index++) callaza_a_sboFields.Item(li_index).Value = string.Empty;
        }

        #endregion


        #region Dispose Out of COM references.

        /// <summary>
        /// The finalizer is suppressed because no finalizer is declared and nothing is left to
        /// release.
        /// </summary>
        public void Dispose()
        {
            // Release unmanaged resources.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only the company reference is set to null. No COM release is made here, so the company
        /// object is still the caller's to manage.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {    
            if (bDisposing)
            {
                callaza_i_sboCompany = null;

            }
        }
        #endregion
    }


    /// <summary>
    /// Its defaults describe success: IsError false, with an empty code and message.
    /// </summary>
    public class CALLAZA_RecordResult
    {

        bool callaza_i_bIsError = false;
        string callaza_i_sErrorCode = "";
        string callaza_i_sErrorMsg = "";

        #region Constructors

        public CALLAZA_RecordResult()
        {

        }
        #endregion

        #region Properties
        public bool CALLAZA_p_IsError
        {
            get { return callaza_i_bIsError; }
            set { callaza_i_bIsError = value; }
        }
        public string CALLAZA_p_ErrorCode
        {
            get { return callaza_i_sErrorCode; }
            set { callaza_i_sErrorCode = value; }
        }
        public string CALLAZA_p_ErrorMsg
        {
            get { return callaza_i_sErrorMsg; }
            set { callaza_i_sErrorMsg = value; }
        }
        /// <summary>
        /// Built on each read. For example, code 5 with message "text" gives "ERROR {5}: text".
        /// </summary>
        public string CALLAZA_p_ErrorDescription
        {
            get
            {
                return "ERROR {" + callaza_i_sErrorCode + "}: " + callaza_i_sErrorMsg;
            }
        }

        #endregion

    }
}
