/*
 * Builds EXEC statements from a procedure name and a list of argument values, runs them through a
 * DI recordset, and returns the rows as a DataTable of strings inside a CALLAZA_ResultSP. Each
 * public method first checks through a CALLAZA_DataSupply query that the procedure exists in the
 * dbo schema. It then writes the arguments as SQL literals, chosen either by their .NET type or by
 * a parallel list of type codes, and joins them after the name. Unless a transaction is already
 * open, the work runs in a DI transaction that the method starts and ends itself; one overload
 * makes this optional. The first row of the result is read as a status, with column 0 as the error
 * code and column 1 as the message.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;

using CALLAZA.Base.DataSupply;
using CALLAZA.Base.AddOn;

namespace CALLAZA.Base.StoredProcs
{
    /// <summary>
    /// Runs stored procedures through the DI company's recordset and wraps rows and error state in
    /// a CALLAZA_ResultSP. The recordset field is shared by all calls on one instance, so an
    /// instance must not run two procedures at the same time.
    /// </summary>
    public class CALLAZA_StoredProc
    {
        private SAPbobsCOM.Company callaza_i_sboCompany = null;
        private SAPbobsCOM.Recordset callaza_i_sboRecordset = null;
        /// <summary>
        /// Used for the culture call made before each query and again before rows are read.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn = null;
        /// <summary>
        /// Form name passed to CALLAZA_Lang to select this class's error texts.
        /// </summary>
        private string callaza_i_sBaseFormName = "CALLAZA_StoredProc";




        /// <summary>
        /// Constructor de CALLAZA_StoredProc.
        /// </summary>
        /// <param>callaza_a_clsAddOn: AddOn actual.</param>
        /// <param>callaza_a_sboCompany: DI compañía actual.</param>
        public CALLAZA_StoredProc(CALLAZA_AddOn callaza_a_clsAddOn, SAPbobsCOM.Company callaza_a_sboCompany)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            this.callaza_i_sboCompany = callaza_a_sboCompany;
        }

        /// <summary>
        /// Obtiene la compañía de la stored Proc.
        /// </summary>
        public SAPbobsCOM.Company CALLAZA_p_SboCompany
        {
            get
            {
                return callaza_i_sboCompany;
            }
        }



        /// <summary>
        /// Ejecuta y devuelve el resultado de un stored procedure sin operaciones en bases de datos.
        /// </summary>
        /// <param> callaza_a_sNameSP: Name stored procedure.</param>
        /// <param> callaza_a_alParams: Parámetros en el mismo órden preestablecido en el procedimiento almacenado.</param>
        /// <returns>El resultado de ejecutar el SP</returns>
        public CALLAZA_ResultSP CALLAZA_m_RunSP(string callaza_a_sNameSP, ArrayList callaza_a_alParams)
        {
            // True when a transaction was already open on entry. In that case this call neither
            // commits nor rolls back, and leaves that to whoever opened it.
            bool lb_CompanyInTransaction = false;
            CALLAZA_ResultSP callaza_lcls_ResultSP = null;
            DataTable ldt_Result = null;
            string lSQLCommand = "";
            Type ltipo = null;
            // Starts with a space so the argument text follows the name directly. An empty list
            // gives "EXEC P " with no arguments.
            string ls_Params = " ";
            string ls_Separator = "";
            string callaza_ls_ErrMsg = String.Empty;

            try
            {
                // Joins an open transaction or starts its own. Only a transaction started here is
                // ended below, in both the success path and the catch path.
                if (callaza_i_sboCompany.InTransaction) { lb_CompanyInTransaction = true; } else { callaza_i_sboCompany.StartTransaction(); };

                // A missing procedure is not an exception. It yields an error result with an empty
                // table, and a transaction started here is still committed.
                if (CALLAZA_m_VerifySP(callaza_a_sNameSP))
                {
                    // The recordset is obtained only after the procedure is known to exist. On the
                    // not-found path the field stays null and the finally block has nothing to
                    // release.
                    callaza_i_sboRecordset = (SAPbobsCOM.Recordset)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);

                    int li_index = 0;
                    int li_Count = callaza_a_alParams.Count;

                    // Example: 'O'Brien', 5 and true become " 'O''Brien', 5, 1", which gives EXEC
                    // P 'O''Brien', 5, 1. Doubling each quote keeps the quote inside the string
                    // literal.
                    foreach (object objParam in callaza_a_alParams)
                    {
                        li_index += 1;
                        ltipo = objParam.GetType();
                        // The separator depends only on the position in the list: the last item
                        // gets none and every other item gets ", ".
                        if (li_index == li_Count) { ls_Separator = ""; } else { ls_Separator = ", "; };

                        // String, Int32, Int64, Decimal, DateTime and Boolean values are written.
                        // Any other type is skipped and adds nothing, not even its separator, so
                        // later values move one position to the left. A null entry makes GetType
                        // throw, and the catch block reports that as an error result.
                        switch (ltipo.Name)
                        {
                            case "String":
                                ls_Params = ls_Params + "'" + objParam.ToString().Replace("'", "''") + "'" + ls_Separator;
                                break;
                            case "Int32":
                                ls_Params = ls_Params + objParam.ToString() + ls_Separator;
                                break;
                            case "Int64":
                            case "Decimal":
                            case "DateTime":
                            case "Boolean":
                                ls_Params = ls_Params + CALLAZA_m_FormatTypedParam(objParam) + ls_Separator;
                                break;
                        }
                    }

                    callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();

                    lSQLCommand = "EXEC " + callaza_a_sNameSP + ls_Params;
                    callaza_i_sboRecordset.DoQuery(lSQLCommand);

                    // The return code passed here is always "0", so the first row the procedure
                    // returns decides between success and failure.
                    ldt_Result = CALLAZA_m_GetDataTableFromRecordSet(callaza_i_sboRecordset);
                    callaza_lcls_ResultSP = this.CALLAZA_m_GenerateResultSP("0", ldt_Result);


                }
                else
                {
                    // CALLAZA_ResultSP starts with IsError true, so this result reports an error
                    // without setting the flag. The %par1% placeholder in the localized text is
                    // replaced by the procedure name.
                    callaza_lcls_ResultSP = new CALLAZA_ResultSP();
                    callaza_lcls_ResultSP.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";

                    callaza_ls_ErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_RunSP_01");
                    callaza_ls_ErrMsg = callaza_ls_ErrMsg.Replace("%par1%", callaza_a_sNameSP);

                    callaza_lcls_ResultSP.CALLAZA_p_ErrorMsg = callaza_ls_ErrMsg;

                    callaza_lcls_ResultSP.CALLAZA_p_ResultTable = new DataTable();
                }

                if (!lb_CompanyInTransaction) { callaza_i_sboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit); }

            }
            catch (System.Exception error)
            {
                // Any exception from the existence check, the query or the row reading becomes an
                // error result. Its message joins the localized text, the procedure name in braces
                // and the exception message, with a line break between them.
                if (!lb_CompanyInTransaction) { callaza_i_sboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack); }

                callaza_lcls_ResultSP = new CALLAZA_ResultSP();
                callaza_lcls_ResultSP.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";

                callaza_ls_ErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_RunSP_02");

                callaza_lcls_ResultSP.CALLAZA_p_ErrorMsg = callaza_ls_ErrMsg + " {" + callaza_a_sNameSP + "} : \r\n" + error.Message;

                callaza_lcls_ResultSP.CALLAZA_p_ResultTable = new DataTable();

            }
            finally
            {
                // Releases the recordset after every call and clears the shared field, so the next
                // call obtains a new one.
                if (callaza_i_sboRecordset != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(callaza_i_sboRecordset)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_i_sboRecordset);
                    callaza_i_sboRecordset = null;
                }
            }

            return callaza_lcls_ResultSP;
        }

        /// <summary>
        /// Ejecuta stored procedure uno a uno dentro de un procedimiento en servicios de datos.
        /// </summary>
        /// <param> callaza_a_sNameSP: Name stored procedure.</param>
        /// <param> callaza_a_alParams: Parámetros en el mismo órden preestablecido en el procedimiento almacenado.</param>
        /// <returns>El resultado de ejecutar el SP</returns>
        public CALLAZA_ResultSP CALLAZA_m_RunBatchSP(string callaza_a_sNameSP, ArrayList callaza_a_alParams, int callaza_a_iCurrentIteration,int callaza_a_iCountOfIterations)
        {
            // Runs the same steps as the two-argument CALLAZA_m_RunSP, including joining an open
            // transaction. Its error texts come from the CALLAZA_m_RunBatchSP_01 and
            // CALLAZA_m_RunBatchSP_02 keys.
            bool lb_CompanyInTransaction = false;
            CALLAZA_ResultSP callaza_lcls_ResultSP = null;
            DataTable ldt_Result = null;
            string lSQLCommand = "";
            Type ltipo = null;
            string ls_Params = " ";
            string ls_Separator = "";
            string callaza_ls_ErrMsg = String.Empty;

            try
            {
                if (callaza_i_sboCompany.InTransaction) { lb_CompanyInTransaction = true; } else { callaza_i_sboCompany.StartTransaction(); };

                if (CALLAZA_m_VerifySP(callaza_a_sNameSP))
                {
                    callaza_i_sboRecordset = (SAPbobsCOM.Recordset)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);

                    int li_index = 0;
                    int li_Count = callaza_a_alParams.Count;

                    foreach (object objParam in callaza_a_alParams)
                    {
                        li_index += 1;
                        ltipo = objParam.GetType();
                        if (li_index == li_Count) { ls_Separator = ""; } else { ls_Separator = ", "; };

                        switch (ltipo.Name)
                        {
                            case "String":
                                ls_Params = ls_Params + "'" + objParam.ToString().Replace("'", "''") + "'" + ls_Separator;
                                break;
                            case "Int32":
                                ls_Params = ls_Params + objParam.ToString() + ls_Separator;
                                break;
                            case "Int64":
                            case "Decimal":
                            case "DateTime":
                            case "Boolean":
                                ls_Params = ls_Params + CALLAZA_m_FormatTypedParam(objParam) + ls_Separator;
                                break;
                        }
                    }

                    callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();

                    lSQLCommand = "EXEC " + callaza_a_sNameSP + ls_Params;
                    callaza_i_sboRecordset.DoQuery(lSQLCommand);

                    ldt_Result = CALLAZA_m_GetDataTableFromRecordSet(callaza_i_sboRecordset);
                    callaza_lcls_ResultSP = this.CALLAZA_m_GenerateResultSP("0", ldt_Result);


                }
                else
                {
                    callaza_lcls_ResultSP = new CALLAZA_ResultSP();
                    callaza_lcls_ResultSP.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";

                    callaza_ls_ErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_RunBatchSP_01");
                    callaza_ls_ErrMsg = callaza_ls_ErrMsg.Replace("%par1%", callaza_a_sNameSP);

                    callaza_lcls_ResultSP.CALLAZA_p_ErrorMsg = callaza_ls_ErrMsg;

                    callaza_lcls_ResultSP.CALLAZA_p_ResultTable = new DataTable();
                }

                if (!lb_CompanyInTransaction) { callaza_i_sboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit); }

            }
            catch (System.Exception error)
            {
                if (!lb_CompanyInTransaction) { callaza_i_sboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack); }

                callaza_lcls_ResultSP = new CALLAZA_ResultSP();
                callaza_lcls_ResultSP.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";

                callaza_ls_ErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_RunBatchSP_02");

                callaza_lcls_ResultSP.CALLAZA_p_ErrorMsg = callaza_ls_ErrMsg + " {" + callaza_a_sNameSP + "} : \r\n" + error.Message;

                callaza_lcls_ResultSP.CALLAZA_p_ResultTable = new DataTable();
            }
            finally
            {
                if (callaza_i_sboRecordset != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(callaza_i_sboRecordset)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_i_sboRecordset);
                    callaza_i_sboRecordset = null;
                }
            }

            return callaza_lcls_ResultSP;
        }

        /// <summary>
        /// Ejecuta y devuelve el resultado de un stored procedure sin operaciones en bases de datos.
        /// </summary>
        /// <param> callaza_a_sNameSP: Name stored procedure.</param>
        /// <param> callaza_a_alParams: Parámetros en el mismo órden preestablecido en el procedimiento almacenado.</param>
        /// <param> callaza_a_bInTransaction: Indica si se ejecuta dentro de una transacción.</param>
        /// <returns>El resultado de ejecutar el SP</returns>
        public CALLAZA_ResultSP CALLAZA_m_RunSP(string callaza_a_sNameSP, ArrayList callaza_a_alParams, Boolean callaza_a_bInTransaction)
        {
            bool lb_CompanyInTransaction = false;
            CALLAZA_ResultSP callaza_lcls_ResultSP = null;
            DataTable ldt_Result = null;
            string lSQLCommand = "";
            Type ltipo = null;
            string ls_Params = " ";
            string ls_Separator = "";

            try
            {
                // When callaza_a_bInTransaction is false, no transaction is started, committed or
                // rolled back, even if none is open, and the query runs outside one.
                if (callaza_a_bInTransaction)
                { 
                    if (callaza_i_sboCompany.InTransaction) { lb_CompanyInTransaction = true; } else { callaza_i_sboCompany.StartTransaction(); };
                }

                if (CALLAZA_m_VerifySP(callaza_a_sNameSP))
                {
                    callaza_i_sboRecordset = (SAPbobsCOM.Recordset)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);

                    int li_index = 0;
                    int li_Count = callaza_a_alParams.Count;

                    foreach (object objParam in callaza_a_alParams)
                    {
                        li_index += 1;
                        ltipo = objParam.GetType();
                        if (li_index == li_Count) { ls_Separator = ""; } else { ls_Separator = ", "; };

                        switch (ltipo.Name)
                        {
                            case "String":
                                ls_Params = ls_Params + "'" + objParam.ToString().Replace("'", "''") + "'" + ls_Separator;
                                break;
                            case "Int32":
                                ls_Params = ls_Params + objParam.ToString() + ls_Separator;
                                break;
                            case "Int64":
                            case "Decimal":
                            case "DateTime":
                            case "Boolean":
                                ls_Params = ls_Params + CALLAZA_m_FormatTypedParam(objParam) + ls_Separator;
                                break;
                        }
                    }

                    callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();

                    lSQLCommand = "EXEC " + callaza_a_sNameSP + ls_Params;
                    callaza_i_sboRecordset.DoQuery(lSQLCommand);
                    ldt_Result = CALLAZA_m_GetDataTableFromRecordSet(callaza_i_sboRecordset);
                    callaza_lcls_ResultSP = this.CALLAZA_m_GenerateResultSP("0", ldt_Result);
                }
                else
                {
                    callaza_lcls_ResultSP = new CALLAZA_ResultSP();
                    callaza_lcls_ResultSP.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";
                    // This overload builds its messages in fixed English text and does not use the
                    // CALLAZA_Lang lookups.
                    callaza_lcls_ResultSP.CALLAZA_p_ErrorMsg = "Stored procedure {" + callaza_a_sNameSP + "} not exist !";
                    callaza_lcls_ResultSP.CALLAZA_p_ResultTable = new DataTable();
                }

                // Both operands are plain bools, so & gives the same result as &&. A commit
                // happens only when a transaction was requested and this call opened it.
                if (!lb_CompanyInTransaction & callaza_a_bInTransaction) { callaza_i_sboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit); }
            }
            catch (System.Exception error)
            {
                if (!lb_CompanyInTransaction & callaza_a_bInTransaction) { callaza_i_sboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack); }

                callaza_lcls_ResultSP = new CALLAZA_ResultSP();
                callaza_lcls_ResultSP.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";
                // Same layout as the localized catch messages: the procedure name in braces, a
                // line break, then the exception text.
                callaza_lcls_ResultSP.CALLAZA_p_ErrorMsg = "Stored procedure {" + callaza_a_sNameSP + "} : \r\n" + error.Message;
                callaza_lcls_ResultSP.CALLAZA_p_ResultTable = new DataTable();

            }
            finally
            {
                if (callaza_i_sboRecordset != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(callaza_i_sboRecordset)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_i_sboRecordset);
                    callaza_i_sboRecordset = null;
                }
            }

            return callaza_lcls_ResultSP;
        }

        /// <summary>
        /// Ejecuta y devuelve el resultado de un stored procedure sin operaciones en bases de datos.
        /// </summary>
        /// <param> callaza_a_sNameSP: Name stored procedure.</param>
        /// <param> callaza_a_alParams: Parámetros en el mismo órden preestablecido en el procedimiento almacenado.</param>
        /// <param> callaza_a_alParamsType: Tipos de los parámetros (V, NV, I, D).</param>
        /// <returns>El resultado de ejecutar el SP</returns>
        public CALLAZA_ResultSP CALLAZA_m_RunSP(string callaza_a_sNameSP, ArrayList callaza_a_alParams, ArrayList callaza_a_alParamsType)
        {
            // Like the two-argument CALLAZA_m_RunSP, except that each value is written according
            // to the type code at the same index, not according to its .NET type.
            bool lb_CompanyInTransaction = false;
            CALLAZA_ResultSP callaza_lcls_ResultSP = null;
            DataTable ldt_Result = null;
            string lSQLCommand = "";
            string ls_type = "";
            string ls_Params = " ";
            string ls_Separator = "";
            string callaza_ls_ErrMsg = String.Empty;

            try
            {
                if (callaza_i_sboCompany.InTransaction) { lb_CompanyInTransaction = true; } else { callaza_i_sboCompany.StartTransaction(); };

                if (CALLAZA_m_VerifySP(callaza_a_sNameSP))
                {
                    // Values and type codes are paired by index, so the two lists must have the
                    // same length. Otherwise an error result with the CALLAZA_m_RunSP_03 text is
                    // returned and no query runs.
                    if (callaza_a_alParamsType.Count == callaza_a_alParams.Count)
                    {

                        callaza_i_sboRecordset = (SAPbobsCOM.Recordset)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);


                        int li_Count = callaza_a_alParams.Count;

                        for (int li_index = 0; li_index < li_Count; li_index++)
                        {
                            // Codes are compared in upper case, so "nv" works like "NV". A null
                            // code or a null value makes ToString throw, and the catch below turns
                            // that into an error result.
                            ls_type = callaza_a_alParamsType[li_index].ToString().ToUpper();
                            if (li_index == li_Count - 1) { ls_Separator = ""; } else { ls_Separator = ", "; };

                            switch (ls_type)
                            {
                                case "V":
                                    ls_Params = ls_Params + "'" + callaza_a_alParams[li_index].ToString().Replace("'", "''") + "'" + ls_Separator;
                                    break;
                                case "NV":
                                    ls_Params = ls_Params + "N'" + callaza_a_alParams[li_index].ToString().Replace("'", "''") + "'" + ls_Separator;
                                    break;
                                case "I":
                                    ls_Params = ls_Params + CALLAZA_m_FormatNumericParam(callaza_a_alParams[li_index]) + ls_Separator;
                                    break;
                                case "D":
                                    ls_Params = ls_Params + CALLAZA_m_FormatNumericParam(callaza_a_alParams[li_index]) + ls_Separator;
                                    break;
                            }
                        }

                        callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();

                        lSQLCommand = "EXEC " + callaza_a_sNameSP + ls_Params;
                        callaza_i_sboRecordset.DoQuery(lSQLCommand);

                        ldt_Result = CALLAZA_m_GetDataTableFromRecordSet(callaza_i_sboRecordset);
                        callaza_lcls_ResultSP = this.CALLAZA_m_GenerateResultSP("0", ldt_Result);
                    }
                    else
                    {
                        callaza_lcls_ResultSP = new CALLAZA_ResultSP();
                        callaza_lcls_ResultSP.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";

                        callaza_ls_ErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_RunSP_03");
                        callaza_ls_ErrMsg = callaza_ls_ErrMsg.Replace("%par1%", callaza_a_sNameSP);

                        callaza_lcls_ResultSP.CALLAZA_p_ErrorMsg = callaza_ls_ErrMsg;

                        callaza_lcls_ResultSP.CALLAZA_p_ResultTable = new DataTable();
                    }
                }
                else
                {
                    callaza_lcls_ResultSP = new CALLAZA_ResultSP();
                    callaza_lcls_ResultSP.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";

                    callaza_ls_ErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_RunSP_01");
                    callaza_ls_ErrMsg = callaza_ls_ErrMsg.Replace("%par1%", callaza_a_sNameSP);

                    callaza_lcls_ResultSP.CALLAZA_p_ErrorMsg = callaza_ls_ErrMsg;

                    callaza_lcls_ResultSP.CALLAZA_p_ResultTable = new DataTable();
                }

                if (!lb_CompanyInTransaction) { callaza_i_sboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit); }

            }
            catch (System.Exception error)
            {
                if (!lb_CompanyInTransaction) { callaza_i_sboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack); }

                callaza_lcls_ResultSP = new CALLAZA_ResultSP();
                callaza_lcls_ResultSP.CALLAZA_p_ErrorCode = "CALLAZA_ERROR !!! ";

                callaza_ls_ErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_RunSP_02");

                callaza_lcls_ResultSP.CALLAZA_p_ErrorMsg = callaza_ls_ErrMsg + " {" + callaza_a_sNameSP + "} : \r\n" + error.Message;

                callaza_lcls_ResultSP.CALLAZA_p_ResultTable = new DataTable();

            }
            finally
            {
                if (callaza_i_sboRecordset != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(callaza_i_sboRecordset)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_i_sboRecordset);
                    callaza_i_sboRecordset = null;
                }
            }

            return callaza_lcls_ResultSP;
        }

        #region Private Functions

        /// <summary>
        /// Convierte un parámetro numérico a su literal SQL.
        /// </summary>
        /// <param> callaza_a_oValue: valor numérico del parámetro </param>
        /// <returns>Literal numérico</returns>
        private static string CALLAZA_m_FormatNumericParam(object callaza_a_oValue)
        {
            // Converts through decimal and writes with the invariant culture, so the decimal
            // separator is always "." and no group separators appear. For example, 1234.5 gives
            // "1234.5" whatever the thread culture is. A value that Convert.ToDecimal cannot
            // handle, such as a non-numeric string, throws, and the calling run method reports it
            // as an error result.
            return Convert.ToDecimal(callaza_a_oValue).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes a long or decimal as an invariant number, a date as 'yyyyMMdd HH:mm:ss' and a bool as 1 or 0.
        /// </summary>
        private static string CALLAZA_m_FormatTypedParam(object callaza_a_oValue)
        {
            // The invariant culture keeps the date digits and separators independent of the thread
            // culture. Values that are neither a date nor a bool go to the decimal path.
            if (callaza_a_oValue is DateTime) return "'" + ((DateTime)callaza_a_oValue).ToString("yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
            if (callaza_a_oValue is bool) return (bool)callaza_a_oValue ? "1" : "0";
            return CALLAZA_m_FormatNumericParam(callaza_a_oValue);
        }

        /// <summary>
        /// Genera resultado del procedimiento almacenado.
        /// </summary>
        /// <param> callaza_a_sSboReturnCode: return code DI </param>
        /// <param> callaza_a_dtResult: tabla resultado del procedimiento </param>
        /// <returns>CALLAZA_ResultSP</returns>
        private CALLAZA_ResultSP CALLAZA_m_GenerateResultSP(string callaza_a_sSboReturnCode, DataTable callaza_a_dtResult)
        {
            // Status rule: with return code "0" and at least one row, cell [0][0] is the error
            // code. "0" there means success; any other value sets IsError and takes the message
            // from cell [0][1]. A procedure whose first column holds data and not a status is read
            // the same way, so a first value of 42 is reported as error 42. If the non-zero first
            // row has only one column, reading [0][1] throws, and the run method turns that into
            // an error result.
            CALLAZA_ResultSP lcls_ResultSP = new CALLAZA_ResultSP();
            lcls_ResultSP.CALLAZA_p_SboReturnCode = callaza_a_sSboReturnCode;

            if (callaza_a_sSboReturnCode == "0") //si el return code es 0 entonces procesar
            {
                if (callaza_a_dtResult.Rows.Count != 0)
                {
                    lcls_ResultSP.CALLAZA_p_ErrorCode = callaza_a_dtResult.Rows[0][0].ToString();
                    if (lcls_ResultSP.CALLAZA_p_ErrorCode == "0") { lcls_ResultSP.CALLAZA_p_IsError = false; }
                    else
                    {
                        lcls_ResultSP.CALLAZA_p_IsError = true;
                        lcls_ResultSP.CALLAZA_p_ErrorMsg = callaza_a_dtResult.Rows[0][1].ToString();
                    }

                    // Set to false whenever at least one row came back, whether the status in that
                    // row is success or error.
                    lcls_ResultSP.CALLAZA_p_IsResultTableNullRows = false;
                }
                else
                {
                    // No rows counts as success, and IsResultTableNullRows keeps its default of
                    // true.
                    lcls_ResultSP.CALLAZA_p_IsError = false;
                }
            }

            // With any return code other than "0", IsError keeps its default of true. The table is
            // attached in every case.
            lcls_ResultSP.CALLAZA_p_ResultTable = callaza_a_dtResult;

            return lcls_ResultSP;
        }

        private DataTable CALLAZA_m_GetDataTableFromRecordSet(SAPbobsCOM.Recordset callaza_a_SboRecordSet)
        {
            // Columns are added by name only, so each one is a string column and every value is
            // stored as text.
            DataTable ldt_OutPutTable = new DataTable();
            SAPbobsCOM.Fields sboFields = null;

            try
            {
                callaza_i_clsAddOn.CALLAZA_m_SetCultureInfoUS();
                sboFields = callaza_a_SboRecordSet.Fields;

                // Two fields with the same name make Columns.Add throw. The catch below wraps that
                // exception, and the run method reports it as an error result.
                foreach (SAPbobsCOM.Field sboField in sboFields) ldt_OutPutTable.Columns.Add(sboField.Name);

                if (callaza_a_SboRecordSet.RecordCount > 0)
                {
                    // RecordCount is read once. Rows are walked from MoveFirst with exactly one
                    // MoveNext per row.
                    int iRecords = callaza_a_SboRecordSet.RecordCount;
                    callaza_a_SboRecordSet.MoveFirst();
                    string lsValue;

                    DataRow ldr_Row;

                    for (int i = 0; i < iRecords; ++i)
                    {
                        ldr_Row = ldt_OutPutTable.NewRow();

                        foreach (SAPbobsCOM.Field field in sboFields)
                        {
                            // Float values are converted to decimal and then formatted with the
                            // thread's current culture at this point. All other types use their
                            // own ToString.
                            if (field.Type == SAPbobsCOM.BoFieldTypes.db_Float) lsValue = Convert.ToDecimal(field.Value).ToString(); else lsValue = field.Value.ToString();

                            ldr_Row[field.Name] = lsValue;
                        }
                        ldt_OutPutTable.Rows.Add(ldr_Row);

                        callaza_a_SboRecordSet.MoveNext();
                    }

                }
            }
            catch (System.Exception error)
            {
                throw new Exception("CALLAZA_StroredProc :: GetDataTableFromRecordSet :: " + error.Message);
            }
            finally
            {
                // Each Field is released first, then the Fields collection itself.
                if (sboFields != null)
                {
                    foreach (SAPbobsCOM.Field f in sboFields) if (System.Runtime.InteropServices.Marshal.IsComObject(f)) System.Runtime.InteropServices.Marshal.ReleaseComObject(f);
                    if (System.Runtime.InteropServices.Marshal.IsComObject(sboFields)) System.Runtime.InteropServices.Marshal.ReleaseComObject(sboFields);
                    sboFields = null;
                }

            }

            return ldt_OutPutTable;
        }
        #endregion

        #region Private Functions For stored procedures managements

        /// <summary>
        /// Verify existing Stored Procedure.
        /// </summary>
        /// <param> callaza_a_sNameSP: stored procedure name. </param>
        /// <returns> verify </returns>
        private bool CALLAZA_m_VerifySP(string callaza_a_sNameSP)
        {
            bool lb_existsSP = false;
            CALLAZA_DataSupply ldfx_DataSupply = null;
            // Looks up the procedure by the bracketed name [dbo].[name], so only the dbo schema is
            // searched. A name that already carries a schema, such as dbo.P, becomes [dbo].[dbo.P]
            // and is matched as one object name.
            string lsqlSentence = "select * from dbo.sysobjects where id = object_id(N'[dbo].[callaza_parameter]') and OBJECTPROPERTY(id, N'IsProcedure') = 1";
            try
            {
                // Quotes in the name are doubled so the name stays inside the N'' literal. A null
                // name becomes empty and finds nothing.
                lsqlSentence = lsqlSentence.Replace("callaza_parameter", (callaza_a_sNameSP ?? string.Empty).Replace("'", "''"));

                ldfx_DataSupply = CALLAZA_m_GetDataSupply(lsqlSentence);

                if (ldfx_DataSupply.CALLAZA_p_Rows.Count > 0) lb_existsSP = true; 

            }
            catch (System.Exception error)
            {
                throw new Exception("CALLAZA_StroredProc :: VerifySP :: " + error.Message);

            }
            finally
            {
                // The DataSupply is disposed on every path, including when the query throws.
                if (ldfx_DataSupply != null) ldfx_DataSupply.Dispose();
            }

            return lb_existsSP;
        }

        #endregion

        #region Private Functions For DataSupply

        /// <summary>
        ///  Obtiene el objeto CALLAZA_DataSupply dado un comando SQL en forma de string.
        /// </summary>
        /// <param> callaza_a_sSQLCommand: String que representa el comando SQL. </param>
        /// <returns> CALLAZA_DataSupply: Objeto </returns>
        private CALLAZA_DataSupply CALLAZA_m_GetDataSupply(string callaza_a_sSQLCommand)
        {
            CALLAZA_DataSupply callaza_cls_DataSupply = null;

            try
            {
                // Any failure of the CALLAZA_DataSupply constructor is rethrown with a prefix
                // naming this class and method. CALLAZA_m_VerifySP then adds its own prefix on top
                // of it.
                callaza_cls_DataSupply = new CALLAZA_DataSupply(callaza_i_sboCompany, callaza_a_sSQLCommand);
            }
            catch (System.Exception error)
            {
                throw new Exception("CALLAZA_StroredProc :: GetDataSupply :: " + error.Message);
            }

            return callaza_cls_DataSupply;
        }
        /// <summary>
        ///  Obtiene el objeto CALLAZA_DataSupply dado un objeto Recordset como parámetro.
        /// </summary>
        /// <param> callaza_a_sboRecordset: Objeto Recordset a partir el cuál conseguir el objeto CALLAZA_DataSupply. </param>
        /// <returns> CALLAZA_DataSupply: Objeto </returns>
        private CALLAZA_DataSupply CALLAZA_m_GetDataSupply(SAPbobsCOM.Recordset callaza_a_sboRecordset)
        {
            CALLAZA_DataSupply callaza_cls_DataSupply = null;

            try
            {
                // Same wrapping as the SQL-text overload, for a DataSupply built from an existing
                // recordset.
                callaza_cls_DataSupply = new CALLAZA_DataSupply(callaza_a_sboRecordset);
            }
            catch (System.Exception error)
            {
                throw new Exception("CALLAZA_StroredProc :: GetDataSupply :: " + error.Message);
            }

            return callaza_cls_DataSupply;
        }
        #endregion
    }

    #region CALLAZA_ResultSP

    public class CALLAZA_ResultSP
    {
        /// <summary>
        /// Defaults describe a failure: IsError is true and IsResultTableNullRows is true, with no
        /// table. Every result built in CALLAZA_StoredProc sets a table, which is empty on the
        /// error paths.
        /// </summary>
        bool callaza_i_bIsError = true;
        /// <summary>
        /// Set to "0" by CALLAZA_m_GenerateResultSP. It stays empty on the error results built
        /// directly in the run methods.
        /// </summary>
        string callaza_i_sSboReturnCode = "";
        string callaza_i_sErrorCode = "";
        string callaza_i_sErrorMsg = "";
        string callaza_i_sErrorDescription = "";
        bool callaza_i_bResultTableNullRows = true;
        DataTable callaza_i_dtResult = null;

        public CALLAZA_ResultSP()
        {
        }

        public bool CALLAZA_p_IsError
        {
            get
            {
                return callaza_i_bIsError;
            }

            set
            {
                callaza_i_bIsError = value;
            }
        }

        public string CALLAZA_p_ErrorCode
        {
            get
            {
                return callaza_i_sErrorCode;
            }
            set
            {
                callaza_i_sErrorCode = value;
            }
        }

        public string CALLAZA_p_SboReturnCode
        {
            get
            {
                return callaza_i_sSboReturnCode;
            }
            set
            {
                callaza_i_sSboReturnCode = value;
            }
        }

        public string CALLAZA_p_ErrorMsg
        {
            get
            {
                return callaza_i_sErrorMsg;
            }
            set
            {
                callaza_i_sErrorMsg = value;
            }
        }

        public DataTable CALLAZA_p_ResultTable
        {
            get
            {
                return callaza_i_dtResult;
            }
            set
            {
                callaza_i_dtResult = value;
            }
        }

        public bool CALLAZA_p_IsResultTableNullRows
        {
            get
            {
                return callaza_i_bResultTableNullRows;
            }
            set
            {
                callaza_i_bResultTableNullRows = value;
            }
        }

        public string CALLAZA_p_ErrorDescription
        {
            get
            {
                // Rebuilt from the current code and message on each read, so it reflects any
                // change made to them after the result was built.
                callaza_i_sErrorDescription = "ERROR {" + callaza_i_sErrorCode + "}: " + callaza_i_sErrorMsg;
                return callaza_i_sErrorDescription;
            }
        }
    }
    #endregion
}
