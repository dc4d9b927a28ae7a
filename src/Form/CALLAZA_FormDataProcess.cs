using System;
using System.Collections;
using System.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.Record;
using SAPbobsCOM;
using SAPbouiCOM;

namespace CALLAZA.Base.Form
{
	//----------------------------------------------
	//	Class CALLAZA_FormDataProcess
	//----------------------------------------------
	#region Class CALLAZA_FormDataProcess
	public class CALLAZA_FormDataProcess
	{
		private CALLAZA_Form callaza_i_clsForm;
		private string callaza_i_sBaseFormName = "CALLAZA_FormDataProcess";
		private bool callaza_i_bRecordOnlyEstablished = false;

		//--------------
		//	Constructor
		//--------------
		public CALLAZA_FormDataProcess(CALLAZA_Form callaza_a_clsForm)
		{
			callaza_i_clsForm = callaza_a_clsForm;
		}

		//--------------
		//	Properties
		//--------------
		public CALLAZA_Form CALLAZA_p_ParentForm
		{
			get { return callaza_i_clsForm; }
		}

		public bool CALLAZA_p_RecordOnlyEstablished
		{
			get { return callaza_i_bRecordOnlyEstablished; }
		}

		//------------------------
		//	Methods - Public
		//------------------------

		/// <summary>
		/// Zaeviduje do user table nový záznam a pokud je zápis v pořádku, označí jej jako pouze založený
		/// </summary>
		public CALLAZA_RecordResult CALLAZA_m_RecordEstablish(string callaza_a_sUserTableName, out string callaza_a_sUserTablePrimaryKey, CALLAZA_Items callaza_a_clsItems, CALLAZA_AdditiveValues callaza_a_clsAdditiveValues)
		{
			CALLAZA_RecordResult clsRecordResult = null;

			callaza_a_sUserTablePrimaryKey = "";

			try
			{
				clsRecordResult = CALLAZA_m_RecordInsert(callaza_a_sUserTableName, out callaza_a_sUserTablePrimaryKey, callaza_a_clsItems, callaza_a_clsAdditiveValues);

				// Insert has just reset the flag to false on success, so the flag must be set
				// here, after the call; swapping the order would always leave it false.
				if (!clsRecordResult.CALLAZA_p_IsError)
					callaza_i_bRecordOnlyEstablished = true;
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return clsRecordResult;
		}

		/// <summary>
		/// Do uživatelské user table zaeviduje nový záznam z obsahu dodaných datových položek a doplňkových hodnot
		/// </summary>
		/// <param name="callaza_a_sUserTableName">User table, do které budeme zapisovat</param>
		/// <param name="callaza_a_sUserTablePrimaryKey">Primary key aktuálně zapsaného záznamu</param>
		/// <returns>Návratovou hodnotu třídy CALLAZA_RecordResult</returns>
		public CALLAZA_RecordResult CALLAZA_m_RecordInsert(string callaza_a_sUserTableName, out string callaza_a_sUserTablePrimaryKey, CALLAZA_Items callaza_a_clsItems, CALLAZA_AdditiveValues callaza_a_clsAdditiveValues)
		{
			CALLAZA_RecordResult clsRecordResult = null;
			CALLAZA_Record clsRecord = null;

			string sCode = "";
			string sNewPrimaryKey = "";

			callaza_a_sUserTablePrimaryKey = "";

			try
			{

				//získám nový Code pro uživatelskou tabulku
				sNewPrimaryKey = callaza_i_clsForm.CALLAZA_p_Bussiness.CALLAZA_m_GetUserTableNewPrimaryKey(callaza_a_sUserTableName);
				// The same derived value becomes both Code and Name below, while the raw key is
				// stored separately and is the only thing returned to the caller.
				sCode = CALLAZA_m_GetCode(sNewPrimaryKey);

				//předám na vstup třídy CALLAZA_Record Primary key nového záznamu
				clsRecord = new CALLAZA_Record(callaza_i_clsForm.CALLAZA_p_AddOn.CALLAZA_p_SboCompany, callaza_a_sUserTableName);
				clsRecord.CALLAZA_p_Code = sCode;
				clsRecord.CALLAZA_p_Name = sCode;
				// The unconverted key goes into the primary key field, while Code holds the form
				// produced by CALLAZA_m_GetCode; update and delete find the record by applying
				// CALLAZA_m_GetCode to that raw key again.
				clsRecord.CALLAZA_m_SetUserTablePrimaryKey(callaza_a_sUserTableName, sNewPrimaryKey);

				CALLAZA_m_ProcessItemsValues(clsRecord, callaza_a_clsItems);
				CALLAZA_m_ProcessAdditiveValues(clsRecord, callaza_a_clsAdditiveValues);

				//proveď insert
				clsRecordResult = clsRecord.CALLAZA_m_Add();


				//Pokud je INSERT v pořádku pak nastav na výstupu nový Primary key
				if (!clsRecordResult.CALLAZA_p_IsError)
				{
					// The output key is set only when the add succeeds; on an error result it
					// stays empty, which lets callers tell that nothing was written.
					callaza_a_sUserTablePrimaryKey = sNewPrimaryKey;
					// A successful plain insert clears any earlier "only established" mark;
					// CALLAZA_m_RecordEstablish relies on this and sets the flag again afterwards.
					callaza_i_bRecordOnlyEstablished = false;
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				// The record is disposed on every path, including when a step above throws, so it
				// must not be kept or reused after this method returns.
				if (clsRecord != null)
					clsRecord.Dispose();
			}

			return clsRecordResult;
		}

		/// <summary>
		/// V uživatelské user table updatuje záznam identifikovaný primary key z obsahu dodaných datových položek a doplňkových hodnot
		/// </summary>
		/// <param name="callaza_a_sUserTablePrimaryKey">Primary key toho záznamu, který chceme updatovat</param>
		/// <returns>Návratovou hodnotu třídy CALLAZA_RecordResult</returns>
		public CALLAZA_RecordResult CALLAZA_m_RecordUpdate(string callaza_a_sUserTableName, string callaza_a_sUserTablePrimaryKey, CALLAZA_Items callaza_a_clsItems, CALLAZA_AdditiveValues callaza_a_clsAdditiveValues)
		{
			CALLAZA_RecordResult clsRecordResult = null;
			CALLAZA_Record clsRecord = null;

			try
			{
				clsRecord = new CALLAZA_Record(callaza_i_clsForm.CALLAZA_p_AddOn.CALLAZA_p_SboCompany, callaza_a_sUserTableName);

				// The record is located by Code, so the caller must pass the same raw key that was
				// used at insert; CALLAZA_m_GetCode turns it into the stored form.
				clsRecord.CALLAZA_p_Code = CALLAZA_m_GetCode(callaza_a_sUserTablePrimaryKey);

				CALLAZA_m_ProcessItemsValues(clsRecord, callaza_a_clsItems);
				CALLAZA_m_ProcessAdditiveValues(clsRecord, callaza_a_clsAdditiveValues);

				//proveď update
				clsRecordResult = clsRecord.CALLAZA_m_Update();

				// Only a successful update clears the "only established" mark; a failed update
				// leaves it as it was.
				if (!clsRecordResult.CALLAZA_p_IsError)
					callaza_i_bRecordOnlyEstablished = false;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (clsRecord != null)
					clsRecord.Dispose();
			}

			return clsRecordResult;
		}

		/// <summary>
		///  V uživatelské user table updatuje záznam identifikovaný primary key z obsahu daného řádku matice a doplňkových hodnot
		/// </summary>
		public CALLAZA_RecordResult CALLAZA_m_RecordUpdateFromMatrixRow(int callaza_a_iRow, string callaza_a_sUserTableName, string callaza_a_sUserTablePrimaryKey, CALLAZA_ColumnsMtx callaza_a_clsColumnsMtx, CALLAZA_AdditiveValues callaza_a_clsAdditiveValues)
		{
			CALLAZA_RecordResult clsRecordResult = null;
			CALLAZA_Record clsRecord = null;

			try
			{
				clsRecord = new CALLAZA_Record(callaza_i_clsForm.CALLAZA_p_AddOn.CALLAZA_p_SboCompany, callaza_a_sUserTableName);

				clsRecord.CALLAZA_p_Code = CALLAZA_m_GetCode(callaza_a_sUserTablePrimaryKey);

				// This reads the given row into the column objects first, so the row number must
				// be valid for the matrix behind the columns.
				CALLAZA_m_ProcessColumnsMtxValues(callaza_a_iRow, clsRecord, callaza_a_clsColumnsMtx);
				CALLAZA_m_ProcessAdditiveValues(clsRecord, callaza_a_clsAdditiveValues);

				//proveď update
				clsRecordResult = clsRecord.CALLAZA_m_Update();

				if (!clsRecordResult.CALLAZA_p_IsError)
					callaza_i_bRecordOnlyEstablished = false;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (clsRecord != null) clsRecord.Dispose();
			}

			return clsRecordResult;
		}

		/// <summary>
		/// Smaže v user table záznam identifikovaný primary key
		/// </summary>
		/// <param name="callaza_a_sUserTableName">User table, ve které se bude mazat</param>
		/// <param name="callaza_a_sUserTablePrimaryKey">Primary key mazaného záznamu</param>
		/// <returns>Návratovou hodnotu třídy CALLAZA_RecordResult</returns>
		public CALLAZA_RecordResult CALLAZA_m_RecordDelete(string callaza_a_sUserTableName, string callaza_a_sUserTablePrimaryKey)
		{
			CALLAZA_RecordResult clsRecordResult = null;
			CALLAZA_Record clsRecord = null;

			try
			{
				clsRecord = new CALLAZA_Record(callaza_i_clsForm.CALLAZA_p_AddOn.CALLAZA_p_SboCompany, callaza_a_sUserTableName);

				// Delete does not change the "only established" flag, so after removing an
				// established record the flag may still be true.
				clsRecord.CALLAZA_p_Code = CALLAZA_m_GetCode(callaza_a_sUserTablePrimaryKey);

				//proveď delete primary key
				clsRecordResult = clsRecord.CALLAZA_m_Remove();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (clsRecord != null) clsRecord.Dispose();
			}

			return clsRecordResult;
		}

		/// <summary>
		/// Otestuje, zda všechny povinné položky formuláře mají vyplněnou hodnotu
		/// </summary>
		public bool CALLAZA_m_TestMandatoryItems(out string callaza_a_sErrMessage)
		{
			string sErrMsgHeader = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_TestMandatoryItems_01");

			callaza_a_sErrMessage = "";
			bool bRetVal = true;

			foreach (CALLAZA_Item clsItem in CALLAZA_p_ParentForm.CALLAZA_p_Items.CALLAZA_p_MandatoryItems)
			{

				if (clsItem.CALLAZA_p_Value == "")
				{

					// A blank mandatory field counts as an error only in add or update mode; in
					// other modes the method returns true with an empty message.
					if (callaza_i_clsForm.CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_ADD_MODE || callaza_i_clsForm.CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
					{
						bRetVal = false;
						// Messages are joined with no separator, so each item's message must carry
						// its own spacing or line break.
						callaza_a_sErrMessage = callaza_a_sErrMessage + clsItem.CALLAZA_p_MandatoryErrMsg;
					}

				}

			}

			if (!bRetVal)
				callaza_a_sErrMessage = sErrMsgHeader + callaza_a_sErrMessage;

			return bRetVal;
		}

		/// <summary>
		/// Otestuje, zda všechny povinné položky formuláře mají vyplněnou hodnotu podle typu navázaného datového zdroje
		/// </summary>
		public bool CALLAZA_m_TestMandatoryItemsU(out string callaza_a_sErrMessage)
		{
			string sErrMsgHeader = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_TestMandatoryItemsU_01");

			callaza_a_sErrMessage = "";
			bool bRetVal = true;

			//nabindováno z datasourců
			SAPbouiCOM.DBDataSources sboDBDataSources = callaza_i_clsForm.CALLAZA_p_SboForm.DataSources.DBDataSources;
			SAPbouiCOM.BoFieldsType eDBField;

			SAPbouiCOM.UserDataSources sboUserDataSources = callaza_i_clsForm.CALLAZA_p_SboForm.DataSources.UserDataSources;
			SAPbouiCOM.BoDataType eUserField;

			string sValue = "";
			string sType = "";

			//Test na povinné položky CALLAZA_m_TestMandatoryItems provádíme pouze tehdy, pokud jsme v režimu ADD nebo UPDATE
			try
			{
				// Unlike CALLAZA_m_TestMandatoryItems, this version reads the live control text
				// and decides by the bound source's type whether blank or zero means missing.
				if (callaza_i_clsForm.CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_ADD_MODE || callaza_i_clsForm.CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
				{
					foreach (CALLAZA_Item clsItem in CALLAZA_p_ParentForm.CALLAZA_p_Items.CALLAZA_p_MandatoryItems)
					{
						SAPbouiCOM.Item sboItem = clsItem.CALLAZA_p_SboItem;

						#region CALLAZA_m_TestMandatoryItemsU - TestvMandatoryItems
						//test nalezeni objektu v DataSources
						switch (sboItem.Type)
						{
							case SAPbouiCOM.BoFormItemTypes.it_EDIT:
								SAPbouiCOM.EditText sboEditText = (SAPbouiCOM.EditText)sboItem.Specific;
								sValue = sboEditText.String;

								//nutno rozlišit usertable nebo userdatasource
								if (sboEditText.DataBind.TableName == null || sboEditText.DataBind.TableName == "")
								{
									eUserField = sboUserDataSources.Item(sboEditText.DataBind.Alias).DataType;

									switch (eUserField)
									{
										case BoDataType.dt_SHORT_TEXT:
										case BoDataType.dt_LONG_TEXT:
										case BoDataType.dt_DATE:
											// Text and date fields count as missing when empty.
											// Every other type is treated as numeric, so a value
											// of 0 also counts as missing, e.g. "0,00" fails.
											sType = "A";
											break;
										default:
											sType = "N";
											break;
									}
								}
								else
								{
									eDBField = sboDBDataSources.Item(sboEditText.DataBind.TableName).Fields.Item(sboEditText.DataBind.Alias).Type;

									switch (eDBField)
									{
										case BoFieldsType.ft_AlphaNumeric:
										case BoFieldsType.ft_Date:
										case BoFieldsType.ft_Text:
											sType = "A";
											break;
										default:
											sType = "N";
											break;
									}
								}
								break;
							case SAPbouiCOM.BoFormItemTypes.it_LINKED_BUTTON:
								SAPbouiCOM.EditText sboEditTextL = (SAPbouiCOM.EditText)sboItem.Specific;
								sValue = sboEditTextL.String;

								//nutno rozlišit usertable nebo userdatasource
								if (sboEditTextL.DataBind.TableName == null || sboEditTextL.DataBind.TableName == "")
								{
									eUserField = sboUserDataSources.Item(sboEditTextL.DataBind.Alias).DataType;

									switch (eUserField)
									{
										case BoDataType.dt_SHORT_TEXT:
										case BoDataType.dt_LONG_TEXT:
										case BoDataType.dt_DATE:
											sType = "A";
											break;
										default:
											sType = "N";
											break;
									}
								}
								else
								{
									eDBField = sboDBDataSources.Item(sboEditTextL.DataBind.TableName).Fields.Item(sboEditTextL.DataBind.Alias).Type;

									switch (eDBField)
									{
										case BoFieldsType.ft_AlphaNumeric:
										case BoFieldsType.ft_Date:
										case BoFieldsType.ft_Text:
											sType = "A";
											break;
										default:
											sType = "N";
											break;
									}
								}
								break;
							case SAPbouiCOM.BoFormItemTypes.it_COMBO_BOX:
								SAPbouiCOM.ComboBox sboComboBox = (SAPbouiCOM.ComboBox)sboItem.Specific;

								//ke komě. je chybně připojen ennumerator a nelze vyčíst zda je něco vybrane nebo ne
								try
								{
									sValue = sboComboBox.Selected.Value;
								}
								catch
								{
									sValue = "";
								}

								//nutno rozlišit usertable nebo userdatasource
								if (sboComboBox.DataBind.TableName == null || sboComboBox.DataBind.TableName == "")
								{
									eUserField = sboUserDataSources.Item(sboComboBox.DataBind.Alias).DataType;

									switch (eUserField)
									{
										case BoDataType.dt_SHORT_TEXT:
										case BoDataType.dt_LONG_TEXT:
										case BoDataType.dt_DATE:
											sType = "A";
											break;
										default:
											sType = "N";
											break;
									}
								}
								else
								{
									eDBField = sboDBDataSources.Item(sboComboBox.DataBind.TableName).Fields.Item(sboComboBox.DataBind.Alias).Type;

									switch (eDBField)
									{
										case BoFieldsType.ft_AlphaNumeric:
										case BoFieldsType.ft_Date:
										case BoFieldsType.ft_Text:
											sType = "A";
											break;
										default:
											sType = "N";
											break;
									}
								}
								break;
							// Other item types are not checked: an empty type passes the check below.
							default:     //robustnost
								sType = "";
								break;
						}
						#endregion

						//ověření hodnot
						if ((sType == "A" && sValue == "") || (sType == "N" && callaza_i_clsForm.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_i_clsForm.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(sValue)) == 0))
						{
							bRetVal = false;
							callaza_a_sErrMessage = callaza_a_sErrMessage + clsItem.CALLAZA_p_MandatoryErrMsg;
						}
					}
				}

			}
			catch (Exception ex)
			{
				throw ex;
			}


			if (!bRetVal)
				callaza_a_sErrMessage = sErrMsgHeader + callaza_a_sErrMessage;

			return bRetVal;
		}

		/// <summary>
		/// Otestuje, zda všechny povinné sloupce matice mají v každém řádku vyplněnou hodnotu
		/// </summary>
		public bool CALLAZA_m_TestMandatoryColumns(out string callaza_a_sErrMessage, string callaza_a_sMatrixUID, bool callaza_a_bEmptyBottomRow)
		{
			string sErrMsgHeader = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_TestMandatoryColumns_01");

			callaza_a_sErrMessage = "";
			bool bRetVal = true;

			var htb = new Hashtable();

			//Test na povinné položky CALLAZA_m_TestMandatoryColumns provádíme pouze tehdy, pokud jsme v režimu ADD nebo UPDATE
			try
			{
				if (callaza_i_clsForm.CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_ADD_MODE || callaza_i_clsForm.CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
				{


					CALLAZA_Matrix clsMatrix = CALLAZA_p_ParentForm.CALLAZA_p_Matrixes[callaza_a_sMatrixUID];
					int iRowsCount = clsMatrix.CALLAZA_m_RowsCount();
					// When the matrix keeps a blank row at the bottom for new input, that row is
					// excluded so it is not reported as missing data.
					if (callaza_a_bEmptyBottomRow) iRowsCount--;

					//pokud nejsou žádné řádky, pak v metodě nepokračuji
					if (iRowsCount > 0)
					{
						BoDataType eUserField;

						string sValue = "";

						// Matrix rows are 1-based, so the loop runs from 1 to the count inclusive.
						for (int ixRow = 1; ixRow <= iRowsCount; ixRow++)
						{
							// This loads the row into the column objects; the values read below
							// belong to this row only.
							clsMatrix.CALLAZA_m_GetLineData(ixRow);

							foreach (CALLAZA_ColumnMtx clsColumnMtx in clsMatrix.CALLAZA_p_ColumnsMtx.CALLAZA_p_MandatoryColumns)
							{
								// The table holds one entry per column, so a column that is empty
								// in several rows is reported once, not once per row.
								if (!htb.ContainsKey(clsColumnMtx.CALLAZA_p_ColumnUID))
									htb.Add(clsColumnMtx.CALLAZA_p_ColumnUID, "");

								eUserField = clsColumnMtx.CALLAZA_p_SboUserDataSource.DataType;
								sValue = clsColumnMtx.CALLAZA_p_ValueConverted;


								switch (eUserField)
								{
									case BoDataType.dt_SHORT_TEXT:
									case BoDataType.dt_LONG_TEXT:
									case BoDataType.dt_DATE:
										if (sValue == "")
										{
											bRetVal = false;
											htb[clsColumnMtx.CALLAZA_p_ColumnUID] = clsColumnMtx.CALLAZA_p_MandatoryErrMsg;
										}
										break;
									default:
										// Any non-text type is parsed as a number here without
										// format conversion, so zero or an unparsable value is
										// taken as missing.
										if (callaza_i_clsForm.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(sValue) == 0)
										{
											bRetVal = false;
											htb[clsColumnMtx.CALLAZA_p_ColumnUID] = clsColumnMtx.CALLAZA_p_MandatoryErrMsg;
										}
										break;
								}
							}
						}
					}
				}

			}
			catch (Exception ex)
			{
				throw ex;
			}

			if (!bRetVal)
			{
				callaza_a_sErrMessage = sErrMsgHeader;

				// Hashtable order is not defined, so the column messages may appear in any order.
				// Columns that passed keep their empty string and add nothing.
				foreach (DictionaryEntry deItem in htb)
					callaza_a_sErrMessage = callaza_a_sErrMessage + (string)deItem.Value;
			}


			return bRetVal;
		}

		/// <summary>
		/// Otestuje, zda všechny povinné sloupce matice mají v každém řádku vyplněnou hodnotu podle typu navázaného datového zdroje
		/// </summary>
		public bool CALLAZA_m_TestMandatoryColumnsU(out string callaza_a_sErrMessage, string callaza_a_sMatrixUID, bool callaza_a_bEmptyBottomRow)
		{
			string sErrMsgHeader = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_TestMandatoryColumnsU_01");

			callaza_a_sErrMessage = "";
			bool bRetVal = true;

			var htb = new Hashtable();

			//Test na povinné položky CALLAZA_m_TestMandatoryColumns provádíme pouze tehdy, pokud jsme v režimu ADD nebo UPDATE
			SAPbouiCOM.BoFormItemTypes eColumnType;
			//nabindovat z datasourců
			SAPbouiCOM.DBDataSources sboDBDataSources = callaza_i_clsForm.CALLAZA_p_SboForm.DataSources.DBDataSources;
			SAPbouiCOM.BoFieldsType eDBField;

			SAPbouiCOM.UserDataSources sboUserDataSources = callaza_i_clsForm.CALLAZA_p_SboForm.DataSources.UserDataSources;
			SAPbouiCOM.BoDataType eUserField;

			SAPbouiCOM.Column sboColumn;
			SAPbouiCOM.Cells colCells;
			//nabindovat z columnů
			string sValue = "";
			string sType = "";

			// Outside add and update mode the method returns true at once and never reads the
			// matrix.
			if (callaza_i_clsForm.CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_ADD_MODE || callaza_i_clsForm.CALLAZA_p_SboForm.Mode == SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
			{
				SAPbouiCOM.Matrix sboMatrix = (SAPbouiCOM.Matrix)callaza_i_clsForm.CALLAZA_p_SboForm.Items.Item(callaza_a_sMatrixUID).Specific;
				CALLAZA_Matrix clsMatrix = CALLAZA_p_ParentForm.CALLAZA_p_Matrixes[callaza_a_sMatrixUID];

				int iRowsCount = clsMatrix.CALLAZA_m_RowsCount();
				// The same bottom-row rule applies here: e.g. 5 rows with an empty bottom row
				// means rows 1 to 4 are checked.
				if (callaza_a_bEmptyBottomRow) iRowsCount--;

				//pokud nejsou žádné řádky, pak v metodě nepokračuji
				if (iRowsCount > 0)
				{
					for (int ixRow = 1; ixRow <= iRowsCount; ixRow++)
					{
						clsMatrix.CALLAZA_m_GetLineData(ixRow);

						foreach (CALLAZA_ColumnMtx clsColumnMtx in clsMatrix.CALLAZA_p_ColumnsMtx.CALLAZA_p_MandatoryColumns)
						{
							#region CALLAZA_m_TestMandatoryColumnsU - TestvMandatoryColumns

							sboColumn = sboMatrix.Columns.Item(clsColumnMtx.CALLAZA_p_ColumnUID);
							eColumnType = sboColumn.Type;

							// Keyed by the column's UniqueID, so each failing column appears in
							// the message once whatever the number of failing rows.
							if (!htb.ContainsKey(sboColumn.UniqueID))
								htb.Add(sboColumn.UniqueID, "");
							//test nalezeni objektu v DataSources
							if (sboColumn.DataBind.TableName == null || sboColumn.DataBind.TableName == "")
							{
								eUserField = sboUserDataSources.Item(sboColumn.DataBind.Alias).DataType;

								switch (eUserField)
								{
									case BoDataType.dt_SHORT_TEXT:
									case BoDataType.dt_LONG_TEXT:
									case BoDataType.dt_DATE:
										sType = "A";
										break;
									default:
										sType = "N";
										break;
								}

								// For a user data source the value comes from the source itself,
								// not the cell; after the line data for this row has been loaded,
								// it reflects the current row.
								sValue = sboUserDataSources.Item(sboColumn.DataBind.Alias).ValueEx;
							}
							else
							{
								eDBField = sboDBDataSources.Item(sboColumn.DataBind.TableName).Fields.Item(sboColumn.DataBind.Alias).Type;

								switch (eDBField)
								{
									case BoFieldsType.ft_AlphaNumeric:
									case BoFieldsType.ft_Date:
									case BoFieldsType.ft_Text:
										sType = "A";
										break;
									default:
										sType = "N";
										break;
								}

								colCells = sboColumn.Cells;

								// Column types not listed are not checked: an empty type passes the
								// check below.
								switch (eColumnType)
								{
									case BoFormItemTypes.it_STATIC:
										// A static column cell is still read through the EditText
										// interface to get its text.
										SAPbouiCOM.EditText sboEditTextS = (SAPbouiCOM.EditText)colCells.Item(ixRow).Specific;
										sValue = sboEditTextS.String;
										break;
									case BoFormItemTypes.it_EDIT:
										SAPbouiCOM.EditText sboEditText = (SAPbouiCOM.EditText)colCells.Item(ixRow).Specific;
										sValue = sboEditText.String;
										break;
									case BoFormItemTypes.it_LINKED_BUTTON:
										SAPbouiCOM.EditText sboEditTextL = (SAPbouiCOM.EditText)colCells.Item(ixRow).Specific;
										sValue = sboEditTextL.String;
										break;
									case BoFormItemTypes.it_COMBO_BOX:
										SAPbouiCOM.ComboBox sboComboBox = (SAPbouiCOM.ComboBox)colCells.Item(ixRow).Specific;

										//ke komě. je chybně připojen ennumerator a nelze vyčíst zda je něco vybrane nebo ne
										try
										{
											sValue = sboComboBox.Selected.Value;
										}
										catch
										{
											sValue = "";
										}
										break;

									default:
										sType = "";
										break;
								}
							}

							#endregion

							//ověření hodnot
							if ((sType == "A" && sValue == "") || (sType == "N" && callaza_i_clsForm.CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(callaza_i_clsForm.CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(sValue)) == 0))
							{
								bRetVal = false;
								htb[sboColumn.UniqueID] = clsColumnMtx.CALLAZA_p_MandatoryErrMsg;
							}
						}
					}
				}
			}

			if (!bRetVal)
			{
				callaza_a_sErrMessage = sErrMsgHeader;

				foreach (DictionaryEntry deItem in htb)
					callaza_a_sErrMessage = callaza_a_sErrMessage + (string)deItem.Value;
			}


			return bRetVal;
		}

		//------------------------
		//	Methods - Private
		//------------------------
		#region Methods - Private
		/// <summary>
		/// Nadefiuje data z dodaných datových položek (itemu) do třídy CALLAZA_Record určené ke insertu nebo update
		/// </summary>
		/// <param name="callaza_a_clsRecord">Třída CALLAZA_Record na kterou se budou datové položky nadefinovávat</param>
		private void CALLAZA_m_ProcessItemsValues(CALLAZA_Record callaza_a_clsRecord, CALLAZA_Items callaza_a_clsItems)
		{
			if (callaza_a_clsItems != null)
			{
				string sDBTable = callaza_a_clsRecord.CALLAZA_p_UserTable;

				foreach (CALLAZA_Item clsItem in callaza_a_clsItems)
				{
					//hledám záznam pouze v těch datových položek které mají DB obžnou usertable na kterou se mapuje metoda a tabulka v rámci classy
					if (clsItem.CALLAZA_p_Mapping.CALLAZA_m_Contains(sDBTable))
					{
						string sDBField = clsItem.CALLAZA_p_Mapping[sDBTable].CALLAZA_p_FieldName;

						string sValue;

						// Date fields go through the date conversion with true; all other types
						// use the already converted value.
						if (clsItem.CALLAZA_p_SboUserDataSource.DataType == BoDataType.dt_DATE)
							sValue = clsItem.CALLAZA_m_ValueDateConverted(true);
						else
							sValue = clsItem.CALLAZA_p_ValueConverted;

						// Field values are written in list order; a later additive value for the
						// same field can overwrite it, since additive values are processed after
						// items.
						callaza_a_clsRecord.CALLAZA_m_SetUserFieldAndValue(sDBField, sValue);
					}

				}
			}
		}

		/// <summary>
		/// Nadefiuje data z daného řádku matice do třídy CALLAZA_Record určené ke insertu nebo update
		/// </summary>
		/// <param name="callaza_a_clsRecord">Třída CALLAZA_Record na kterou se budou datové položky nadefinovávat</param>
		/// <param name="callaza_a_clsColumnsMtx">Seznam datových položek</param>
		private void CALLAZA_m_ProcessColumnsMtxValues(int callaza_a_iRow, CALLAZA_Record callaza_a_clsRecord, CALLAZA_ColumnsMtx callaza_a_clsColumnsMtx)
		{
			if (callaza_a_clsColumnsMtx != null)
			{
				string sDBTable = callaza_a_clsRecord.CALLAZA_p_UserTable;

				CALLAZA_Matrix clsMatrix = callaza_a_clsColumnsMtx.CALLAZA_p_ParentMatrix;
				// The row must be loaded before the loop because each column's converted value
				// refers to the loaded line.
				clsMatrix.CALLAZA_m_GetLineData(callaza_a_iRow);

				foreach (CALLAZA_ColumnMtx clsColumnMtx in callaza_a_clsColumnsMtx)
				{
					//hledám záznam pouze v těch datových položek které mají DB obžnou usertable na kterou se mapuje metoda a tabulka v rámci classy
					if (clsColumnMtx.CALLAZA_p_MappingMtx.CALLAZA_m_Contains(sDBTable))
					{
						string sDBField = clsColumnMtx.CALLAZA_p_MappingMtx[sDBTable].CALLAZA_p_FieldName;

						string sValue;

						if (clsColumnMtx.CALLAZA_p_SboUserDataSource.DataType == BoDataType.dt_DATE)
							sValue = clsColumnMtx.CALLAZA_m_ValueDateConverted(true);
						else
							sValue = clsColumnMtx.CALLAZA_p_ValueConverted;

						callaza_a_clsRecord.CALLAZA_m_SetUserFieldAndValue(sDBField, sValue);
					}

				}
			}
		}

		/// <summary>
		/// Nadefiuje data z dodaných položek AdditiveValues do třídy CALLAZA_Record určené ke insertu nebo update
		/// </summary>
		/// <param name="callaza_a_clsRecord">Třída CALLAZA_Record na kterou se budou datové položky nadefinovávat</param>
		private void CALLAZA_m_ProcessAdditiveValues(CALLAZA_Record callaza_a_clsRecord, CALLAZA_AdditiveValues callaza_a_clsAdditiveValues)
		{
			if (callaza_a_clsAdditiveValues != null)
			{
				string sDBTable = callaza_a_clsRecord.CALLAZA_p_UserTable;

				foreach (CALLAZA_AdditiveValue clsAdditiveValue in callaza_a_clsAdditiveValues)
				{
					// Only additive values whose table name exactly matches the record's table are
					// applied; the comparison is case-sensitive.
					if (clsAdditiveValue.CALLAZA_p_Table == sDBTable)
					{
						string sDBField = clsAdditiveValue.CALLAZA_p_Field;

						string sValue = clsAdditiveValue.CALLAZA_p_Value;

						callaza_a_clsRecord.CALLAZA_m_SetUserFieldAndValue(sDBField, sValue);
					}

				}
			}
		}


		private string CALLAZA_m_GetCode(string callaza_a_sUserTablePrimaryKey)
		{
			// Every Code passes through this one method with length 8, so insert, update and
			// delete always derive the same Code from the same key.
			return callaza_i_clsForm.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_a_sUserTablePrimaryKey, 8);
		}

		#endregion
	}
	#endregion
}
//----------------------------------------------
//	/Class CALLAZA_FormDataProcess
//----------------------------------------------
