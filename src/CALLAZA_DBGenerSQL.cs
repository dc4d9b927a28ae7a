/*
 * Creates or updates SAP Business One metadata from a structure DataSet. User tables and user
 * fields go through the DI API metadata objects, user-defined objects are built with their child
 * tables and form columns, and SQL Server functions, procedures and indexes are created through
 * dynamic SQL. Three public entry points run the private builders in a fixed order and pass one
 * running counter through them. Every processed item raises the Inserting event, and its status
 * line is padded and written to a log that the constructor opens. A settable cancel flag is
 * checked before each item, and every entry point closes the log when it ends.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Collections;
using System.IO;
using System.Text;

namespace CALLAZA.Base
{
	namespace DBGenerSql
	{
		/// <summary>
		/// This class builds the following components: tables and structure fields, stored procedures, and 
		/// user-defined objects
		/// according to the custom tables as defined in the XML input file.
		/// Two moments of the generation are identified:
		/// - (CALLAZA_m_DBGenerCompany) generating tables, fields and user-defined objects
		/// - (CALLAZA_m_DBGenerStoredProcedures) generating stored procedures and SQL indexes, only in SQL Server databases
		/// This class provides a method to document the results of the generation 
		/// </summary>
		public class CALLAZA_DBGenerSQL
		{
			// Class variables
			private CALLAZA.Base.AddOn.CALLAZA_AddOn				callaza_i_clsAddOn;
			/// <summary>
			/// Company connection. It supplies every DI API metadata object and the company, server
			/// and database details written into the log header.
			/// </summary>
			private SAPbobsCOM.Company						callaza_i_sboCompany;		
			/// <summary>
			/// Form key passed to the language lookup and to every message box, so all localized
			/// texts of this class are found under this one name.
			/// </summary>
			private string									callaza_i_sBaseFormName				= "CALLAZA_DBGenerSQL";
			/// <summary>
			/// Namespace prefixes that decide which tables and objects count as add-on owned. A
			/// name qualifies when it contains the first prefix anywhere, or the second prefix when
			/// that one is not empty. With an empty first prefix, IndexOf returns 0 and every name
			/// qualifies.
			/// </summary>
			private string          						callaza_i_sPrefixNamespace			= "";
			private string          						callaza_i_sPrefixNamespace2			= "";
			/// <summary>
			/// Separator placed between an item name and its status text. AlignMessage searches for
			/// this same string to find where padding goes, so both uses must stay identical. It is
			/// seven characters long: a tab, five dots and a space.
			/// </summary>
			private string									callaza_i_sDistance					= "\t..... ";
			/// <summary>
			/// Localized status texts, loaded once in the constructor. callaza_i_sExist is used for
			/// items left unchanged or not handled, callaza_i_sGenOK for created items,
			/// callaza_i_sGenChyba on failure, callaza_i_sStorno for a cancel and callaza_i_sModOK
			/// for modified items. Every progress line ends with one of them.
			/// </summary>
			private string          						callaza_i_sExist					= "";						
			private string									callaza_i_sGenOK					= "";
			private string									callaza_i_sGenChyba					= "";
			private string									callaza_i_sStorno					= "";	
			private string									callaza_i_sModOK					= "";	
			/// <summary>
			/// Cancel flag, set from outside through CALLAZA_p_Storno. Every builder loop tests it
			/// before its next item, and each entry point tests it once more at the end. When it is
			/// set, the result becomes false and the cancel text is logged and shown.
			/// </summary>
			private bool									callaza_i_bStorno					= false;
			/// <summary>
			/// Target line width for AlignMessage. While it stays 0, no message is shorter than it,
			/// so lines are written without any padding.
			/// </summary>
			private int										callaza_i_iProcessMessageWidth      = 0;
			/// <summary>
			/// Full path of the log file, kept together with the writer open on it. Both are
			/// cleared when opening, writing or closing fails, which turns later WriteLog calls
			/// into no-ops for this instance.
			/// </summary>
			private string                  				callaza_i_sLogFile					= "";
			private System.IO.StreamWriter  				callaza_i_strWriter					= null;
			/// <summary>
			/// Raised once for each processed item. It carries the estimated total, the running
			/// count, the item code and the aligned status line.
			/// </summary>
			public event callaza_InsertingEventHandler			callaza_Inserting;
			#region constructor region


			/// <summary>
			/// Constructor support
			/// </summary>
			/// <param name="callaza_a_clsAddOn"> Reference to Add-on in which it is running </param>
			/// <param name="callaza_a_sboCompany"> Reference to Company in which it is running </param>
			/// <param name="callaza_a_sLogFile"> Name of the log file to be generated </param>
			/// <param name="callaza_a_alVersions"> Array of registered versions, of the Add-on and components </param>
			public CALLAZA_DBGenerSQL(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn, SAPbobsCOM.Company callaza_a_sboCompany, ref string callaza_a_sLogFile, ArrayList callaza_a_alVersions)
			{
				// Get Add-on and SAP Company referneces
				callaza_i_clsAddOn				= callaza_a_clsAddOn;
				// The add-on object is used throughout for namespace prefixes, message boxes, SQL
				// execution and the reports directory, so it must be fully initialised before this
				// class is constructed.
				callaza_i_sboCompany			= callaza_a_sboCompany;

				// Get the specific namespaces for the Add-on
				callaza_i_sPrefixNamespace		= callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace;
				callaza_i_sPrefixNamespace2		= callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace2;

				// Get language messages
				callaza_i_sExist				= CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_DBGenerSQL_01"); 
				// The five texts are read once here and reused for every status line. A change of
				// language during a run therefore does not affect lines already built by this
				// instance.
				callaza_i_sGenOK				= CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_DBGenerSQL_02"); 
				callaza_i_sGenChyba				= CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_DBGenerSQL_03");
				callaza_i_sStorno				= CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_DBGenerSQL_04");
				callaza_i_sModOK				= CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_DBGenerSQL_05"); 

				// Create Log if it was not created before this moment or
				// open an existing log
				if (callaza_a_sLogFile == "")
				{
					CALLAZA_m_CreateLog(true, callaza_a_alVersions); // create log
					// If CreateLog failed, it reset callaza_i_sLogFile to empty, so the caller
					// gets an empty path back and the next instance will try to create a new log
					// again.
					callaza_a_sLogFile = callaza_i_sLogFile;	// update the parameter with the log name (so that will not be created the log next time)
				}
				else
				{
					// The given path is stored before CreateLog runs. CreateLog in append mode
					// opens callaza_i_sLogFile directly and writes no header, so the old file
					// simply continues.
					callaza_i_sLogFile = callaza_a_sLogFile;
					CALLAZA_m_CreateLog (false, callaza_a_alVersions);	// open log
				}

			}
			#endregion constructor support

			#region properties region
			/// <summary>
			/// Write-only. The value is read by the generation loops as described on
			/// callaza_i_bStorno; setting it to false again only affects items not yet reached.
			/// </summary>
			public bool CALLAZA_p_Storno
			{
				set
				{
					callaza_i_bStorno			= value;					
				}
			}

			/// <summary>
			/// Write-only. It sets the width that AlignMessage pads each progress line to, so it
			/// should be set before any entry point is called.
			/// </summary>
			public int CALLAZA_p_ProcessMessageWidth
			{
				set
				{
					callaza_i_iProcessMessageWidth = value;
				}
			}
			#endregion properties region						

			#region generation region

			/// <summary>
			/// This function is called when creating tables, fields and user defined objects
			/// </summary>
			/// <param name="callaza_a_dsClassDataset">Structure in SQL instruction</param>
			/// <param name="callaza_a_iMaxCounter">Estimated unit of generation</param>
			/// <param name="callaza_a_iIncrementCount">Number of generation units already performed</param>
			/// <returns>Returns "True" if success</returns>
			public bool CALLAZA_m_DBGenerCompany(DataSet callaza_a_dsClassDataset, 
				int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount) 
			{
				// The result starts as true and is only ever lowered. A failed table step skips
				// the field step entirely, and a failed field step, a cancel or an exception each
				// give false.
				bool callaza_l_bResult					= true;

				// The builders log SAP errors themselves and throw on unexpected failures, with
				// their own name as a prefix. Those exceptions end up in the catch below, which
				// logs the text and shows it in a message box instead of passing it on to the
				// caller.
				try			
				{							
					// Free memory space, in order to have enough memory for this challenging process
					System.GC.Collect();
					System.GC.WaitForPendingFinalizers();
																			
					// Build user tables					
					if (CALLAZA_m_CreateUserTables(callaza_a_dsClassDataset, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount))
					{
						// Build user fields
						if (!CALLAZA_m_CreateUserFields(callaza_a_dsClassDataset, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount))						           	
							callaza_l_bResult					= false;
					}
					else
						callaza_l_bResult						= false;

					//9.1.02
					if (callaza_i_bStorno)
					{
						// forced break (cancel)
						callaza_l_bResult						= false;
						// The cancel is reported here even when both builders ran to completion,
						// because the flag is checked only after them. The caller then still
						// receives false.
						CALLAZA_m_WriteLog(callaza_i_sStorno);
						callaza_i_clsAddOn.CALLAZA_m_MessageBox(callaza_i_sBaseFormName, callaza_i_sStorno, 1, "", "", "");	// ce nu pun caption gaseste automat
					}
				}

				catch (System.Exception ex)
				{
					callaza_l_bResult						= false;					
					CALLAZA_m_WriteLog(ex.Message);
					callaza_i_clsAddOn.CALLAZA_m_MessageBox(callaza_i_sBaseFormName, ex.Message, 1, "", "", "");	// ce nu pun caption gaseste automat
				}
				finally
				{
					// The log writer is flushed and closed at the end of every entry point,
					// whether it succeeded, returned false or threw.
					CALLAZA_m_CloseLog();
				}

				return callaza_l_bResult;
			}

			#region stored procedures, functions and indexes

			#region stored procedures

			/// <summary>
			/// This function is called when creating C# Stored Procedures / C# Functions / SQL Indexes
			/// </summary>
			/// <param name="callaza_a_dsClassDataset">Structure in SQL instruction</param>
			/// <param name="callaza_a_iMaxCounter">Estimated unit of generation</param>
			/// <param name="callaza_a_iIncrementCount">Number of generation units already performed</param>
			/// <param name="callaza_a_sErrorMessage">Error message if is returned false</param>
			/// <returns>Returns "True" if success</returns>
			public bool CALLAZA_m_DBGenerStoredProcedures(DataSet callaza_a_dsClassDataset, 
				int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount, out string callaza_a_sErrorMessage)
				{
				// Functions, procedures and indexes are built in that order, each only when the
				// DataSet holds a table of that name. A missing table is not an error. A failing
				// step does not stop the later ones, and the text returned is the one from the
				// last step that failed.
				callaza_a_sErrorMessage					= "";
				string callaza_l_sStepError				= "";	// each step clears its own text: keep the text of the step that failed
				bool callaza_l_bResult					= true;
   			
				try			
				{									
					// Free memory space, in order to have enough memory for this challenging process
					System.GC.Collect();
					System.GC.WaitForPendingFinalizers();
							
					// Build functions (if the case)					 
					if (callaza_a_dsClassDataset.Tables.Contains("function")) 
					{
						// Every step receives the same ref counter, so progress numbers continue
						// across functions, procedures and indexes without restarting.
						if (!CALLAZA_m_CreateFunctions(callaza_a_dsClassDataset, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount, out callaza_l_sStepError))
						{
							callaza_l_bResult				= false;
							callaza_a_sErrorMessage			= callaza_l_sStepError;
						}
					}

					// Build stored procedures
					if (callaza_a_dsClassDataset.Tables.Contains("procedure")) 
					{
						if (!CALLAZA_m_CreateStoredProcedures(callaza_a_dsClassDataset, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount, out callaza_l_sStepError))
						{
							callaza_l_bResult				= false;
							callaza_a_sErrorMessage			= callaza_l_sStepError;
						}
					}

					// Build indexes (if the case)
					if (callaza_a_dsClassDataset.Tables.Contains("index")) 
					{
						if (!CALLAZA_m_CreateIndexes(callaza_a_dsClassDataset, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount, out callaza_l_sStepError))
						{
							callaza_l_bResult				= false;
							callaza_a_sErrorMessage			= callaza_l_sStepError;
						}
					}	

					//9.1.02
					if (callaza_i_bStorno)
					{
						// forced break (cancel)
						callaza_l_bResult						= false;
						CALLAZA_m_WriteLog(callaza_i_sStorno);
						callaza_i_clsAddOn.CALLAZA_m_MessageBox(callaza_i_sBaseFormName, callaza_i_sStorno, 1, "", "", "");	// ce nu pun caption gaseste automat
					}
				}

				catch (System.Exception ex)
				{
					// Exceptions reaching this point come from outside the steps' own handlers,
					// which already catch, log and show their errors. callaza_a_sErrorMessage
					// keeps whatever a step set before the exception.
					callaza_l_bResult						= false;										
					CALLAZA_m_WriteLog(ex.Message);
					callaza_i_clsAddOn.CALLAZA_m_MessageBox(callaza_i_sBaseFormName, ex.Message, 1, "", "", "");	// ce nu pun caption gaseste automat
				}
				finally
				{
					CALLAZA_m_CloseLog();
				}

				return callaza_l_bResult;
			}			
			#endregion stored procedures

			#region user defined objects

			/// <summary>
			/// This function is called when creating User Defined Objects
			/// </summary>
			/// <param name="callaza_a_dsClassDataset">Structure in SQL instruction</param>
			/// <param name="callaza_a_iMaxCounter">Estimated unit of generation</param>
			/// <param name="callaza_a_iIncrementCount">Number of generation units already performed</param>
			/// <returns>Returns "True" if success</returns>
			public bool CALLAZA_m_DBGenerObjects(DataSet callaza_a_dsClassDataset, int callaza_a_iMaxCounter, 
				ref int callaza_a_iIncrementCount) 
			{
				// Same frame as the other entry points: collect garbage, run the object builder,
				// apply the cancel check, report exceptions and close the log in any case.
				bool callaza_l_bResult					= true;
			
				try			
				{				
					// Free memory space, in order to have enough memory for this challenging process
					System.GC.Collect();
					System.GC.WaitForPendingFinalizers();
											
					 // Build user defined objects
					if (!CALLAZA_m_CreateUserObjects(callaza_a_dsClassDataset, callaza_a_iMaxCounter, ref callaza_a_iIncrementCount)) 
						callaza_l_bResult					= false;
							
					//9.1.02
					if (callaza_i_bStorno)
					{
						// forced break (cancel)
						callaza_l_bResult						= false;
						CALLAZA_m_WriteLog(callaza_i_sStorno);
						callaza_i_clsAddOn.CALLAZA_m_MessageBox(callaza_i_sBaseFormName, callaza_i_sStorno, 1, "", "", "");	// ce nu pun caption gaseste automat
					}
				}

				catch (System.Exception ex)
				{
					callaza_l_bResult						= false;										
					CALLAZA_m_WriteLog(ex.Message);
					callaza_i_clsAddOn.CALLAZA_m_MessageBox(callaza_i_sBaseFormName, ex.Message, 1, "", "", "");	// ce nu pun caption gaseste automat
				}
				finally
				{
					CALLAZA_m_CloseLog();
				}				

				return callaza_l_bResult;
			}
			#endregion user defined objects

			#endregion stored procedures, functions and indexes
			#endregion generation

			#region generation support region

			#region tables and fields
			/// <summary>
			/// Create the user tables
			/// </summary>
			/// <param name="callaza_a_dsClassDataset"></param>
			/// <param name="callaza_a_iMaxCounter"></param>
			/// <param name="callaza_a_iIncrementCount"></param>
			/// <returns></returns>
			private bool CALLAZA_m_CreateUserTables(DataSet callaza_a_dsClassDataset, 
				int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount) 
			{
				// Returns false if any table add or update fails or if the loop is cancelled.
				// After a failed table it continues with the remaining ones. Only an exception
				// stops it, and that exception is rethrown with a "CreateUserTables ::" prefix.
				bool callaza_l_bResult							= true; 
				DataRowCollection callaza_l_drcTables		= null;
				string callaza_l_sTableName						= string.Empty;			
				string callaza_l_sTableDescription				= string.Empty;				
				string callaza_l_sDescription					= "Description"	+ CALLAZA_Lang.CALLAZA_p_MessagesLng;	// into the XML file we must have info for each supported languages (otherwise the basic language is taken)
				// Both column names get a language suffix appended. With a suffix X, a row's
				// "DescriptionX" is preferred over "Description" when it exists and is not empty,
				// and "CLCreateX" decides whether the row is processed at all.
				string callaza_l_sCLCreate						= "CLCreate"	+ callaza_i_clsAddOn.CALLAZA_p_LngSpecCL;	// new element is searched into the XML file
				bool callaza_l_bCreateObject					= true;			// by default, the object is created
				// Table type used when the row has no BoUTBTableType column. SetBoUTBTableType
				// maps this text to bott_NoObject.
				string callaza_l_sKV_NoObject					= "bott_NoObject";
				string callaza_l_sBoUTBTableType				= string.Empty;			
				SAPbobsCOM.UserTablesMD callaza_l_sboUserTables	= null;				
				int callaza_l_iReturnCode						= 0;
				long callaza_l_lMessageMaxCounter				= callaza_a_iMaxCounter;
				long callaza_l_lMessageIncrementCount			= callaza_a_iIncrementCount;
				string callaza_l_sCurrentItemCode				= "";
				string callaza_l_sMessageText					= "";
				
				try 
				{
					// A single UserTablesMD object serves all rows. GetByKey loads an existing
					// table into it, and the finally block releases the COM reference.
					callaza_l_sboUserTables						= (SAPbobsCOM.UserTablesMD)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserTables);
					// The DataSet must contain a table named "Table". Otherwise the name indexer
					// returns null, Rows throws, and the catch turns that into a prefixed
					// exception.
					callaza_l_drcTables						= callaza_a_dsClassDataset.Tables["Table"].Rows;
					
					// add all the tables defined into the cods file
					foreach(DataRow callaza_l_drgTableRow in callaza_l_drcTables) 
					{				
						// A cancel leaves the loop at once. Tables not yet reached get no event,
						// so the counter stays below the estimated total.
						if (callaza_i_bStorno)
						{
							// forced break (cancel)
							callaza_l_bResult					= false;
							break; 
						}

						//Check if CLCreate [Y,N] "" exists. If [N] do no create, otherwise create.
						callaza_l_bCreateObject				= true;
						// Only the value "NO", in any letter case, skips a row. A missing column,
						// an empty cell or any other value lets the row be processed. A skipped
						// row raises no event and does not advance the counter.
						if (callaza_l_drgTableRow.Table.Columns.Contains(callaza_l_sCLCreate))
							if (callaza_l_drgTableRow[callaza_l_sCLCreate].ToString().ToUpper() == "NO")
								callaza_l_bCreateObject		= false;

						if (callaza_l_bCreateObject)
						{
							callaza_l_sTableName			= callaza_l_drgTableRow["Name"].ToString();					
							
							// verify if in structure file is an description - multilanguage implementation for 9.0
							if ((callaza_l_drgTableRow.Table.Columns.Contains(callaza_l_sDescription)) && (callaza_l_drgTableRow[callaza_l_sDescription].ToString() != "")) 
								callaza_l_sTableDescription	= callaza_l_drgTableRow[callaza_l_sDescription].ToString(); 
							else
								callaza_l_sTableDescription	= callaza_l_drgTableRow["Description"].ToString(); 
							
							// check for specific inforamtion for 9.1 based on XML structure file - BoUTBTableType
							callaza_l_sBoUTBTableType		= callaza_l_sKV_NoObject;
							// Without a BoUTBTableType column the default text stays, so new
							// tables are created as bott_NoObject.
							if (callaza_l_drgTableRow.Table.Columns.Contains("BoUTBTableType"))									
								callaza_l_sBoUTBTableType	= callaza_l_drgTableRow["BoUTBTableType"].ToString();

							// The item code reported in the event is the table name exactly as
							// written in the XML. Tables whose names carry none of the namespace
							// prefixes are never touched; they are only reported with the exists
							// text and still counted.
							callaza_l_sCurrentItemCode		= callaza_l_sTableName;							
							
							// check if the table is a UserDB table
							// for the moment the namespace is required
							if ((callaza_l_sTableName.IndexOf(callaza_i_sPrefixNamespace) != -1) 
								|| ((callaza_i_sPrefixNamespace2 != "") && (callaza_l_sTableName.IndexOf(callaza_i_sPrefixNamespace2)) != -1)) 
							{																								
								// GetByKey returns false when no user table of that name exists
								// yet. The table is then added with its name, description and
								// type, and the name is passed without the "@" that the field code
								// puts in front of add-on table names.
								if (!callaza_l_sboUserTables.GetByKey(callaza_l_sTableName)) 
								{
									callaza_l_sboUserTables.TableName			= callaza_l_sTableName;
									callaza_l_sboUserTables.TableDescription	= callaza_l_sTableDescription;
									
									// set the predefined object type
									CALLAZA_m_SetBoUTBTableType(callaza_l_sboUserTables, callaza_l_sBoUTBTableType);							
							
									// A non-zero return code marks a DI API failure. The company's
									// last error is written to the log, the result becomes false,
									// and the loop continues with the next table.
									callaza_l_iReturnCode		= callaza_l_sboUserTables.Add();
									if (callaza_l_iReturnCode == 0) 
										callaza_l_sMessageText	= CALLAZA_m_AlignMessage("{" + callaza_l_sTableName + "}" + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);  
									else 
									{
										callaza_l_bResult 		= false;
										callaza_l_sMessageText	= CALLAZA_m_AlignMessage("{" + callaza_l_sTableName + "}" + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);  
										CALLAZA_m_ErrorWriteLog("CreateUserTables");
									}
								}
								else 
								{
									// For an existing table only the description is compared and
									// updated. The table type from the XML is not applied to
									// tables that already exist.
									if (callaza_l_sTableDescription != callaza_l_sboUserTables.TableDescription)
									{
										callaza_l_sboUserTables.TableDescription = callaza_l_sTableDescription;
										callaza_l_iReturnCode				= callaza_l_sboUserTables.Update();
										if (callaza_l_iReturnCode == 0) 
											callaza_l_sMessageText			= CALLAZA_m_AlignMessage("{" + callaza_l_sTableName + "}" + callaza_i_sDistance + callaza_i_sModOK, callaza_i_sDistance);  
										else 
										{
											callaza_l_bResult 				= false;
											callaza_l_sMessageText			= CALLAZA_m_AlignMessage("{" + callaza_l_sTableName + "}" + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);  
											CALLAZA_m_ErrorWriteLog("ModifyUserTables");
										}
									}
									else
										callaza_l_sMessageText		= CALLAZA_m_AlignMessage("{" + callaza_l_sTableName + "}" + callaza_i_sDistance + callaza_i_sExist, callaza_i_sDistance);  
								}
							}
							else
								callaza_l_sMessageText			= CALLAZA_m_AlignMessage("{" + callaza_l_sTableName + "}" + callaza_i_sDistance + callaza_i_sExist, callaza_i_sDistance);  
					
							// generate event, in order to pass the info for external listeners
							callaza_a_iIncrementCount			= callaza_a_iIncrementCount + 1;
							callaza_l_lMessageIncrementCount	= callaza_a_iIncrementCount;
							// The counter advances and the event fires for every processed row,
							// whether it was created, updated, unchanged or failed. Example: with
							// a running count of 7 and three processed tables, the events report
							// 8, 9 and 10, and the caller's count ends at 10.
							CALLAZA_InsertingEventArgs aux		= new CALLAZA_InsertingEventArgs(callaza_l_lMessageMaxCounter, callaza_l_lMessageIncrementCount, callaza_l_sCurrentItemCode, callaza_l_sMessageText);
							CALLAZA_m_OnInserting(aux);							
						}
					}
				}

				catch (System.Exception ex) 
				{
					// The original exception is replaced by a new one that carries only its
					// message, with this method's name in front. The message box of the entry
					// point therefore shows which builder failed.
					callaza_l_bResult							= false;
					CALLAZA_m_ErrorWriteLog("CreateUserTables");					
					throw new System.Exception("CreateUserTables :: " + ex.Message);
				}				

				finally 
				{									
					// The metadata object is a COM object. It is released explicitly here rather
					// than left to the garbage collector, whether the loop ended normally or by an
					// exception.
					if (callaza_l_sboUserTables != null) 
					{
						if (System.Runtime.InteropServices.Marshal.IsComObject(callaza_l_sboUserTables)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboUserTables);
						callaza_l_sboUserTables					= null;
					}
				}

				return callaza_l_bResult;
			}			
			
			/// <summary>
			/// setare obiectul prefedinit 
			/// </summary>
			/// <param name="callaza_a_sboUserTablesMD"></param>
			/// <param name="callaza_a_sBoUTBTableType"></param>
			private void CALLAZA_m_SetBoUTBTableType(SAPbobsCOM.UserTablesMD callaza_a_sboUserTablesMD, string callaza_a_sBoUTBTableType) 
			{				
				// Matching ignores letter case and surrounding spaces, so "bott_Document" and "
				// BOTT_DOCUMENT " give the same type. Any other text leaves TableType untouched,
				// keeping whatever the metadata object already had.
				switch (callaza_a_sBoUTBTableType.ToUpper().Trim())
				{										
					case "BOTT_NOOBJECT":
						callaza_a_sboUserTablesMD.TableType				= SAPbobsCOM.BoUTBTableType.bott_NoObject;
						break;
					case "BOTT_DOCUMENT":
						callaza_a_sboUserTablesMD.TableType				= SAPbobsCOM.BoUTBTableType.bott_Document;
						break;
					case "BOTT_DOCUMENTLINES":
						callaza_a_sboUserTablesMD.TableType				= SAPbobsCOM.BoUTBTableType.bott_DocumentLines;
						break;
					case "BOTT_MASTERDATA":
						callaza_a_sboUserTablesMD.TableType				= SAPbobsCOM.BoUTBTableType.bott_MasterData;
						break;
					case "BOTT_MASTERDATALINES":
						callaza_a_sboUserTablesMD.TableType				= SAPbobsCOM.BoUTBTableType.bott_MasterDataLines;
						break;
				}
			}
			/// <summary>
			/// Create the user fields
			/// </summary>
			/// <param name="callaza_a_dsClassDataset"></param>
			/// <param name="callaza_a_iMaxCounter"></param>
			/// <param name="callaza_a_iIncrementCount"></param>
			/// <returns></returns>
			private bool CALLAZA_m_CreateUserFields(DataSet callaza_a_dsClassDataset, int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount) 
			{
				// Walks every "Table" row and its field child rows. Fields missing from the table
				// are created and existing ones are modified. A failed field only makes the result
				// false, a cancel stops both loops, and an exception is rethrown with a
				// "CreateUserFields ::" prefix.
				bool callaza_l_bResult									= true;
				ArrayList callaza_l_alUserFields						= null;
				DataRowCollection callaza_l_drcTables					= null;
				DataRow [] callaza_l_drcTableUserFields					= null;
				SAPbobsCOM.UserFieldsMD callaza_l_sboUserFieldsMD		= null;
				// Name of the DataRelation that links each table row to its column rows. The
				// DataSet must define it, or GetChildRows throws and the whole step ends through
				// the catch.
				string callaza_l_sTableNameID							= "Table_Column";
				string callaza_l_sTableName								= string.Empty;
				string callaza_l_sColumnName							= string.Empty;
				string callaza_l_sColumnAlias							= string.Empty;
				string callaza_l_sDescription							= "Description"	+ CALLAZA_Lang.CALLAZA_p_MessagesLng;	// into the XML file we must have info for each supported languages (otherwise the basic language is taken)
				string callaza_l_sCLCreate								= "CLCreate"	+ callaza_i_clsAddOn.CALLAZA_p_LngSpecCL;	// new element is searched into the XML file, instead of element passed into the user interface					
				bool callaza_l_bCreateObject							= true;					

				// Stays true until the first processed field of a table. That field's status line
				// then starts with a line break, which separates the fields of different tables in
				// the output.
				bool callaza_l_bFirstLine								= false;
				long callaza_l_lMessageMaxCounter						= callaza_a_iMaxCounter;
				long callaza_l_lMessageIncrementCount					= callaza_a_iIncrementCount;
				string callaza_l_sCurrentItemCode						= "";
				string callaza_l_sMessageText							= "";

				try 
				{
					callaza_l_drcTables									= callaza_a_dsClassDataset.Tables["Table"].Rows;

					// Add the user defined fields to the DB
					foreach (DataRow callaza_l_drgTableRow in callaza_l_drcTables) 
					{
						callaza_l_bFirstLine							= true;						
						if (callaza_i_bStorno)
						{
							// forced break (cancel)
							callaza_l_bResult							= false;
							// A cancel here ends the outer table loop. A cancel inside the inner
							// field loop only leaves that loop, and the outer loop then stops at
							// its next check.
							break; 
						}
						
						//Check if CLCreate [Y,N] "" exists. If [N] do no create, otherwise create.
						callaza_l_bCreateObject							= true;
						// Tables are filtered by the same "NO" rule as in CreateUserTables, so a
						// table skipped there also gets no fields here.
						if (callaza_l_drgTableRow.Table.Columns.Contains(callaza_l_sCLCreate))
							if (callaza_l_drgTableRow[callaza_l_sCLCreate].ToString().ToUpper() == "NO")
								callaza_l_bCreateObject					= false;											

						if (callaza_l_bCreateObject)
						{
							callaza_l_sTableName						= callaza_l_drgTableRow["Name"].ToString();
							// The list of existing field names is fetched once per table. Each XML
							// field is then looked up in it as "U_" plus its trimmed name to
							// choose between create and modify.
							callaza_l_alUserFields						= CALLAZA_m_GetUserFields(callaza_l_sTableName);
						
							callaza_l_drcTableUserFields				= callaza_l_drgTableRow.GetChildRows(callaza_l_sTableNameID);
					
							foreach (DataRow callaza_l_drgFieldRow in callaza_l_drcTableUserFields) 
							{
								if (callaza_i_bStorno)
								{
									// forced break (cancel)
									callaza_l_bResult					= false;
									break; 
								}
								
								//Check if CLCreate [Y,N] "" exists. If [N] do no create, otherwise create.
								callaza_l_bCreateObject					= true;
								// The same "NO" rule applies to each field row. Skipped fields
								// neither raise an event nor count.
								if (callaza_l_drgFieldRow.Table.Columns.Contains(callaza_l_sCLCreate))
									if (callaza_l_drgFieldRow[callaza_l_sCLCreate].ToString().ToUpper() == "NO")
										callaza_l_bCreateObject			= false;			

								if (callaza_l_bCreateObject) 
								{
									// A fresh UserFieldsMD object is taken for every field, and
									// the previous one is released first. Values loaded or set for
									// one field therefore never carry over into the next.
									if (callaza_l_sboUserFieldsMD != null) 
									{
										if (System.Runtime.InteropServices.Marshal.IsComObject(callaza_l_sboUserFieldsMD)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboUserFieldsMD);
										callaza_l_sboUserFieldsMD		= null;
									}

									callaza_l_sboUserFieldsMD			= (SAPbobsCOM.UserFieldsMD)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserFields);

									// get attributes
									callaza_l_sColumnName				= callaza_l_drgFieldRow["Name"].ToString();
									// This builds the alias in the same form as the names held in
									// callaza_l_alUserFields. For example, an XML name of " Qty"
									// gives "U_Qty". The untrimmed name is still what gets passed
									// on for creation.
									callaza_l_sColumnAlias				= "U_" + callaza_l_sColumnName.Trim();
									callaza_l_sCurrentItemCode			= callaza_l_sColumnName;

									// verify if in structure file is an description - multilanguage implementation for 9.0
									string callaza_l_sColumnDescription;
									
									if ((callaza_l_drgFieldRow.Table.Columns.Contains(callaza_l_sDescription)) && (callaza_l_drgFieldRow[callaza_l_sDescription].ToString() != "")) 
										callaza_l_sColumnDescription	= callaza_l_drgFieldRow[callaza_l_sDescription].ToString(); 
									else
										callaza_l_sColumnDescription	= callaza_l_drgFieldRow["Description"].ToString().Trim();	

									// The BoFieldType and BoFldSubType columns are required.
									// Reading a missing column throws and ends the whole method
									// through the catch.
									string callaza_l_sColumnBoFieldType	= callaza_l_drgFieldRow["BoFieldType"].ToString();
									string callaza_l_sColumnBoFldSubType = callaza_l_drgFieldRow["BoFldSubType"].ToString();
									// Size defaults to "0" when the column is missing or the cell
									// is DBNull. An empty but non-null cell stays empty and makes
									// Int32.Parse in SetSize throw.
									string callaza_l_sColumnSize		= "0";
									if (callaza_l_drgFieldRow.Table.Columns.Contains("Size"))
										if (callaza_l_drgFieldRow["Size"] != System.DBNull.Value)
											callaza_l_sColumnSize			= callaza_l_drgFieldRow["Size"].ToString();
									string callaza_l_sColumnDefaultValue = string.Empty;
									// Without a DefaultValue column the default is the empty
									// string, which is also what gets compared against a stored
									// default when the field already exists.
									if (callaza_l_drgFieldRow.Table.Columns.Contains("DefaultValue"))														
										callaza_l_sColumnDefaultValue	= callaza_l_drgFieldRow["DefaultValue"].ToString();
				
									//Create or modify the User Field
									if (!callaza_l_alUserFields.Contains(callaza_l_sColumnAlias)) 
									{
										// Both helpers fill callaza_l_sMessageText with the status
										// line. A false return only lowers the result, and the
										// loop moves on to the next field.
										if (!CALLAZA_m_CreateUserField(callaza_l_sboUserFieldsMD, callaza_l_sTableName, callaza_l_sColumnName, 
											callaza_l_sColumnDescription, callaza_l_sColumnBoFieldType,
											callaza_l_sColumnBoFldSubType, callaza_l_sColumnSize,
											callaza_l_sColumnDefaultValue, out callaza_l_sMessageText))
											callaza_l_bResult			= false;
									}
									else 
									{
										if (!CALLAZA_m_ModifyUserField(callaza_l_sboUserFieldsMD, callaza_l_sTableName, callaza_l_sColumnName, 
											callaza_l_sColumnDescription, callaza_l_sColumnBoFieldType,
											callaza_l_sColumnBoFldSubType, callaza_l_sColumnSize,
											callaza_l_sColumnDefaultValue, out callaza_l_sMessageText))
											callaza_l_bResult			= false;
									}
															
									// AlignMessage also writes the line to the log, so each field
									// is logged once, here. The extra line break applies only to
									// the first processed field of each table.
									if (callaza_l_bFirstLine) 
									{
										callaza_l_sMessageText			= CALLAZA_m_AlignMessage("\r\n" + callaza_l_sMessageText, callaza_i_sDistance);
										callaza_l_bFirstLine			= false;
									}
									else					
										callaza_l_sMessageText			= CALLAZA_m_AlignMessage(callaza_l_sMessageText, callaza_i_sDistance);
									
									// generate event, in order to pass the info for external listeners
									callaza_a_iIncrementCount			= callaza_a_iIncrementCount + 1;
									callaza_l_lMessageIncrementCount	= callaza_a_iIncrementCount;
									CALLAZA_InsertingEventArgs aux		= new CALLAZA_InsertingEventArgs(callaza_l_lMessageMaxCounter, callaza_l_lMessageIncrementCount, callaza_l_sCurrentItemCode, callaza_l_sMessageText);
									// One event is raised per processed field, including failed or
									// unchanged ones. The counter therefore counts table rows in
									// CreateUserTables and field rows here, both against the same
									// estimated total.
									CALLAZA_m_OnInserting(aux);																		
								}
							}
						}
					}
				}

				catch (System.Exception ex)	
				{
					callaza_l_bResult							= false;
					CALLAZA_m_ErrorWriteLog("CreateUserFields");					
					throw new System.Exception("CreateUserFields :: " + ex.Message);
				}				

				finally 
				{				
					// Only the last UserFieldsMD object is still held here, because each earlier
					// one was released before the next one was taken.
					if (callaza_l_sboUserFieldsMD != null) 
					{
						if (System.Runtime.InteropServices.Marshal.IsComObject(callaza_l_sboUserFieldsMD)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboUserFieldsMD);
						callaza_l_sboUserFieldsMD					= null;
					}
				}

				return callaza_l_bResult;
			}


			/// <summary>
			/// Create a new user field for the current table
			/// </summary>
			/// <param name="callaza_a_sboUserFieldsMD"></param>
			/// <param name="callaza_a_sTableName"></param>
			/// <param name="callaza_a_sUserFieldName"></param>
			/// <param name="callaza_a_sDescription"></param>
			/// <param name="callaza_a_sBoFieldTypes"></param>
			/// <param name="callaza_a_sBoFldSubTypes"></param>
			/// <param name="callaza_a_sSize"></param>
			/// <param name="callaza_a_sDefaultValue"></param>
			/// <param name="callaza_a_sInsertingCurrentMessage"></param>
			/// <returns></returns>
			private bool CALLAZA_m_CreateUserField(SAPbobsCOM.UserFieldsMD callaza_a_sboUserFieldsMD,
				string callaza_a_sTableName,string callaza_a_sUserFieldName, string callaza_a_sDescription, string callaza_a_sBoFieldTypes, 
				string callaza_a_sBoFldSubTypes, string callaza_a_sSize, string callaza_a_sDefaultValue, out string callaza_a_sInsertingCurrentMessage) 
			{
				// Works on the caller's metadata object. It fills the table, name, description,
				// default, type, subtype and size, then calls Add. A non-zero return code yields
				// false and a failure line, while an exception, including an invalid size, is
				// rethrown with the field alias in its text.
				bool callaza_l_bResult								= true;				
				callaza_a_sInsertingCurrentMessage					= string.Empty;

				try 
				{						
					// Add-on tables are addressed with a leading "@", so a prefixed table "T1" is
					// passed as "@T1". Tables without a prefix are passed exactly as named.
					if ((callaza_a_sTableName.IndexOf(callaza_i_sPrefixNamespace) != -1) || ((callaza_i_sPrefixNamespace2 != "") && (callaza_a_sTableName.IndexOf(callaza_i_sPrefixNamespace2) != -1))) 
					{
						callaza_a_sboUserFieldsMD.TableName = "@" + callaza_a_sTableName;
					}
					else
						callaza_a_sboUserFieldsMD.TableName = callaza_a_sTableName;

					callaza_a_sboUserFieldsMD.Name			= callaza_a_sUserFieldName;
					callaza_a_sboUserFieldsMD.Description	= callaza_a_sDescription;
					callaza_a_sboUserFieldsMD.DefaultValue  = callaza_a_sDefaultValue;

					// Type and subtype must be set before SetSize, because SetSize reads both to
					// decide whether EditSize applies at all.
					CALLAZA_m_SetBoFieldTypes(callaza_a_sboUserFieldsMD, callaza_a_sBoFieldTypes);
					CALLAZA_m_SetBoFldSubTypes(callaza_a_sboUserFieldsMD, callaza_a_sBoFldSubTypes);
					CALLAZA_m_SetSize(callaza_a_sboUserFieldsMD, callaza_a_sSize);
				
					int callaza_l_iRetCode				= callaza_a_sboUserFieldsMD.Add();
					if (callaza_l_iRetCode == 0)
					{
						// The status line has the form "{table} -> U_name", followed by the
						// separator and the status text. For table "T1" and field "Qty", it starts
						// with "{T1} -> U_Qty" and then the separator.
						callaza_a_sInsertingCurrentMessage	= "{" + callaza_a_sTableName + "} -> U_" + callaza_a_sUserFieldName + callaza_i_sDistance + callaza_i_sGenOK; 																			
					}
					else 
					{						
						callaza_l_bResult					= false;						
						callaza_a_sInsertingCurrentMessage	= "{" + callaza_a_sTableName + "} -> U_" + callaza_a_sUserFieldName + callaza_i_sDistance + callaza_i_sGenChyba;  
						CALLAZA_m_ErrorWriteLog("CreateUserField");
					}
				}
				catch (System.Exception ex)
				{
					callaza_l_bResult						= false;										
					CALLAZA_m_ErrorWriteLog("CreateUserField");					
					throw new System.Exception("CreateUserField :: {U_" + callaza_a_sUserFieldName + "} " + ex.Message);	
				}

				return callaza_l_bResult;
			}

			/// <summary>
			/// Modifies an existing user field for the current table
			/// </summary>
			/// <param name="callaza_a_sboUserFieldsMD"></param>
			/// <param name="callaza_a_sTableName"></param>
			/// <param name="callaza_a_sUserFieldName"></param>
			/// <param name="callaza_a_sDescription"></param>
			/// <param name="callaza_a_sBoFieldTypes"></param>
			/// <param name="callaza_a_sBoFldSubTypes"></param>
			/// <param name="callaza_a_sSize"></param>
			/// <param name="callaza_a_sDefaultValue"></param>
			/// <param name="callaza_a_sInsertingCurrentMessage"></param>
			/// <returns></returns>			
			private bool CALLAZA_m_ModifyUserField(SAPbobsCOM.UserFieldsMD callaza_a_sboUserFieldsMD,
				string callaza_a_sTableName,string callaza_a_sUserFieldName, string callaza_a_sDescription, string callaza_a_sBoFieldTypes, 
				string callaza_a_sBoFldSubTypes, string callaza_a_sSize, string callaza_a_sDefaultValue, out string callaza_a_sInsertingCurrentMessage) 
			{
				bool callaza_l_bResult								= true;
				// The query template holds the placeholder "callaza_parameter" for the table,
				// which is filled once the table name is known. The alias is the untrimmed XML
				// name without "U_", and single quotes are doubled so the value stays inside the
				// SQL literal.
				string callaza_l_sQuery								= "SELECT FieldID FROM CUFD WHERE TableID='callaza_parameter' AND AliasID='" + callaza_a_sUserFieldName.Replace("'", "''") + "'";
				string callaza_l_sTableNameAux						= "";
				string callaza_l_sFieldId							= "";
				bool callaza_l_bPropertyChanged						= false;
				// Set when the XML asks for a smaller size than the field already has. Sizes are
				// only ever increased by this method.
				bool callaza_l_bEditSizeSmaller						= false;

				try 
				{						
					// name for tables created by Add-ons
					if ((callaza_a_sTableName.IndexOf(callaza_i_sPrefixNamespace) != -1) || ((callaza_i_sPrefixNamespace2 != "") && (callaza_a_sTableName.IndexOf(callaza_i_sPrefixNamespace2) != -1))) 
						callaza_l_sTableNameAux = "@" + callaza_a_sTableName;
					else
						callaza_l_sTableNameAux = callaza_a_sTableName;

					// The table name used here carries the same "@" rule as on creation, and its
					// quotes are doubled before it replaces the placeholder.
					callaza_l_sQuery					= callaza_l_sQuery.Replace("callaza_parameter", callaza_l_sTableNameAux.Replace("'", "''")); 

					callaza_l_sFieldId					= callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sQuery);					
					// An empty result means no row in CUFD matched that table and alias. The field
					// is then reported as existing and nothing is changed.
					if (callaza_l_sFieldId != "")
					{
						// GetByKey needs the table name in the same "@" form used in the query,
						// together with the numeric field ID converted from the query text.
						if (callaza_a_sboUserFieldsMD.GetByKey(callaza_l_sTableNameAux, callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ParseInt(callaza_l_sFieldId))) 
						{										
							// only some parameters can be modified and updated
							if (callaza_a_sDescription != callaza_a_sboUserFieldsMD.Description) 
							{
								callaza_a_sboUserFieldsMD.Description	= callaza_a_sDescription;
								callaza_l_bPropertyChanged				= true;
							}											
							
							// Description and default value are compared with the stored ones, and
							// only values that differ are assigned. A field with no differences
							// therefore never reaches Update.
							if (callaza_a_sDefaultValue != callaza_a_sboUserFieldsMD.DefaultValue)
							{
								callaza_a_sboUserFieldsMD.DefaultValue  = callaza_a_sDefaultValue;
								callaza_l_bPropertyChanged				= true;
							}
							
							// The following changes are pssible only if the field is of Alphanumerical or Numeriv type, without SubType
							if (((callaza_a_sboUserFieldsMD.Type == SAPbobsCOM.BoFieldTypes.db_Alpha) || (callaza_a_sboUserFieldsMD.Type == SAPbobsCOM.BoFieldTypes.db_Numeric))
								&& (callaza_a_sboUserFieldsMD.SubType == SAPbobsCOM.BoFldSubTypes.st_None))
							{
								// Size changes are considered only for alphanumeric or numeric
								// fields without a subtype. These are the same cases in which
								// SetSize sets EditSize.
								int callaza_l_iNewColumnSize						= callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ParseInt(callaza_a_sSize);					
								if (callaza_l_iNewColumnSize != callaza_a_sboUserFieldsMD.EditSize)
								{																			
									// Example: a stored EditSize of 50 with an XML size of 30
									// marks the size as smaller. An XML size of 80 is set through
									// SetSize and flags the field for update, and 50 changes
									// nothing.
									if (callaza_l_iNewColumnSize < callaza_a_sboUserFieldsMD.EditSize) 
										callaza_l_bEditSizeSmaller		= true;
									else 
									{										
										CALLAZA_m_SetSize(callaza_a_sboUserFieldsMD, callaza_a_sSize);
										callaza_l_bPropertyChanged		= true;
									}									
								}								
							}							
	
							// A requested shrink takes precedence over any other change. The field
							// is then reported as existing and Update is not called, so a new
							// description or default given in the same run is not stored either.
							if (callaza_l_bEditSizeSmaller)
							{
								callaza_a_sInsertingCurrentMessage		= "{" + callaza_a_sTableName + "} -> U_" + callaza_a_sUserFieldName + callaza_i_sDistance + callaza_i_sExist; 																	
							}
							else if (callaza_l_bPropertyChanged) 
							{								
								// Update runs only when at least one property differs. A non-zero
								// return code logs the last DI API error and yields false with the
								// failure line.
								int callaza_l_iRetCode					= callaza_a_sboUserFieldsMD.Update();
								if (callaza_l_iRetCode == 0)
								{
									callaza_a_sInsertingCurrentMessage	= "{" + callaza_a_sTableName + "} -> U_" + callaza_a_sUserFieldName + callaza_i_sDistance + callaza_i_sModOK;
								}
								else 
								{									
									callaza_l_bResult					= false;									
									callaza_a_sInsertingCurrentMessage	= "{" + callaza_a_sTableName + "} -> U_" + callaza_a_sUserFieldName + callaza_i_sDistance + callaza_i_sGenChyba; 	
									CALLAZA_m_ErrorWriteLog("ModifyUserField");
								}
							}
							else
								callaza_a_sInsertingCurrentMessage		= "{" + callaza_a_sTableName + "} -> U_" + callaza_a_sUserFieldName + callaza_i_sDistance + callaza_i_sExist;							
						}
						else
							callaza_a_sInsertingCurrentMessage			= "{" + callaza_a_sTableName + "} -> U_" + callaza_a_sUserFieldName + callaza_i_sDistance + callaza_i_sExist;							
					}
					else
						callaza_a_sInsertingCurrentMessage				= "{" + callaza_a_sTableName + "} -> U_" + callaza_a_sUserFieldName + callaza_i_sDistance + callaza_i_sExist;							
					
				}
				catch (System.Exception ex)
				{
					callaza_l_bResult									= false;					
					CALLAZA_m_ErrorWriteLog("ModifyUserField");										
					throw new System.Exception("ModifyUserField :: {U_" + callaza_a_sUserFieldName + "} " + ex.Message);
				}

				return callaza_l_bResult;
			}
			/// <summary>
			/// Returns all user fields for the specified table
			/// </summary>
			/// <param name="callaza_a_sTableName"></param>
			/// <returns></returns>
			private ArrayList CALLAZA_m_GetUserFields(string callaza_a_sTableName) 
			{				
				// Returns the existing field names of one table, each in "U_" form. Add-on tables
				// are read through the company's UserTables collection, and their field names are
				// taken as the collection gives them. Other tables are read from CUFD, where each
				// AliasID gets "U_" put in front.
				ArrayList callaza_l_arUserFields            = null;
				
				CALLAZA.Base.DataSupply.CALLAZA_DataSupply  callaza_l_clsDataSupply		= null;
				SAPbobsCOM.Fields callaza_l_sboFields								= null;
				SAPbobsCOM.UserFields callaza_l_sboUserFields						= null;
				SAPbobsCOM.UserTable callaza_l_sboUserTable							= null;
				SAPbobsCOM.UserTables callaza_l_sboUserTables						= null;

				try
				{
					callaza_l_arUserFields					= new ArrayList();

					if ((callaza_a_sTableName.IndexOf(callaza_i_sPrefixNamespace) != -1) || ((callaza_i_sPrefixNamespace2 != "") && (callaza_a_sTableName.IndexOf(callaza_i_sPrefixNamespace2) != -1))) 
					{
						//This should return U_Fields for tables created by the Add-on
						callaza_l_sboUserTables				= callaza_i_sboCompany.UserTables;
						// Item is given the table name without "@". The table must already exist,
						// which CreateUserTables ensures in the same entry point before fields are
						// processed.
						callaza_l_sboUserTable				= callaza_l_sboUserTables.Item(callaza_a_sTableName);
						callaza_l_sboUserFields				= callaza_l_sboUserTable.UserFields;
						callaza_l_sboFields					= callaza_l_sboUserFields.Fields;
						foreach(SAPbobsCOM.Field callaza_l_sboCurrentField in callaza_l_sboFields) 
						{
							callaza_l_arUserFields.Add(callaza_l_sboCurrentField.Name);
						}
					} 
					else
					{    						
						//This should return U_Fields for tables created manually in SAP B1
						string callaza_l_sQuery				= "SELECT TableID, FieldID, AliasID FROM CUFD WHERE TableID = '" + callaza_a_sTableName.Replace("'", "''") + "'";										
						// The name is matched exactly against TableID, with quotes doubled. When
						// there are no rows the list stays empty, and every XML field of that
						// table is then sent to creation.
						callaza_l_clsDataSupply				= new CALLAZA.Base.DataSupply.CALLAZA_DataSupply(callaza_i_sboCompany, callaza_l_sQuery);						
						if (callaza_l_clsDataSupply.CALLAZA_p_Rows.Count > 0)
						{
							foreach (CALLAZA.Base.DataSupply.CALLAZA_Row callaza_l_clsCurrentRow in callaza_l_clsDataSupply.CALLAZA_p_Rows)
							{																										
								callaza_l_arUserFields.Add("U_" + callaza_l_clsCurrentRow.CALLAZA_p_Columns["AliasID"].CALLAZA_p_Value);
							}
						}
					}
				}
				catch (System.Exception ex)
				{
					throw ex;
				}
				finally
				{
					// The COM wrappers are released in the finally block, from the inner fields
					// collection outwards, and the data supply object is disposed, whether or not
					// reading succeeded.
					if (callaza_l_sboFields != null) 
					{
						if (System.Runtime.InteropServices.Marshal.IsComObject(callaza_l_sboFields)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboFields);
						callaza_l_sboFields					= null;
					}
					if (callaza_l_sboUserFields != null) 
					{
						if (System.Runtime.InteropServices.Marshal.IsComObject(callaza_l_sboUserFields)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboUserFields);
						callaza_l_sboUserFields				= null;
					}
					if (callaza_l_sboUserTable != null) 
					{
						if (System.Runtime.InteropServices.Marshal.IsComObject(callaza_l_sboUserTable)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboUserTable);
						callaza_l_sboUserTable				= null;
					}
					if (callaza_l_sboUserTables != null) 
					{
						if (System.Runtime.InteropServices.Marshal.IsComObject(callaza_l_sboUserTables)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboUserTables);
						callaza_l_sboUserTables				= null;
					}
					if (callaza_l_clsDataSupply != null)
					{
						callaza_l_clsDataSupply.Dispose();
						callaza_l_clsDataSupply				= null;
					}
				}

				return callaza_l_arUserFields;
			}						
			
			private void CALLAZA_m_SetBoFieldTypes(SAPbobsCOM.UserFieldsMD callaza_a_sboUserFieldsMD, string callaza_a_sBoFieldTypes) 
			{		
				// Letter case and surrounding spaces are ignored. An unknown text leaves Type at
				// the value the metadata object already holds.
				switch(callaza_a_sBoFieldTypes.ToUpper().Trim())
				{
					case "DB_ALPHA":
						callaza_a_sboUserFieldsMD.Type		= SAPbobsCOM.BoFieldTypes.db_Alpha;
						break;
					case "DB_MEMO":
						callaza_a_sboUserFieldsMD.Type		= SAPbobsCOM.BoFieldTypes.db_Memo;
						break;
					case "DB_NUMERIC":
						callaza_a_sboUserFieldsMD.Type		= SAPbobsCOM.BoFieldTypes.db_Numeric;
						break;
					case "DB_DATE":
						callaza_a_sboUserFieldsMD.Type		= SAPbobsCOM.BoFieldTypes.db_Date;
						break;
					case "DB_FLOAT":
						callaza_a_sboUserFieldsMD.Type		= SAPbobsCOM.BoFieldTypes.db_Float;
						break;
				}
			}
			
			private void CALLAZA_m_SetBoFldSubTypes(SAPbobsCOM.UserFieldsMD callaza_a_sboUserFieldsMD, string callaza_a_sBoFldSubTypes) 
			{				
				// Twelve subtype names are recognised, ignoring letter case and surrounding
				// spaces. Any other text leaves SubType unchanged.
				switch(callaza_a_sBoFldSubTypes.ToUpper().Trim())
				{
					case "ST_NONE":
						callaza_a_sboUserFieldsMD.SubType	= SAPbobsCOM.BoFldSubTypes.st_None;
						break;
					case "ST_ADDRESS":
						callaza_a_sboUserFieldsMD.SubType	= SAPbobsCOM.BoFldSubTypes.st_Address;
						break;
					case "ST_PHONE":
						callaza_a_sboUserFieldsMD.SubType	= SAPbobsCOM.BoFldSubTypes.st_Phone;
						break;
					case "ST_TIME":
						callaza_a_sboUserFieldsMD.SubType	= SAPbobsCOM.BoFldSubTypes.st_Time;
						break;
					case "ST_RATE":
						callaza_a_sboUserFieldsMD.SubType	= SAPbobsCOM.BoFldSubTypes.st_Rate;
						break;
					case "ST_SUM":
						callaza_a_sboUserFieldsMD.SubType	= SAPbobsCOM.BoFldSubTypes.st_Sum;
						break;
					case "ST_PRICE":
						callaza_a_sboUserFieldsMD.SubType	= SAPbobsCOM.BoFldSubTypes.st_Price;
						break;
					case "ST_QUANTITY":
						callaza_a_sboUserFieldsMD.SubType	= SAPbobsCOM.BoFldSubTypes.st_Quantity;
						break;
					case "ST_PERCENTAGE":
						callaza_a_sboUserFieldsMD.SubType	= SAPbobsCOM.BoFldSubTypes.st_Percentage;
						break;
					case "ST_MEASUREMENT":
						callaza_a_sboUserFieldsMD.SubType	= SAPbobsCOM.BoFldSubTypes.st_Measurement;
						break;
					case "ST_LINK":
						callaza_a_sboUserFieldsMD.SubType	= SAPbobsCOM.BoFldSubTypes.st_Link;
						break;
					case "ST_IMAGE":
						callaza_a_sboUserFieldsMD.SubType	= SAPbobsCOM.BoFldSubTypes.st_Image;
						break;
				}
			}

			private void CALLAZA_m_SetSize(SAPbobsCOM.UserFieldsMD callaza_a_sboUserFieldsMD, string callaza_a_sSize) 
			{
				int callaza_l_iRealSize								= 0;
				try		
				{
					// The size text must be a whole number within the Int32 range. Anything else,
					// including an empty string, is replaced by an exception that names the bad
					// value.
					callaza_l_iRealSize								= Int32.Parse(callaza_a_sSize);
				}
				catch(System.Exception) 
				{					
					throw new System.Exception("CALLAZA_DBStructureGenerator :: CreateColumn :: SetSize :: Invalid UserField size: {" + callaza_a_sSize + "}");
				}

				// EditSize is set for numeric fields, and for alphanumeric fields only when they
				// have no subtype. Every other type or subtype ignores the size entirely.
				switch(callaza_a_sboUserFieldsMD.Type)
				{
					case SAPbobsCOM.BoFieldTypes.db_Alpha:
						if (callaza_a_sboUserFieldsMD.SubType == SAPbobsCOM.BoFldSubTypes.st_None)
							callaza_a_sboUserFieldsMD.EditSize	= callaza_l_iRealSize;							
						break;
					case SAPbobsCOM.BoFieldTypes.db_Numeric:
						callaza_a_sboUserFieldsMD.EditSize	= callaza_l_iRealSize;
						break;
				}
			}
			#endregion tables and fields

			#region stored procedures, functions and indexes

			#region stored procedures

			/// <summary>
			/// To create the stored procedures on the server 
			/// </summary>
			/// <param name="callaza_a_dsClassDataset">Object DataSet </param>
			/// <param name="callaza_a_iMaxCounter">Estimated unit of generation</param>
			/// <param name="callaza_a_iIncrementCount">Number of generation units already performed</param>
			/// <param name="callaza_a_sErrorMessage">Error message if is returned false</param>
			/// <returns>Return "True" if OK</returns>
			private bool CALLAZA_m_CreateStoredProcedures(DataSet callaza_a_dsClassDataset, 
				int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount, out string callaza_a_sErrorMessage) 
			{
				bool callaza_l_bResult													= true;	 // prespunem ca totul este OK				
				callaza_a_sErrorMessage													= string.Empty;
				string callaza_l_sFilter												= string.Empty;				
				string callaza_l_sObjectName											= string.Empty;
				string callaza_l_sCurrentItemCode										= string.Empty;						
				string callaza_l_sCLCreate												= "CLCreate"	+ callaza_i_clsAddOn.CALLAZA_p_LngSpecCL;	// new element is searched into the XML file, instead of element passed into the user interface								
				bool callaza_l_bCreateObject											= true;					
				long callaza_l_lMessageMaxCounter										= callaza_a_iMaxCounter;
				long callaza_l_lMessageIncrementCount									= callaza_a_iIncrementCount;
				string callaza_l_sMessageText											= "";
				string callaza_l_sCurrentObjectDDL										= "";

				try	
				{	
					// Rows are fetched by their uid value, counting from 1 up to the row count.
					// The "procedure" table is therefore expected to hold uid values 1 to N, and
					// processing follows uid order rather than row order.
					int callaza_l_iNumberOfProcedures = callaza_a_dsClassDataset.Tables["procedure"].Rows.Count;
					// get information from the structure file, about stored procedure
					for (int callaza_l_iCounter = 1; callaza_l_iCounter <= callaza_l_iNumberOfProcedures; callaza_l_iCounter++)
					{
						if (callaza_i_bStorno)
						{
							// forced break (cancel)
							callaza_l_bResult											= false;
							break; 
						}

						// filtrare stored procedure curenta
						callaza_l_sFilter												= "uid='" + callaza_l_iCounter + "'";
						// The filter compares uid with a quoted value, for example "uid='3'". The
						// first matching row supplies both the object name and the full DDL text.
						DataRow[] callaza_l_drProcedureToCreate							= callaza_a_dsClassDataset.Tables["procedure"].Select(callaza_l_sFilter);

						callaza_l_sObjectName											= callaza_l_drProcedureToCreate[0]["name"].ToString();
						callaza_l_sCurrentObjectDDL										= callaza_l_drProcedureToCreate[0]["content"].ToString();
						callaza_l_sCurrentItemCode										= callaza_l_sObjectName;

						//Check if CLCreate [Y,N] "" exists. If [N] do no create, otherwise create.
						callaza_l_bCreateObject											= true;
						// A procedure is skipped only when the CLCreate column exists and its
						// value is "NO" in any letter case. A skipped procedure raises no event
						// and does not advance the counter.
						if (callaza_a_dsClassDataset.Tables["procedure"].Columns.Contains(callaza_l_sCLCreate))
							if (callaza_l_drProcedureToCreate[0][callaza_l_sCLCreate].ToString().ToUpper() == "NO")
							callaza_l_bCreateObject										= false;			

						if (callaza_l_bCreateObject)
						{
							// CreateDBObject drops an existing procedure of the same name before
							// running the new script. Running the generation again therefore
							// replaces objects instead of failing on duplicates.
							if (callaza_l_drProcedureToCreate.Length != 0) 
							{
								// generare efectiva a structurii din sistem
								CALLAZA_m_CreateDBObject("P", callaza_l_sObjectName, callaza_l_sCurrentObjectDDL, "");
								callaza_l_sMessageText									= CALLAZA_m_AlignMessage("{" + callaza_l_sObjectName + "}" + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance); 
							}

							// generate event, in order to pass the info for external listeners
							callaza_a_iIncrementCount									= callaza_a_iIncrementCount + 1;
							callaza_l_lMessageIncrementCount							= callaza_a_iIncrementCount;
							CALLAZA_InsertingEventArgs aux								= new CALLAZA_InsertingEventArgs(callaza_l_lMessageMaxCounter, callaza_l_lMessageIncrementCount, callaza_l_sCurrentItemCode, callaza_l_sMessageText);
							CALLAZA_m_OnInserting(aux);						
						}												
					}									
				}

				catch (System.Exception ex)
				{
					// Any exception ends the whole loop, so objects after the failing one are not
					// attempted. If a name was already read, one more progress event is sent with
					// the failure text, so listeners see which object failed.
					callaza_l_bResult													= false;
					
					// generate event, in order to pass the info for external listeners
					if (callaza_l_sObjectName != string.Empty)
					{
						callaza_l_sMessageText											= CALLAZA_m_AlignMessage("{" + callaza_l_sObjectName + "}" + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
					  
						callaza_a_iIncrementCount										= callaza_a_iIncrementCount + 1;
						callaza_l_lMessageIncrementCount								= callaza_a_iIncrementCount;
						CALLAZA_InsertingEventArgs aux									= new CALLAZA_InsertingEventArgs(callaza_l_lMessageMaxCounter, callaza_l_lMessageIncrementCount, callaza_l_sCurrentItemCode, callaza_l_sMessageText);
						CALLAZA_m_OnInserting(aux);
					}				

					// catch the main error message
					callaza_a_sErrorMessage												= ex.Message;
					
					// capture the last part of error message from SQL Statement
					int callaza_l_iIndex												= callaza_a_sErrorMessage.LastIndexOf("]");
					// Only the text after the last "]" is kept, so a message such as "[A][B]Text"
					// becomes "Text". Without any "]", LastIndexOf returns -1 and the whole
					// message stays.
					callaza_a_sErrorMessage												= callaza_a_sErrorMessage.Substring(callaza_l_iIndex + 1); 
					// Unlike the catch in CreateUserTables, this handler does not rethrow. The
					// caller learns of the failure only from the false result and the out message.
					CALLAZA_m_WriteLog(callaza_a_sErrorMessage);

					// show user message
					callaza_i_clsAddOn.CALLAZA_m_MessageBox(callaza_i_sBaseFormName, callaza_a_sErrorMessage, 1, "", "", "");	// ce nu pun caption gaseste automat
				}

				return callaza_l_bResult;
			}
			#endregion stored procedures

			#region functions(only.NET!!!!)

			/// <summary>
			/// To create the functions on the server 
			/// </summary>
			/// <param name="callaza_a_dsClassDataset">Object DataSet </param>
			/// <param name="callaza_a_iMaxCounter">Estimated unit of generation</param>
			/// <param name="callaza_a_iIncrementCount">Number of generation units already performed</param>
			/// <param name="callaza_a_sErrorMessage">Error message if is returned false</param>
			/// <returns>Return "True" if OK</returns>
			private bool CALLAZA_m_CreateFunctions(DataSet callaza_a_dsClassDataset, 
				 int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount, out string callaza_a_sErrorMessage) 
			{
				bool callaza_l_bResult													= true;	 // prespunem ca totul este OK				
				callaza_a_sErrorMessage													= string.Empty;
				string callaza_l_sFilter												= string.Empty;								
				string callaza_l_sObjectName											= string.Empty;
				string callaza_l_sCurrentItemCode										= string.Empty;														
				string callaza_l_sCLCreate												= "CLCreate"	+ callaza_i_clsAddOn.CALLAZA_p_LngSpecCL;	// new element is searched into the XML file, instead of element passed into the user interface								
				bool callaza_l_bCreateObject											= true;					
				long callaza_l_lMessageMaxCounter										= callaza_a_iMaxCounter;
				long callaza_l_lMessageIncrementCount									= callaza_a_iIncrementCount;
				string callaza_l_sMessageText											= "";
				string callaza_l_sCurrentObjectDDL										= "";
		
				// Same uid-driven loop as for procedures, but the row count is read again on each
				// pass. Functions are created with type "F", for which VerifyDBObject checks the
				// scalar-function property before the drop.
				try	
				{	
					// get information from the structure file, about stored procedure
					for (int callaza_l_iCounter = 1; callaza_l_iCounter <= callaza_a_dsClassDataset.Tables["function"].Rows.Count; callaza_l_iCounter++)
					{
						if (callaza_i_bStorno)
						{
							// forced break (cancel)
							callaza_l_bResult											= false;
							break; 
						}

						// filtrare functii curente
						callaza_l_sFilter												= "uid='" + callaza_l_iCounter + "'";
						DataRow[] callaza_l_drFunctionToCreate							= callaza_a_dsClassDataset.Tables["function"].Select(callaza_l_sFilter);
						
						callaza_l_sObjectName											= callaza_l_drFunctionToCreate[0]["name"].ToString();
						callaza_l_sCurrentObjectDDL										= callaza_l_drFunctionToCreate[0]["content"].ToString();					
						callaza_l_sCurrentItemCode										= callaza_l_sObjectName;

						//Check if CLCreate [Y,N] "" exists. If [N] do no create, otherwise create.
						callaza_l_bCreateObject											= true;
						if (callaza_a_dsClassDataset.Tables["function"].Columns.Contains(callaza_l_sCLCreate))
							if (callaza_l_drFunctionToCreate[0][callaza_l_sCLCreate].ToString().ToUpper() == "NO")
							callaza_l_bCreateObject										= false;			

						if (callaza_l_bCreateObject)
						{
							if (callaza_l_drFunctionToCreate.Length != 0) 
							{
								// generare efectiva a structurii din sistem
								CALLAZA_m_CreateDBObject("F", callaza_l_sObjectName, callaza_l_sCurrentObjectDDL, "");
								callaza_l_sMessageText									= CALLAZA_m_AlignMessage("{" + callaza_l_sObjectName + "}" + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);  
							}

							// generate event, in order to pass the info for external listeners
							callaza_a_iIncrementCount									= callaza_a_iIncrementCount + 1;
							callaza_l_lMessageIncrementCount							= callaza_a_iIncrementCount;
							CALLAZA_InsertingEventArgs aux								= new CALLAZA_InsertingEventArgs(callaza_l_lMessageMaxCounter, callaza_l_lMessageIncrementCount, callaza_l_sCurrentItemCode, callaza_l_sMessageText);
							CALLAZA_m_OnInserting(aux);						
						}												
					}									
				}

				catch (System.Exception ex)
				{
					callaza_l_bResult													= false;
					
					// generate event, in order to pass the info for external listeners
					if (callaza_l_sObjectName != string.Empty)
					{
						callaza_l_sMessageText											= CALLAZA_m_AlignMessage("{" + callaza_l_sObjectName + "}" + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
					  
						callaza_a_iIncrementCount										= callaza_a_iIncrementCount + 1;
						callaza_l_lMessageIncrementCount								= callaza_a_iIncrementCount;
						CALLAZA_InsertingEventArgs aux									= new CALLAZA_InsertingEventArgs(callaza_l_lMessageMaxCounter, callaza_l_lMessageIncrementCount, callaza_l_sCurrentItemCode, callaza_l_sMessageText);
						CALLAZA_m_OnInserting(aux);
					}				
				
					// catch the main error message
					callaza_a_sErrorMessage												= ex.Message;
					
					// capture the last part of error message from SQL Statement
					int callaza_l_iIndex												= callaza_a_sErrorMessage.LastIndexOf("]");
					// Same trimming as for procedures. The shortened text is logged, shown in a
					// message box and returned through the out parameter.
					callaza_a_sErrorMessage												= callaza_a_sErrorMessage.Substring(callaza_l_iIndex + 1); 
					CALLAZA_m_WriteLog(callaza_a_sErrorMessage);					

					// show user message
					callaza_i_clsAddOn.CALLAZA_m_MessageBox(callaza_i_sBaseFormName, callaza_a_sErrorMessage, 1, "", "", "");	// ce nu pun caption gaseste automat					
				}

				return callaza_l_bResult;
			}
			#endregion functions

			#region indexes(only SQL)

			/// <summary>
			/// To create the indexes on the server 
			/// </summary>
			/// <param name="callaza_a_dsClassDataset">Object DataSet </param>
			/// <param name="callaza_a_iMaxCounter">Estimated unit of generation</param>
			/// <param name="callaza_a_iIncrementCount">Number of generation units already performed</param>
			/// <param name="callaza_a_sErrorMessage">Error message if is returned false</param>
			/// <returns>Return "True" if OK</returns>
			private bool CALLAZA_m_CreateIndexes(DataSet callaza_a_dsClassDataset, 
				int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount, out string callaza_a_sErrorMessage) 
			{
				// Unlike the other two SQL builders, index rows have no CLCreate check, so every
				// row with a matching uid is processed.
				bool callaza_l_bResult													= true;	 // prespunem ca totul este OK
				callaza_a_sErrorMessage													= string.Empty;				
				string callaza_l_sFilter												= string.Empty;								
				string callaza_l_sTableName												= string.Empty;						
				string callaza_l_sObjectName											= string.Empty;
				string callaza_l_sCurrentObjectDDL										= string.Empty;
				long callaza_l_lMessageMaxCounter										= callaza_a_iMaxCounter;
				long callaza_l_lMessageIncrementCount									= callaza_a_iIncrementCount;
				string callaza_l_sCurrentItemCode										= "";						
				string callaza_l_sMessageText											= "";

				try	
				{	
					// get information from the structure file, about stored procedure
					for (int callaza_l_iCounter = 1; callaza_l_iCounter <= callaza_a_dsClassDataset.Tables["index"].Rows.Count; callaza_l_iCounter++)
					{
						if (callaza_i_bStorno)
						{
							// forced break (cancel)
							callaza_l_bResult											= false;
							break; 
						}

						// filter stored indexes
						callaza_l_sFilter												= "uid='" + callaza_l_iCounter + "'";
						DataRow[] callaza_l_drIndexToCreate							    = callaza_a_dsClassDataset.Tables["index"].Select(callaza_l_sFilter);
						// Each index row names its table, which CreateDBObject needs to build the
						// "DROP INDEX table.name" form.
						callaza_l_sTableName											= callaza_l_drIndexToCreate[0]["tablename"].ToString();
						callaza_l_sObjectName											= callaza_l_drIndexToCreate[0]["name"].ToString();
						callaza_l_sCurrentObjectDDL										= callaza_l_drIndexToCreate[0]["content"].ToString();					
						callaza_l_sCurrentItemCode										= callaza_l_sObjectName;
 
						if (callaza_l_drIndexToCreate.Length != 0) 
						{
							// create index on the server
							CALLAZA_m_CreateDBObject("I", callaza_l_sObjectName, callaza_l_sCurrentObjectDDL, callaza_l_sTableName);
							callaza_l_sMessageText										= CALLAZA_m_AlignMessage("{" + callaza_l_sObjectName + "}" + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);  
						}
						
						// generate event, in order to pass the info for external listeners
						callaza_a_iIncrementCount										= callaza_a_iIncrementCount + 1;
						callaza_l_lMessageIncrementCount								= callaza_a_iIncrementCount;
						CALLAZA_InsertingEventArgs aux									= new CALLAZA_InsertingEventArgs(callaza_l_lMessageMaxCounter, callaza_l_lMessageIncrementCount, callaza_l_sCurrentItemCode, callaza_l_sMessageText);
						// One event is raised per index row. A failure inside CreateDBObject
						// throws before this point, so it is reported by the catch below instead.
						CALLAZA_m_OnInserting(aux);						
																
					}									
				}

				catch (System.Exception ex)
				{
					callaza_l_bResult													= false;
					
					// generate event, in order to pass the info for external listeners
					if (callaza_l_sObjectName != string.Empty)
					{
						callaza_l_sMessageText											= CALLAZA_m_AlignMessage("{" + callaza_l_sObjectName + "}" + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);
					  
						callaza_a_iIncrementCount										= callaza_a_iIncrementCount + 1;
						callaza_l_lMessageIncrementCount								= callaza_a_iIncrementCount;
						CALLAZA_InsertingEventArgs aux									= new CALLAZA_InsertingEventArgs(callaza_l_lMessageMaxCounter, callaza_l_lMessageIncrementCount, callaza_l_sCurrentItemCode, callaza_l_sMessageText);
						CALLAZA_m_OnInserting(aux);
					}				
					
					// catch the main error message
					callaza_a_sErrorMessage												= ex.Message;

					// capture the last part of error message from SQL Statement
					int callaza_l_iIndex												= callaza_a_sErrorMessage.LastIndexOf("]");
					callaza_a_sErrorMessage												= callaza_a_sErrorMessage.Substring(callaza_l_iIndex + 1); 

					CALLAZA_m_WriteLog(callaza_a_sErrorMessage);					
					// display user message
					callaza_i_clsAddOn.CALLAZA_m_MessageBox(callaza_i_sBaseFormName, callaza_a_sErrorMessage, 1, "", "", "");	// ce nu pun caption gaseste automat
				}

				return callaza_l_bResult;
			}
			#endregion indexes

			#region miscellenaous functions

			/// <summary>
			/// Check if object exists into the database
			/// </summary>
			/// <param name="callaza_a_sType"></param>
			/// <param name="callaza_a_sName"></param>
			/// <returns></returns>
			private bool CALLAZA_m_VerifyDBObject(string callaza_a_sType, string callaza_a_sName)  
			{
				// Returns whether an object of the given kind and name exists. "P" checks
				// procedures and "F" scalar functions in dbo, both through OBJECT_ID and
				// OBJECTPROPERTY. "I" looks for the index name in sysindexes, compared
				// case-insensitively across all tables.
				bool callaza_l_bIsObject					= false;		

				string callaza_l_sProcedureScript				= "SELECT COUNT(*) AS cnt FROM dbo.sysobjects WHERE id=OBJECT_ID(N'[dbo].[callaza_parameter]') AND OBJECTPROPERTY(id, N'IsProcedure')=1";
				string callaza_l_sFunctionScript			= "SELECT COUNT(*) AS cnt FROM dbo.sysobjects WHERE id=OBJECT_ID(N'[dbo].[callaza_parameter]') AND OBJECTPROPERTY(id, N'IsScalarFunction')=1";
				string callaza_l_sIndexScript				= "SELECT COUNT(*) AS cnt FROM dbo.sysindexes WHERE UPPER(name)=UPPER(N'callaza_parameter')";
				
				try 
				{
					string callaza_l_sScript			= "";
					switch (callaza_a_sType)
					{
						case "P":
							callaza_l_sScript			= callaza_l_sProcedureScript.Replace("callaza_parameter", callaza_a_sName.Replace("'", "''")); 
							break;
						case "F":
							callaza_l_sScript			= callaza_l_sFunctionScript.Replace("callaza_parameter", callaza_a_sName.Replace("'", "''")); 
							break;
						case "I":
							callaza_l_sScript			= callaza_l_sIndexScript.Replace("callaza_parameter", callaza_a_sName.Replace("'", "''")); 
							break;
					}

					// verify the existance
					string callaza_l_sExist					= callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sScript);					
					// Any result other than the text "0" counts as existing, so a count of 2 for
					// an index name found on two tables also returns true.
					if (callaza_l_sExist != "0")
						callaza_l_bIsObject					= true;						
				}

				catch (System.Exception ex)
				{
					// Errors are rethrown with the type letter in the text, for example
					// "VerifyDBObject ::(I) ..." for an index check.
					throw new System.Exception("VerifyDBObject ::(" + callaza_a_sType + ") " + ex.Message);
				}
				return callaza_l_bIsObject; 
			}

			/// <summary>
			/// Create a new object into the database
			/// </summary>
			/// <param name="callaza_a_sType">Type of the object to be created</param>
			/// <param name="callaza_a_sName">Name of the object to be created</param>
			/// <param name="callaza_a_sContent">Script of the object to be created</param>
			/// <param name="callaza_a_sTableName">Table - required for Indexes creation</param>
			private void CALLAZA_m_CreateDBObject(string callaza_a_sType, string callaza_a_sName,string callaza_a_sContent, string callaza_a_sTableName) 
			{
				// Drops any existing object of the same kind and name, then runs the trimmed
				// script. Both statements are sent as EXEC ('...'). That runs the text as its own
				// batch, so the CREATE statement is first in its batch, as SQL Server requires for
				// procedures and functions.
				string callaza_l_sCommand				= string.Empty;
				string callaza_l_sObjName					= string.Empty;
				string callaza_l_sCurrent					= string.Empty;

				// ANSI_NULLS ON is set before creation, because the setting is stored with the
				// procedure or function when it is created. It is set again afterwards for the
				// session. It is sent as a statement of its own: inside EXEC ('...') it would end
				// with that batch.
				string callaza_l_sAnsiNullsOn				= "SET ANSI_NULLS ON";
				string callaza_l_sDropProcedure				= "DROP PROCEDURE [dbo].[callaza_parameter]";
				string callaza_l_sDropFunction				= "DROP FUNCTION [dbo].[callaza_parameter]";
				// The index drop uses the trimmed table name before the placeholder for the index,
				// so table "T1" and index "IX1" give "DROP INDEX T1.IX1".
				string callaza_l_sDropIndex					= "DROP INDEX " + callaza_a_sTableName.Trim() + ".callaza_parameter";

				try 
				{
					// Generarea comenzilor DDL
					// drop object
					string callaza_l_sCurrentDrop			= "";
					switch (callaza_a_sType)
					{
						case "P":
							callaza_l_sCurrentDrop			= callaza_l_sDropProcedure;
							break;
						case "F":
							callaza_l_sCurrentDrop			= callaza_l_sDropFunction;
							break;
						case "I":
							callaza_l_sCurrentDrop			= callaza_l_sDropIndex;
							break;
					}
		 
					// The script and the name are both trimmed, and the trimmed name is also the
					// one checked for existence and placed in the drop.
					callaza_l_sCurrent						= callaza_a_sContent.Trim();
					callaza_l_sObjName						= callaza_a_sName.Trim();
					
					// verify if exists and drop
					if (CALLAZA_m_VerifyDBObject(callaza_a_sType, callaza_l_sObjName)) 
					{
						// The name is put into the drop statement before the whole statement is
						// wrapped. For procedure "P1", this gives "EXEC ('DROP PROCEDURE
						// [dbo].[P1]')".
						callaza_l_sCurrentDrop				= callaza_l_sCurrentDrop.Replace("callaza_parameter", callaza_l_sObjName);
						callaza_l_sCurrentDrop				= "('" + callaza_l_sCurrentDrop + "')";
						callaza_l_sCommand				= "EXEC " + callaza_l_sCurrentDrop; //de aici obtin si EXEC din fata
						callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sCommand);
					}

					// Command 'SET ANSI_NULLS ON' must be first otherwise we receive runtime error while accessing the object
					callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sAnsiNullsOn);
					
					// create new object					
					callaza_l_sCurrent						= callaza_l_sCurrent.Replace("'", "''");											
					// Because quotes were doubled above, a script containing SELECT 'x' is sent as
					// EXEC ('... SELECT ''x'''), and the server restores the single quotes before
					// running it.
					callaza_l_sCurrent						= "('" + callaza_l_sCurrent + "')";
					//aici callaza_l_sCurrent e un string cu continutul propriu-zis(cu CREATE ...-ul respectiv)
					callaza_l_sCommand					= "EXEC " + callaza_l_sCurrent;
					callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sCommand);

					// 'SET ANSI_NULLS ON' again after the creation statement
					callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sAnsiNullsOn);					
				}
				catch (System.Exception ex)
				{
					// Any failure, whether from the check, the drop or the create, is rethrown
					// with the type letter. The calling loop then stops and reports the object as
					// failed.
					throw new System.Exception("CreateDBObject ::(" + callaza_a_sType + ") " + ex.Message);
				}
			}
			#endregion miscellenaous functions

			#endregion stored procedures, functions and indexes

			#region user defined objects
			
			/// <summary>
			/// To create the user defined objects
			/// </summary>
			/// <param name="callaza_a_dsClassDataset">Object DataSet </param>
			/// <param name="callaza_a_iMaxCounter">Estimated unit of generation</param>
			/// <param name="callaza_a_iIncrementCount">Number of generation units already performed</param>
			/// <returns>Return "True" if OK creation</returns>
			private bool CALLAZA_m_CreateUserObjects(DataSet callaza_a_dsClassDataset, 
				int callaza_a_iMaxCounter, ref int callaza_a_iIncrementCount) 
			{
				bool callaza_l_bResult													= true;	 // prespunem ca totul este OK		
				bool callaza_l_bIsObject4Suported										= false;
				// The extended UDO attributes (enhanced form, menu, archive, editable form columns
				// and enhanced columns) are set only when the database has a user table named
				// UDO4. The count must be exactly "1".
				string callaza_l_sQuery													="SELECT COUNT(*) FROM sysobjects WHERE name='UDO4' AND type='U'";
				if (callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sQuery)=="1")						
					callaza_l_bIsObject4Suported										= true;
				
				DataRowCollection callaza_l_drcObjects								= null;
				DataRow [] callaza_l_drcChildTables 									= null;
				DataRow [] callaza_l_drcFindColumns										= null;
				DataRow [] callaza_l_drcFormColumns										= null;
				DataRow [] callaza_l_drcEnhancedFormColumns								= null;
				// Names of the DataRelations from each object row to its child tables, find
				// columns, form columns and enhanced form columns. GetChildRows throws if a
				// relation named here is missing from the DataSet.
				string callaza_l_sChildTablesID											= "Object_ChildTables";
				string callaza_l_sFindColumnsID											= "Object_FindColumns";
				string callaza_l_sFormColumnsID											= "Object_FormColumns";
				string callaza_l_sEnhancedFormColumnsID									= "Object_EnhancedFormColumns";
				// Language-suffixed column names, used in the same way as the descriptions for
				// tables and fields. The suffixed value wins only when its column exists and the
				// cell is not empty.
				string callaza_l_sName													= "Name"					+ CALLAZA_Lang.CALLAZA_p_MessagesLng;	// into the XML file we must have info for each supported languages (otherwise the basic language is taken)
				string callaza_l_sColumnDescription										= "ColumnDescription"		+ CALLAZA_Lang.CALLAZA_p_MessagesLng;	// into the XML file we must have info for each supported languages (otherwise the basic language is taken)				
				string callaza_l_sCode													= "";
				string callaza_l_sObjName												= "";
				string callaza_l_sObjectType											= "";
				string callaza_l_sTableName												= string.Empty;
				string callaza_l_sLogTableName											= string.Empty;						
				string callaza_l_sCanCancel 											= "N";
				string callaza_l_sCanClose 												= "N";
				string callaza_l_sCanCreateDefaultForm									= "N";
				string callaza_l_sCanDelete 												= "N";
				string callaza_l_sCanFind 												= "N";
				string callaza_l_sCanLog 												= "N";
				string callaza_l_sCanYearTransfer 										= "N";
				string callaza_l_sManageSeries 											= "N";
				string callaza_l_sExtensionName											= ""; 
				string callaza_l_sOverwriteDllfile 										= "N";
				string callaza_l_sCanArchive 											= "N";
				string callaza_l_sEnableEnhancedForm 									= "N";
				string callaza_l_sRebuildEnhancedForm 									= "N";
				string callaza_l_sUseUniqueFormType 									= "N";
				bool callaza_l_bFormSRFIsValid 											= false;
				string callaza_l_sFormSRF 												= "";
				string callaza_l_sMenuItem 												= "N";
				string callaza_l_sMenuUID 												= "";
				string callaza_l_sMenuCaption 											= "";
				string callaza_l_sFatherMenuID 											= "";
				string callaza_l_sPosition 												= "";
				SAPbobsCOM.UserObjectsMD callaza_l_sboUserObjectsMD						= null;
				SAPbobsCOM.UserObjectMD_ChildTables callaza_l_sUOChildTables			= null;
				SAPbobsCOM.UserObjectMD_FindColumns callaza_l_sUOFindColumns			= null;
				SAPbobsCOM.UserObjectMD_FormColumns callaza_l_sUOFormColumns			= null;
				SAPbobsCOM.UserObjectMD_EnhancedFormColumns callaza_l_sUOEnhancedFormColumns			= null;

				int callaza_l_iReturnCode												= 0;
				long callaza_l_lMessageMaxCounter										= callaza_a_iMaxCounter;
				long callaza_l_lMessageIncrementCount									= callaza_a_iIncrementCount;
				string callaza_l_sCurrentItemCode										= "";
				string callaza_l_sMessageText											= "";

				try 
				{
					// Every attribute column read below is required in the "Object" table. A
					// missing column throws and ends the rest of the run through the catch.
					callaza_l_drcObjects												= callaza_a_dsClassDataset.Tables["Object"].Rows;								
					
					// add all the tables defined into the cods file
					foreach(DataRow callaza_l_drUserObject in callaza_l_drcObjects) 
					{		
						// Reset for each object, so a form script marked valid for one object is
						// never written for the next one.
						callaza_l_bFormSRFIsValid										= false;
						if (callaza_i_bStorno)
						{
							// forced break (cancel)
							callaza_l_bResult											= false;
							break; 
						}										

						// get attributes
						callaza_l_sCode													= callaza_l_drUserObject["Code"].ToString();

						// verify if in structure file is an description - multilanguage implementation for 9.0
						if ((callaza_l_drUserObject.Table.Columns.Contains(callaza_l_sName)) && (callaza_l_drUserObject[callaza_l_sName].ToString() != "")) 
							callaza_l_sObjName											= callaza_l_drUserObject[callaza_l_sName].ToString(); 
						else
							callaza_l_sObjName											= callaza_l_drUserObject["Name"].ToString(); 

						callaza_l_sObjectType											= callaza_l_drUserObject["ObjectType"].ToString(); 
						callaza_l_sTableName											= callaza_l_drUserObject["TableName"].ToString(); 
						callaza_l_sLogTableName											= callaza_l_drUserObject["LogTableName"].ToString(); 
						callaza_l_sCanCancel											= callaza_l_drUserObject["CanCancel"].ToString().ToUpper(); 
						callaza_l_sCanClose												= callaza_l_drUserObject["CanClose"].ToString().ToUpper(); 
						callaza_l_sCanCreateDefaultForm									= callaza_l_drUserObject["CanCreateDefaultForm"].ToString().ToUpper(); 
						callaza_l_sCanDelete											= callaza_l_drUserObject["CanDelete"].ToString().ToUpper(); 
						callaza_l_sCanFind												= callaza_l_drUserObject["CanFind"].ToString().ToUpper(); 
						callaza_l_sCanLog												= callaza_l_drUserObject["CanLog"].ToString().ToUpper(); 
						callaza_l_sCanYearTransfer										= callaza_l_drUserObject["CanYearTransfer"].ToString().ToUpper(); 
						callaza_l_sManageSeries											= callaza_l_drUserObject["ManageSeries"].ToString().ToUpper(); 
						callaza_l_sExtensionName										= callaza_l_drUserObject["ExtensionName"].ToString();
						callaza_l_sOverwriteDllfile										= callaza_l_drUserObject["OverwriteDllfile"].ToString().ToUpper();  
						callaza_l_sCanArchive											= callaza_l_drUserObject["CanArchive"].ToString().ToUpper(); 
						callaza_l_sEnableEnhancedForm									= callaza_l_drUserObject["EnableEnhancedForm"].ToString().ToUpper(); 
						callaza_l_sRebuildEnhancedForm									= callaza_l_drUserObject["RebuildEnhancedForm"].ToString().ToUpper(); 
						callaza_l_sUseUniqueFormType									= callaza_l_drUserObject["UseUniqueFormType"].ToString().ToUpper(); 
						// The form script comes from the XML with &lt; and &gt; still escaped.
						// Only these two entities are turned back into angle brackets.
						callaza_l_sFormSRF												= callaza_l_drUserObject["FormSRF"].ToString().Replace("&lt;","<").Replace("&gt;",">");
						callaza_l_sMenuItem												= callaza_l_drUserObject["MenuItem"].ToString().ToUpper(); 
						callaza_l_sMenuUID												= callaza_l_drUserObject["MenuUID"].ToString(); 
						callaza_l_sMenuCaption											= callaza_l_drUserObject["MenuCaption"].ToString(); 
						callaza_l_sFatherMenuID											= callaza_l_drUserObject["FatherMenuID"].ToString(); 
						callaza_l_sPosition												= callaza_l_drUserObject["Position"].ToString(); 
						callaza_l_sCurrentItemCode										= callaza_l_sCode;

						// check if the object is for Add-ons
						// for the moment the namespace is required
						if ((callaza_l_sCode.IndexOf(callaza_i_sPrefixNamespace) != -1) || ((callaza_i_sPrefixNamespace2 != "") && (callaza_l_sCode.IndexOf(callaza_i_sPrefixNamespace2) != -1))) 
						{									
							// For prefixed codes, the previous object's COM reference is released
							// and a new UserObjectsMD object is taken, so nothing set for one
							// object carries over into the next.
							if (callaza_l_sboUserObjectsMD != null) 
							{
								if (System.Runtime.InteropServices.Marshal.IsComObject(callaza_l_sboUserObjectsMD)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboUserObjectsMD);
								callaza_l_sboUserObjectsMD							= null;
							}
							callaza_l_sboUserObjectsMD								= (SAPbobsCOM.UserObjectsMD)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserObjectsMD);										

							// create object	
							if (!callaza_l_sboUserObjectsMD.GetByKey(callaza_l_sCode)) 
							{
								// New object: all attributes from the XML are assigned. The yes/no
								// columns were upper-cased, so "y" and "Y" both give tYES, and any
								// other value, including an empty cell, gives tNO.
								callaza_l_sboUserObjectsMD.Code							= callaza_l_sCode;
								callaza_l_sboUserObjectsMD.Name							= callaza_l_sObjName;
								
								// object type
								CALLAZA_m_SetUserObjectType(callaza_l_sboUserObjectsMD, callaza_l_sObjectType);																			
								
								// parameters
								callaza_l_sboUserObjectsMD.TableName					= callaza_l_sTableName;
								// The log table is set only when the XML gives a non-empty name.
								// Otherwise the metadata object's own value is left in place.
								if ((callaza_l_sLogTableName != null)&&(callaza_l_sLogTableName != ""))
									callaza_l_sboUserObjectsMD.LogTableName				= callaza_l_sLogTableName;
								callaza_l_sboUserObjectsMD.CanCancel					= (callaza_l_sCanCancel=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
								callaza_l_sboUserObjectsMD.CanClose						= (callaza_l_sCanClose=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
								callaza_l_sboUserObjectsMD.CanCreateDefaultForm			= (callaza_l_sCanCreateDefaultForm=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
								callaza_l_sboUserObjectsMD.CanDelete					= (callaza_l_sCanDelete=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
								callaza_l_sboUserObjectsMD.CanFind						= (callaza_l_sCanFind=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
								callaza_l_sboUserObjectsMD.CanLog						= (callaza_l_sCanLog=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
								callaza_l_sboUserObjectsMD.CanYearTransfer				= (callaza_l_sCanYearTransfer=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
								callaza_l_sboUserObjectsMD.ManageSeries					= (callaza_l_sManageSeries=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
								callaza_l_sboUserObjectsMD.OverwriteDllfile				= (callaza_l_sOverwriteDllfile=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;

								// The extension name, and with UDO4 present the archive flag, are
								// applied only when an extension name is given.
								if (!string.IsNullOrEmpty(callaza_l_sExtensionName))
								{
									callaza_l_sboUserObjectsMD.ExtensionName			= callaza_l_sExtensionName;
									if (callaza_l_bIsObject4Suported)
										callaza_l_sboUserObjectsMD.CanArchive			= (callaza_l_sCanArchive=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
								}

								if (callaza_l_bIsObject4Suported)
								{
									callaza_l_sboUserObjectsMD.EnableEnhancedForm	= (callaza_l_sEnableEnhancedForm=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
									callaza_l_sboUserObjectsMD.RebuildEnhancedForm	= (callaza_l_sRebuildEnhancedForm=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
									callaza_l_sboUserObjectsMD.UseUniqueFormType	= (callaza_l_sUseUniqueFormType=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
									// The form script is not assigned to the object. It is written
									// after a successful Add, and only if enhanced forms are
									// enabled and the script text is not empty.
									if (callaza_l_sEnableEnhancedForm == "Y" && callaza_l_sFormSRF != "")
									{
										callaza_l_bFormSRFIsValid					= true;																																					
									}										
									callaza_l_sboUserObjectsMD.MenuItem				= (callaza_l_sMenuItem=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
									if (callaza_l_sMenuItem=="Y")
									{
										callaza_l_sboUserObjectsMD.MenuUID				= callaza_l_sMenuUID;
										callaza_l_sboUserObjectsMD.MenuCaption			= callaza_l_sMenuCaption;
										// FatherMenuID and Position must parse as integers
										// whenever MenuItem is "Y". Other text throws and ends the
										// method through the catch.
										callaza_l_sboUserObjectsMD.FatherMenuID			= Int32.Parse(callaza_l_sFatherMenuID);
										callaza_l_sboUserObjectsMD.Position				= Int32.Parse(callaza_l_sPosition);
									}
								}

								// recover all children tables and enhanced form columns for the object
								callaza_l_drcChildTables								= callaza_l_drUserObject.GetChildRows(callaza_l_sChildTablesID);
								if (callaza_l_drcChildTables.Length != 0)
								{
									callaza_l_sUOChildTables							= null;
									callaza_l_sUOChildTables							= callaza_l_sboUserObjectsMD.ChildTables;

									string callaza_l_sAuxTableName						= "";
									string callaza_l_sAuxLogTableName					= "";
									callaza_l_iReturnCode								= 0;
									foreach(DataRow callaza_l_drChildTable in callaza_l_drcChildTables) 
									{
										if (callaza_l_iReturnCode > 0)
											callaza_l_sUOChildTables.Add();
										callaza_l_sUOChildTables.SetCurrentLine(callaza_l_iReturnCode); 										
										callaza_l_sAuxTableName							= callaza_l_drChildTable["TableName"].ToString();
										callaza_l_sAuxLogTableName						= callaza_l_drChildTable["LogTableName"].ToString();
										callaza_l_sUOChildTables.TableName				= callaza_l_sAuxTableName; 											
										callaza_l_sUOChildTables.LogTableName			= callaza_l_sAuxLogTableName; 
										callaza_l_iReturnCode++;
									}
								}

								// recover all children tables and enhanced form columns for the object
								callaza_l_drcFindColumns								= callaza_l_drUserObject.GetChildRows(callaza_l_sFindColumnsID);
								if (callaza_l_drcFindColumns.Length != 0)
								{
									callaza_l_sUOFindColumns							= null;
									callaza_l_sUOFindColumns							= callaza_l_sboUserObjectsMD.FindColumns;
									
									string callaza_l_sAuxColumnAlias					= "";
									string callaza_l_sAuxColumnDescription				= "";
									// Find columns use the same index-and-Add scheme. The
									// language-suffixed ColumnDescription is used when it exists
									// and is not empty, and the plain column otherwise.
									callaza_l_iReturnCode								= 0;
									foreach(DataRow callaza_l_drFindColumn in callaza_l_drcFindColumns) 
									{
										if (callaza_l_iReturnCode > 0)
											callaza_l_sUOFindColumns.Add();
										callaza_l_sUOFindColumns.SetCurrentLine(callaza_l_iReturnCode); 
										callaza_l_sAuxColumnAlias						= callaza_l_drFindColumn["ColumnAlias"].ToString();
										if ((callaza_l_drFindColumn.Table.Columns.Contains(callaza_l_sColumnDescription)) && (callaza_l_drFindColumn[callaza_l_sColumnDescription].ToString() != "")) 
											callaza_l_sAuxColumnDescription				= callaza_l_drFindColumn[callaza_l_sColumnDescription].ToString(); 
										else
											callaza_l_sAuxColumnDescription				= callaza_l_drFindColumn["ColumnDescription"].ToString(); 

										callaza_l_sUOFindColumns.ColumnAlias		= callaza_l_sAuxColumnAlias; 											
										callaza_l_sUOFindColumns.ColumnDescription	= callaza_l_sAuxColumnDescription; 
										callaza_l_iReturnCode++;
									}
								}

								// recover all simple form columns for the object
								callaza_l_drcFormColumns								= callaza_l_drUserObject.GetChildRows(callaza_l_sFormColumnsID);
								if (callaza_l_drcFormColumns.Length != 0)
								{
									callaza_l_sUOFormColumns							= callaza_l_sboUserObjectsMD.FormColumns;
								
									callaza_l_iReturnCode								= 0;
									foreach(DataRow callaza_l_drFormColumn in callaza_l_drcFormColumns) 
									{
										if (callaza_l_iReturnCode > 0)
											callaza_l_sUOFormColumns.Add();
										callaza_l_sUOFormColumns.SetCurrentLine(callaza_l_iReturnCode); 																							
										// SonNumber must parse as an integer. The Editable column
										// is read only when UDO4 exists, so structure files
										// without it still work on databases without that table.
										callaza_l_sUOFormColumns.SonNumber							= Int32.Parse(callaza_l_drFormColumn["SonNumber"].ToString());
										callaza_l_sUOFormColumns.FormColumnAlias					= callaza_l_drFormColumn["FormColumnAlias"].ToString();
										callaza_l_sUOFormColumns.FormColumnDescription				= callaza_l_drFormColumn["FormColumnDescription"].ToString();
										// if the format is 4.5 then the Editable attribute is available within UDO 
										if (callaza_l_bIsObject4Suported)
											callaza_l_sUOFormColumns.Editable						= (callaza_l_drFormColumn["Editable"].ToString() == "Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;

										callaza_l_iReturnCode++;
									}
								}

								// recover all enhanced form columns for the object (only for 4.5 Add-ons)
								if (callaza_l_bIsObject4Suported) 
								{
									// Enhanced form columns are read only when UDO4 exists.
									// ChildNumber must parse as an integer, while ColumnNumber is
									// optional and left untouched when its cell is empty.
									callaza_l_drcEnhancedFormColumns					= callaza_l_drUserObject.GetChildRows(callaza_l_sEnhancedFormColumnsID);
									if (callaza_l_drcEnhancedFormColumns.Length != 0)
									{
										callaza_l_sUOEnhancedFormColumns				= callaza_l_sboUserObjectsMD.EnhancedFormColumns;

										callaza_l_iReturnCode							= 0;
										foreach(DataRow callaza_l_drEnhancedFormColumn in callaza_l_drcEnhancedFormColumns) 
										{
											if (callaza_l_iReturnCode > 0)
												callaza_l_sUOEnhancedFormColumns.Add();
											callaza_l_sUOEnhancedFormColumns.SetCurrentLine(callaza_l_iReturnCode); 
											callaza_l_sUOEnhancedFormColumns.ChildNumber		= Int32.Parse(callaza_l_drEnhancedFormColumn["ChildNumber"].ToString());
											callaza_l_sUOEnhancedFormColumns.ColumnAlias		= callaza_l_drEnhancedFormColumn["ColumnAlias"].ToString();
											callaza_l_sUOEnhancedFormColumns.ColumnDescription	= callaza_l_drEnhancedFormColumn["ColumnDescription"].ToString();
											callaza_l_sUOEnhancedFormColumns.Editable			= (callaza_l_drEnhancedFormColumn["Editable"].ToString() == "Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
											callaza_l_sUOEnhancedFormColumns.ColumnIsUsed		= (callaza_l_drEnhancedFormColumn["ColumnIsUsed"].ToString() == "Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
											if (callaza_l_drEnhancedFormColumn["ColumnNumber"].ToString()!="")
												callaza_l_sUOEnhancedFormColumns.ColumnNumber	= Int32.Parse(callaza_l_drEnhancedFormColumn["ColumnNumber"].ToString());
											callaza_l_iReturnCode++;
										}
									}
								
								}

								// add object to the database
								callaza_l_iReturnCode									= callaza_l_sboUserObjectsMD.Add();									
								// After a successful Add, a form script marked valid is stored
								// through UpdateFormSrf. If that fails, the object counts as
								// failed and the line carries the returned error text in brackets.
								if (callaza_l_iReturnCode == 0) 
								{
									if (callaza_l_bFormSRFIsValid)
									{
										string callaza_l_sError							= CALLAZA_m_UpdateFormSrf(callaza_l_sCode, callaza_l_sFormSRF);
										if (callaza_l_sError != "")
										{
											callaza_l_bResult 							= false;										
											callaza_l_sMessageText						= CALLAZA_m_AlignMessage("{" + callaza_l_sCode + "}" + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance); 
											callaza_l_sMessageText						= CALLAZA_m_AlignMessage(" (" + callaza_l_sError + ")", callaza_i_sDistance); 
										}
										else
										{
											callaza_l_sMessageText						= CALLAZA_m_AlignMessage("{" + callaza_l_sCode + "}" + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);  
										}
									}
									else
										callaza_l_sMessageText							= CALLAZA_m_AlignMessage("{" + callaza_l_sCode + "}" + callaza_i_sDistance + callaza_i_sGenOK, callaza_i_sDistance);  
								}
								else 
								{
									// A non-zero code from Add logs the company's last error and
									// marks the result false. The loop still continues with the
									// next object.
									callaza_l_bResult 								= false;										
									callaza_l_sMessageText							= CALLAZA_m_AlignMessage("{" + callaza_l_sCode + "}" + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);  
									CALLAZA_m_ErrorWriteLog("CreateUserObjects");
								}
							}
							else 
							{
								// For an existing object, the loaded COM object is released and
								// the stored line rows are deleted directly in the database. The
								// object is then loaded again, so the lines written next from the
								// XML replace the old ones instead of adding to them.
								if (callaza_l_sboUserObjectsMD != null) 
								{
									if (System.Runtime.InteropServices.Marshal.IsComObject(callaza_l_sboUserObjectsMD)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboUserObjectsMD);
									callaza_l_sboUserObjectsMD						= null;
								}

								//Delete all FormColumns for current UDO
								string callaza_l_sCommandCode						= "DELETE FROM UDO2 WHERE Code='" + callaza_l_sCode.Replace("'", "''") + "'";						
								CALLAZA.Base.DataSupply.CALLAZA_DataSupply callaza_clsDataSupply = null;
								// This delete goes through a CALLAZA_DataSupply that is created
								// with the statement and disposed at once, while the next two
								// deletes use ExecSQLCommand. In all three, quotes in the code are
								// doubled.
								callaza_clsDataSupply								= new CALLAZA.Base.DataSupply.CALLAZA_DataSupply(callaza_i_sboCompany, callaza_l_sCommandCode);
								callaza_clsDataSupply.Dispose();
								callaza_clsDataSupply								= null;

								//Delete all ChildTables for current UDO
								callaza_l_sCommandCode								= "DELETE FROM UDO3 WHERE Code=N'" + callaza_l_sCode.Replace("'", "''") + "'";
								// These deletes run before the object is reloaded. The reload
								// below therefore sees the line tables without the deleted rows.
								callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sCommandCode);

								// if the format is 4.5 then there can be some data in UDO4 table
								if (callaza_l_bIsObject4Suported)
								{
									callaza_l_sCommandCode							= "DELETE FROM UDO4 WHERE Code=N'" + callaza_l_sCode.Replace("'", "''") + "'";
									callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sCommandCode);
								}

								// modify parameters of object that exist in database
								callaza_l_sboUserObjectsMD						= (SAPbobsCOM.UserObjectsMD)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserObjectsMD);										
								// If the reload finds no object, nothing is updated. The row is
								// still reported with the message text currently held and counted.
								if (callaza_l_sboUserObjectsMD.GetByKey(callaza_l_sCode))
								{
									// The name and each yes/no flag are assigned only when the
									// stored value differs from the XML value. TableName,
									// LogTableName, ObjectType and ManageSeries are not reassigned
									// for an existing object.
									if (callaza_l_sboUserObjectsMD.Name != callaza_l_sObjName)
										callaza_l_sboUserObjectsMD.Name				= callaza_l_sObjName;

									if ((callaza_l_sboUserObjectsMD.CanCancel == SAPbobsCOM.BoYesNoEnum.tYES && callaza_l_sCanCancel!="Y") || (callaza_l_sboUserObjectsMD.CanCancel == SAPbobsCOM.BoYesNoEnum.tNO & callaza_l_sCanCancel=="Y"))
										callaza_l_sboUserObjectsMD.CanCancel			= (callaza_l_sCanCancel=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
									if ((callaza_l_sboUserObjectsMD.CanClose == SAPbobsCOM.BoYesNoEnum.tYES && callaza_l_sCanClose!="Y") || (callaza_l_sboUserObjectsMD.CanClose == SAPbobsCOM.BoYesNoEnum.tNO & callaza_l_sCanClose == "Y"))
										callaza_l_sboUserObjectsMD.CanClose				= (callaza_l_sCanClose=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
									if ((callaza_l_sboUserObjectsMD.CanCreateDefaultForm == SAPbobsCOM.BoYesNoEnum.tYES && callaza_l_sCanCreateDefaultForm!="Y") || (callaza_l_sboUserObjectsMD.CanCreateDefaultForm == SAPbobsCOM.BoYesNoEnum.tNO & callaza_l_sCanCreateDefaultForm=="Y"))
										callaza_l_sboUserObjectsMD.CanCreateDefaultForm	= (callaza_l_sCanCreateDefaultForm=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
									if ((callaza_l_sboUserObjectsMD.CanDelete == SAPbobsCOM.BoYesNoEnum.tYES && callaza_l_sCanDelete!="Y") || (callaza_l_sboUserObjectsMD.CanDelete == SAPbobsCOM.BoYesNoEnum.tNO & callaza_l_sCanDelete=="Y"))
										callaza_l_sboUserObjectsMD.CanDelete			= (callaza_l_sCanDelete=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
									if ((callaza_l_sboUserObjectsMD.CanFind == SAPbobsCOM.BoYesNoEnum.tYES && callaza_l_sCanFind!="Y") || (callaza_l_sboUserObjectsMD.CanFind == SAPbobsCOM.BoYesNoEnum.tNO & callaza_l_sCanFind=="Y"))
										callaza_l_sboUserObjectsMD.CanFind				= (callaza_l_sCanFind=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
									if ((callaza_l_sboUserObjectsMD.CanLog == SAPbobsCOM.BoYesNoEnum.tYES && callaza_l_sCanLog!="Y") || (callaza_l_sboUserObjectsMD.CanLog == SAPbobsCOM.BoYesNoEnum.tNO & callaza_l_sCanLog=="Y"))
										callaza_l_sboUserObjectsMD.CanLog				= (callaza_l_sCanLog=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
									if ((callaza_l_sboUserObjectsMD.CanYearTransfer == SAPbobsCOM.BoYesNoEnum.tYES && callaza_l_sCanYearTransfer!="Y") || (callaza_l_sboUserObjectsMD.CanYearTransfer == SAPbobsCOM.BoYesNoEnum.tNO & callaza_l_sCanYearTransfer=="Y"))
										callaza_l_sboUserObjectsMD.CanYearTransfer		= (callaza_l_sCanYearTransfer=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
									if ((callaza_l_sboUserObjectsMD.OverwriteDllfile == SAPbobsCOM.BoYesNoEnum.tYES && callaza_l_sOverwriteDllfile!="Y") || (callaza_l_sboUserObjectsMD.OverwriteDllfile == SAPbobsCOM.BoYesNoEnum.tNO & callaza_l_sOverwriteDllfile=="Y"))
										callaza_l_sboUserObjectsMD.OverwriteDllfile		= (callaza_l_sOverwriteDllfile=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;

									// The extension name is compared with the XML text, so an
									// empty XML value replaces a stored name with an empty one.
									// The archive flag follows only when the name changes.
									if (callaza_l_sboUserObjectsMD.ExtensionName != callaza_l_sExtensionName)
									{
										callaza_l_sboUserObjectsMD.ExtensionName		= callaza_l_sExtensionName;
										if (callaza_l_bIsObject4Suported)
											callaza_l_sboUserObjectsMD.CanArchive		= (callaza_l_sCanArchive=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
									}
									// Unlike the flags above, the UDO4-only settings are assigned
									// on every run without comparing them to the stored values
									// first.
									if (callaza_l_bIsObject4Suported)
									{
										callaza_l_sboUserObjectsMD.EnableEnhancedForm	= (callaza_l_sEnableEnhancedForm=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
										callaza_l_sboUserObjectsMD.RebuildEnhancedForm	= (callaza_l_sRebuildEnhancedForm=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
										callaza_l_sboUserObjectsMD.UseUniqueFormType	= (callaza_l_sUseUniqueFormType=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
										if (callaza_l_sEnableEnhancedForm=="Y" && callaza_l_sFormSRF!="")
										{
											callaza_l_bFormSRFIsValid					= true;																								
										}											
										callaza_l_sboUserObjectsMD.MenuItem				= (callaza_l_sMenuItem=="Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
										if (callaza_l_sMenuItem=="Y")
										{
											callaza_l_sboUserObjectsMD.MenuUID				= callaza_l_sMenuUID;
											callaza_l_sboUserObjectsMD.MenuCaption			= callaza_l_sMenuCaption;
											callaza_l_sboUserObjectsMD.FatherMenuID			= Int32.Parse(callaza_l_sFatherMenuID);
											callaza_l_sboUserObjectsMD.Position				= Int32.Parse(callaza_l_sPosition);
										}
									}

									// update object parameters
									// recover all children tables and enhanced form columns for the object
									callaza_l_drcChildTables								= callaza_l_drUserObject.GetChildRows(callaza_l_sChildTablesID);
									// The line collections are refilled from the XML with the same
									// index-and-Add scheme used for a new object.
									if (callaza_l_drcChildTables.Length != 0)
									{
										callaza_l_sUOChildTables							= null;
										callaza_l_sUOChildTables							= callaza_l_sboUserObjectsMD.ChildTables;

										string callaza_l_sAuxTableName						= "";
										string callaza_l_sAuxLogTableName					= "";
										callaza_l_iReturnCode								= 0;
										foreach(DataRow callaza_l_drChildTable in callaza_l_drcChildTables) 
										{
											if (callaza_l_iReturnCode > 0)
												callaza_l_sUOChildTables.Add();
											callaza_l_sUOChildTables.SetCurrentLine(callaza_l_iReturnCode); 										
											callaza_l_sAuxTableName							= callaza_l_drChildTable["TableName"].ToString();
											callaza_l_sAuxLogTableName						= callaza_l_drChildTable["LogTableName"].ToString();
											callaza_l_sUOChildTables.TableName				= callaza_l_sAuxTableName; 											
											callaza_l_sUOChildTables.LogTableName			= callaza_l_sAuxLogTableName; 
											callaza_l_iReturnCode++;
										}
									}

									// recover all children tables and enhanced form columns for the object
									callaza_l_drcFindColumns								= callaza_l_drUserObject.GetChildRows(callaza_l_sFindColumnsID);
									if (callaza_l_drcFindColumns.Length != 0)
									{
										callaza_l_sUOFindColumns							= null;
										callaza_l_sUOFindColumns							= callaza_l_sboUserObjectsMD.FindColumns;
										
										string callaza_l_sAuxColumnAlias					= "";
										string callaza_l_sAuxColumnDescription				= "";
										callaza_l_iReturnCode								= 0;
										foreach(DataRow callaza_l_drFindColumn in callaza_l_drcFindColumns) 
										{
											if (callaza_l_iReturnCode > 0)
												callaza_l_sUOFindColumns.Add();
											callaza_l_sUOFindColumns.SetCurrentLine(callaza_l_iReturnCode); 
											callaza_l_sAuxColumnAlias						= callaza_l_drFindColumn["ColumnAlias"].ToString();
											if ((callaza_l_drFindColumn.Table.Columns.Contains(callaza_l_sColumnDescription)) && (callaza_l_drFindColumn[callaza_l_sColumnDescription].ToString() != "")) 
												callaza_l_sAuxColumnDescription				= callaza_l_drFindColumn[callaza_l_sColumnDescription].ToString(); 
											else
												callaza_l_sAuxColumnDescription				= callaza_l_drFindColumn["ColumnDescription"].ToString(); 

											callaza_l_sUOFindColumns.ColumnAlias			= callaza_l_sAuxColumnAlias; 											
											callaza_l_sUOFindColumns.ColumnDescription		= callaza_l_sAuxColumnDescription; 
											callaza_l_iReturnCode++;
										}
									}

									// recover all simple form columns for the object
									callaza_l_drcFormColumns								= callaza_l_drUserObject.GetChildRows(callaza_l_sFormColumnsID);
									if (callaza_l_drcFormColumns.Length != 0)
									{
										callaza_l_sUOFormColumns							= callaza_l_sboUserObjectsMD.FormColumns;
									
										callaza_l_iReturnCode								= 0;
										foreach(DataRow callaza_l_drFormColumn in callaza_l_drcFormColumns) 
										{
											if (callaza_l_iReturnCode > 0)
												callaza_l_sUOFormColumns.Add();
											callaza_l_sUOFormColumns.SetCurrentLine(callaza_l_iReturnCode); 																							
											callaza_l_sUOFormColumns.SonNumber				= Int32.Parse(callaza_l_drFormColumn["SonNumber"].ToString());
											callaza_l_sUOFormColumns.FormColumnAlias		= callaza_l_drFormColumn["FormColumnAlias"].ToString();
											callaza_l_sUOFormColumns.FormColumnDescription	= callaza_l_drFormColumn["FormColumnDescription"].ToString();
											// if the format is 4.5 then the Editable attribute is available within UDO
											if (callaza_l_bIsObject4Suported)
												callaza_l_sUOFormColumns.Editable			= (callaza_l_drFormColumn["Editable"].ToString() == "Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;

											callaza_l_iReturnCode++;
										}
									}

									// recover all enhanced form columns for the object (only for 4.5 Add-ons)
									if (callaza_l_bIsObject4Suported) 
									{
										callaza_l_drcEnhancedFormColumns					= callaza_l_drUserObject.GetChildRows(callaza_l_sEnhancedFormColumnsID);
										if (callaza_l_drcEnhancedFormColumns.Length != 0)
										{
											callaza_l_sUOEnhancedFormColumns				= callaza_l_sboUserObjectsMD.EnhancedFormColumns;

											callaza_l_iReturnCode							= 0;
											foreach(DataRow callaza_l_drEnhancedFormColumn in callaza_l_drcEnhancedFormColumns) 
											{
												if (callaza_l_iReturnCode > 0)
													callaza_l_sUOEnhancedFormColumns.Add();
												callaza_l_sUOEnhancedFormColumns.SetCurrentLine(callaza_l_iReturnCode); 
												callaza_l_sUOEnhancedFormColumns.ChildNumber		= Int32.Parse(callaza_l_drEnhancedFormColumn["ChildNumber"].ToString());
												callaza_l_sUOEnhancedFormColumns.ColumnAlias		= callaza_l_drEnhancedFormColumn["ColumnAlias"].ToString();
												callaza_l_sUOEnhancedFormColumns.ColumnDescription	= callaza_l_drEnhancedFormColumn["ColumnDescription"].ToString();
												callaza_l_sUOEnhancedFormColumns.Editable			= (callaza_l_drEnhancedFormColumn["Editable"].ToString() == "Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
												callaza_l_sUOEnhancedFormColumns.ColumnIsUsed		= (callaza_l_drEnhancedFormColumn["ColumnIsUsed"].ToString() == "Y") ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
												if (callaza_l_drEnhancedFormColumn["ColumnNumber"].ToString()!="")
													callaza_l_sUOEnhancedFormColumns.ColumnNumber	= Int32.Parse(callaza_l_drEnhancedFormColumn["ColumnNumber"].ToString());
												callaza_l_iReturnCode++;
											}
										}
								
									}

									// On success, an updated object is reported with the exists
									// text rather than the created one. A valid form script is
									// written afterwards, just as for a new object.
									callaza_l_iReturnCode							= callaza_l_sboUserObjectsMD.Update();									
									if (callaza_l_iReturnCode == 0)
									{
										if (callaza_l_bFormSRFIsValid)
										{
											string callaza_l_sError						= CALLAZA_m_UpdateFormSrf(callaza_l_sCode, callaza_l_sFormSRF);
											if (callaza_l_sError != "")
											{													
												callaza_l_bResult 						= false;										
												callaza_l_sMessageText					= CALLAZA_m_AlignMessage("{" + callaza_l_sCode + "}" + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance); 
												callaza_l_sMessageText					= CALLAZA_m_AlignMessage(" (" + callaza_l_sError + ")", callaza_i_sDistance); 
											}
											else
											{
												callaza_l_sMessageText						= CALLAZA_m_AlignMessage("{" + callaza_l_sCode + "}" + callaza_i_sDistance + callaza_i_sExist, callaza_i_sDistance);  
											}
										}
										else
											callaza_l_sMessageText							= CALLAZA_m_AlignMessage("{" + callaza_l_sCode + "}" + callaza_i_sDistance + callaza_i_sExist, callaza_i_sDistance);  
									}
									else 
									{
										callaza_l_bResult 								= false;										
										callaza_l_sMessageText							= CALLAZA_m_AlignMessage("{" + callaza_l_sCode + "}" + callaza_i_sDistance + callaza_i_sGenChyba, callaza_i_sDistance);  
										CALLAZA_m_ErrorWriteLog("CreateUserObjects");
									}
								}									
							}
						}
						else
							callaza_l_sMessageText									= CALLAZA_m_AlignMessage("{" + callaza_l_sCode + "}" + callaza_i_sDistance + callaza_i_sExist, callaza_i_sDistance);  

						// generate event, in order to pass the info for external listeners
						callaza_a_iIncrementCount										= callaza_a_iIncrementCount + 1;
						// Every object row, prefixed or not, advances the counter by one and
						// raises an event. Only a cancel or an exception skips this step.
						callaza_l_lMessageIncrementCount								= callaza_a_iIncrementCount;
						CALLAZA_InsertingEventArgs aux									= new CALLAZA_InsertingEventArgs(callaza_l_lMessageMaxCounter, callaza_l_lMessageIncrementCount, callaza_l_sCurrentItemCode, callaza_l_sMessageText);
						CALLAZA_m_OnInserting(aux);						
					}
				}

				catch (System.Exception ex) 
				{
					// As in the other metadata builders, the exception is rethrown with a method
					// prefix. The entry point's catch then logs it and shows it to the user.
					callaza_l_bResult													= false;
					CALLAZA_m_ErrorWriteLog("CreateUserObjects");					
					throw new System.Exception("CreateUserObjects :: " + ex.Message);
				}				

				finally 
				{									
					// Only the last UserObjectsMD object can still be held here, because each
					// earlier one was released before the next was taken.
					if (callaza_l_sboUserObjectsMD != null) 
					{
						if (System.Runtime.InteropServices.Marshal.IsComObject(callaza_l_sboUserObjectsMD)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_l_sboUserObjectsMD);
						callaza_l_sboUserObjectsMD										= null;
					}
				}

				return callaza_l_bResult;
			}

			/// <summary>
			/// setare obiectul prefedinit 
			/// </summary>
			/// <param name="callaza_a_sboUserObjectsMD">object</param>
			/// <param name="callaza_a_sObjectType">table type</param>
			private void CALLAZA_m_SetUserObjectType(SAPbobsCOM.UserObjectsMD callaza_a_sboUserObjectsMD, string callaza_a_sObjectType) 
			{				
				// Only master data and document types are recognised, ignoring letter case and
				// surrounding spaces. Any other text leaves ObjectType unchanged, and existing
				// objects never pass through here, so their type is kept.
				switch (callaza_a_sObjectType.ToUpper().Trim())
				{					
					case "BOUD_MASTERDATA":
						callaza_a_sboUserObjectsMD.ObjectType							= SAPbobsCOM.BoUDOObjType.boud_MasterData;
						break;
					case "BOUD_DOCUMENT":
						callaza_a_sboUserObjectsMD.ObjectType							= SAPbobsCOM.BoUDOObjType.boud_Document;
						break;
				}
			}
			
			private string CALLAZA_m_UpdateFormSrf(string callaza_a_sCode, string callaza_a_sFormSRF)
			{
				// An empty result means success. Any non-empty text is the failure reason, and the
				// callers treat it as such.
				string result="";
				// a work-around for the UDO.Add() FormSRF error bug
				try
				{
					// The script is written straight into the NewFormSrf column of OUDO for the
					// given code. Quotes are doubled in both values, and N'' literals keep Unicode
					// text intact.
					string callaza_l_sQuery="UPDATE OUDO SET NewFormSrf=N'" + callaza_a_sFormSRF.Replace("'", "''") + "' WHERE Code=N'" + callaza_a_sCode.Replace("'", "''") + "'";
					callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sQuery, out result);
				}
				catch(System.Exception ex)
				{
					result=ex.Message;
				}
				return result;
			}
			#endregion user defined objects
 
			#region miscellenaous functions
			/// <summary>
			/// Execute the event period inserting
			/// </summary>
			/// <param name="callaza_EventArgs"></param>
			private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
			{
				// Handlers run synchronously, before the next item is processed, so a handler that
				// sets CALLAZA_p_Storno stops the loop at its next check.
				if (callaza_Inserting != null)
					callaza_Inserting(this, callaza_EventArgs);
			}

			/// <summary>
			/// Align message
			/// </summary>
			/// <param name="callaza_a_sMessage"></param>
			/// <param name="callaza_a_sAlignString"></param>
			/// <returns></returns>
			private string CALLAZA_m_AlignMessage(string callaza_a_sMessage, string callaza_a_sAlignString) 
			{
				// Pads the text in front of the first separator so that the whole line reaches
				// callaza_i_iProcessMessageWidth. The status text therefore ends at the same
				// column on every line.
				string callaza_l_sResult							= "";

				int callaza_l_iLen									= callaza_a_sMessage.Length;
				// Messages at or above the width, and every message while the width is 0, pass
				// through unchanged.
				if (callaza_l_iLen < callaza_i_iProcessMessageWidth)
				{
					// A message without the separator, such as the bracketed error line in
					// CreateUserObjects, is not padded.
					int callaza_l_iPosLeft							= callaza_a_sMessage.IndexOf(callaza_a_sAlignString,0);
					if (callaza_l_iPosLeft > -1)
					{
						callaza_l_sResult							= callaza_a_sMessage.Substring(0,callaza_l_iPosLeft);
						// Example: for "{T}" plus the 7-character separator and "OK", the length
						// is 12. With a width of 60, the prefix is padded to 3+60-12=51
						// characters, and adding the 9-character tail gives exactly 60.
						callaza_l_sResult							= callaza_l_sResult.PadRight(callaza_l_iPosLeft + callaza_i_iProcessMessageWidth - callaza_l_iLen);
						callaza_l_sResult							+= callaza_a_sMessage.Substring(callaza_l_iPosLeft);					
					}
					else
						callaza_l_sResult							= callaza_a_sMessage;
				}
				else
					callaza_l_sResult								= callaza_a_sMessage;

				// Every aligned message is also written to the log. The builders rely on this,
				// because they never log their status lines separately.
				CALLAZA_m_WriteLog(callaza_l_sResult);
				return callaza_l_sResult;
			}
			#endregion miscellenaous functions

			#region log functions

			/// <summary>
			/// Function to create the log file for the monitoring of generation process 
			/// </summary>
			/// <param name="callaza_a_bCreate">True = the file will be created</param>
			/// <param name="callaza_a_alVersions">Array with diffenent versions</param>
			private void CALLAZA_m_CreateLog(bool callaza_a_bCreate, ArrayList callaza_a_alVersions) 
			{				
				try
				{
					// When callaza_a_bCreate is set, a new file is written with a header;
					// otherwise the stored path is opened for appending. In both cases a blank
					// line is added and flushed.
					if (callaza_a_bCreate)
					{	
						// create the file									
						int callaza_l_iWidth			= 23;	// constructed under Log4net conventions
						// The versions list holds old values in its first half and new ones in its
						// second, and half the count is the offset between them. With 10 entries
						// the offset is 5, entry 0 pairs with 5 and the Code List line is printed.
						// With 8 entries the offset is 4 and that line is left out.
						int callaza_l_iJump				= callaza_a_alVersions.Count / 2;	
					
						// The reports directory path is joined directly with "DBGENER" and no
						// separator is added. The name also carries the current date and time from
						// the business layer, so separate creations normally get separate files.
						callaza_i_sLogFile				=  callaza_i_clsAddOn.CALLAZA_p_ReportsDirectoryPath;												
						callaza_i_sLogFile				+= "DBGENER";
						callaza_i_sLogFile				+= "_" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
						callaza_i_sLogFile				+= "_" + callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentTimeForSQL();
						callaza_i_sLogFile				+= ".log";
						// The second argument, false, overwrites a file of the same name. The
						// header lines below are written in UTF-8.
						callaza_i_strWriter				= new StreamWriter(callaza_i_sLogFile, false, Encoding.UTF8);
						callaza_i_strWriter.WriteLine("This Log File        = " + callaza_i_sLogFile);
						callaza_i_strWriter.WriteLine("Add-on Name          = " + callaza_i_clsAddOn.CALLAZA_p_AddOnName);
						callaza_i_strWriter.WriteLine("");
						// Each old version is padded to 23 characters, so the new versions line up
						// under the "New Version" heading.
						callaza_i_strWriter.WriteLine("                       " + "Old Version".PadRight(callaza_l_iWidth, ' ') + "New Version" );
						callaza_i_strWriter.WriteLine("Add-on               = " + callaza_a_alVersions[0].ToString().PadRight(callaza_l_iWidth, ' ') + callaza_a_alVersions[callaza_l_iJump] );
						callaza_i_strWriter.WriteLine("Structure            = " + callaza_a_alVersions[1].ToString().PadRight(callaza_l_iWidth, ' ') + callaza_a_alVersions[1 + callaza_l_iJump]);
						callaza_i_strWriter.WriteLine("Stored Procedures    = " + callaza_a_alVersions[2].ToString().PadRight(callaza_l_iWidth, ' ') + callaza_a_alVersions[2 + callaza_l_iJump]);
						callaza_i_strWriter.WriteLine("User-Defined Objects = " + callaza_a_alVersions[3].ToString().PadRight(callaza_l_iWidth, ' ') + callaza_a_alVersions[3 + callaza_l_iJump]);
						// The Code List line is printed only when the offset exceeds 4, which
						// needs at least 10 entries in the list.
						if (callaza_l_iJump > 4)
							callaza_i_strWriter.WriteLine("Code List            = " + callaza_a_alVersions[4].ToString().PadRight(callaza_l_iWidth, ' ') + callaza_a_alVersions[4 + callaza_l_iJump]);
						callaza_i_strWriter.WriteLine("");
						callaza_i_strWriter.WriteLine("Company Name         = " + callaza_i_sboCompany.CompanyName);
						callaza_i_strWriter.WriteLine("User SAP             = " + callaza_i_sboCompany.UserName);
						callaza_i_strWriter.WriteLine("Company Version      = " + callaza_i_sboCompany.Version.ToString());
						callaza_i_strWriter.WriteLine("");						
						callaza_i_strWriter.WriteLine("Server Type          = " + callaza_i_sboCompany.DbServerType.ToString());
						callaza_i_strWriter.WriteLine("Server Name          = " + callaza_i_sboCompany.Server);
						callaza_i_strWriter.WriteLine("User DB              = " + callaza_i_sboCompany.DbUserName);
						callaza_i_strWriter.WriteLine("UseTrusted           = " + callaza_i_sboCompany.UseTrusted.ToString());
						callaza_i_strWriter.WriteLine("Database             = " + callaza_i_sboCompany.CompanyDB);
					}
					else 
					{
						// open the file
						callaza_i_strWriter		= new StreamWriter(callaza_i_sLogFile, true, Encoding.UTF8);
					}
					// The flush puts the header, or the blank separator line in append mode, into
					// the file at once.
					callaza_i_strWriter.WriteLine("");
					callaza_i_strWriter.Flush();
				}
				catch 
				{			
					// Any failure shows a message with the path, then clears the path and the
					// writer. The run continues without a log, and the constructor hands an empty
					// path back to the caller.
					string callaza_l_sMessage	= CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_CreateLog_01"); 
					callaza_i_clsAddOn.CALLAZA_m_MessageBox(callaza_i_sBaseFormName, callaza_l_sMessage + callaza_i_sLogFile, 1, "", "", "");	// ce nu pun caption gaseste automat
					callaza_i_sLogFile				= "";
					callaza_i_strWriter				= null;
				}
			}
			/// <summary>
			/// Fucntion to save information into the generation log file
			/// </summary>
			/// <param name="callaza_a_sMessage">Message to be saved</param>
			private void CALLAZA_m_WriteLog (string callaza_a_sMessage) 
			{
				try 
				{
					// Lines are not flushed here. They reach the file when CloseLog flushes or
					// when the writer's buffer fills.
					if (callaza_i_strWriter != null)
						callaza_i_strWriter.WriteLine(callaza_a_sMessage);
				}
				catch 
				{
					// A write failure disables logging for the rest of this instance, because the
					// writer reference is cleared.
					string callaza_l_sMessage	= CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_WriteLog_01"); 
					callaza_i_clsAddOn.CALLAZA_m_MessageBox(callaza_i_sBaseFormName, callaza_l_sMessage + callaza_i_sLogFile, 1, "", "", "");	// ce nu pun caption gaseste automat
					callaza_i_sLogFile				= "";
					callaza_i_strWriter				= null;
				}
			}
			/// <summary>
			/// Function to save information about the SAP error occured
			/// </summary>
			/// <param name="callaza_a_sSource">Source where error occurs</param>
			private void CALLAZA_m_ErrorWriteLog (string callaza_a_sSource) 
			{
				string callaza_l_sErrorMsg;
				int callaza_l_iErrorCode;

				// Reads the DI API's last error code and text from the company and logs them after
				// the source tag, in the form "CreateUserField :: ErrorCode=<code>
				// Description=<text>".
				callaza_i_sboCompany.GetLastError(out callaza_l_iErrorCode, out callaza_l_sErrorMsg); 				
				CALLAZA_m_WriteLog(callaza_a_sSource + " :: ErrorCode=" + callaza_l_iErrorCode.ToString() + " Description=" + callaza_l_sErrorMsg);
			}
			/// <summary>
			/// To close the file where was saved the log of generation process
			/// </summary>
			private void CALLAZA_m_CloseLog() 
			{
				try 
				{
					// Only a writer that is still present is flushed and closed.
					if (callaza_i_strWriter != null) 
					{
						// The reference is not cleared after closing. The writer field is
						// therefore still non-null once this method returns normally.
						callaza_i_strWriter.Flush();
						callaza_i_strWriter.Close();
					}
				}
				catch 
				{
					string callaza_l_sMessage	= CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_CloseLog_01"); 
					callaza_i_clsAddOn.CALLAZA_m_MessageBox(callaza_i_sBaseFormName, callaza_l_sMessage + callaza_i_sLogFile, 1, "", "", "");	// ce nu pun caption gaseste automat
					callaza_i_sLogFile				= "";
					callaza_i_strWriter				= null;
				}
			}
#endregion log functions
#endregion generation support
		}
	}
}
