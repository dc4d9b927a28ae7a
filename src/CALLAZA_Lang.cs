/*
 * Turns message keys into text in one of three languages, SK, CZ or EN, chosen from the host
 * application's language. Initialize must run first. It stores the add-on, reads a built-in
 * message set from an embedded resource once, and loads the add-on's XML messages file against its
 * XSD into a DataSet that is also registered under the add-on code in a shared table. Lookups come
 * in form, menu and business kinds: the three-argument overloads pick a dataset by add-on code,
 * the two-argument ones use the most recently initialized dataset, and the base lookup uses the
 * built-in set. Each lookup returns the key unchanged when no data is loaded and the stored text
 * on a hit; on a miss or an error it shows a message box and returns an empty string.
 */
using System;
using System.IO;
using System.Data;

namespace CALLAZA.Base
{
	/// <summary>
	/// All members are static, so one state serves the whole process, and each Initialize call
	/// replaces the add-on reference, file paths and current dataset.
	/// </summary>
	public class CALLAZA_Lang
	{
		/// <summary>
		/// Passed as the first argument of every message box this class raises.
		/// </summary>
		private static string callaza_i_sBaseFormName = "CALLAZA_Lang";

		/// <summary>
		/// Set by Initialize and dereferenced by SetLanguageSpec and by every message box, so
		/// Initialize has to come before either.
		/// </summary>
		private static CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_AddOn = null;

		/// <summary>
		/// Current language code; only SetLanguageSpec changes it and it assigns only SK, CZ or EN,
		/// so the three-case switches below cover every value. Each message filter also compares it
		/// with the lng column, so text is found only for rows in this language.
		/// </summary>
		private static string callaza_i_sLng = "SK";

		/// <summary>
		/// Manifest resource name read by GetBaseResourceDataset on the first Initialize.
		/// </summary>
		private static string callaza_i_sBaseMessagesFileXML = "CALLAZA.Base.ValbeZaMessages.xml";
		/// <summary>
		/// Built-in message set used only by the base lookup; kept across Initialize calls once
		/// read, and null while the resource has not been found.
		/// </summary>
		private static DataSet callaza_i_dsBaseDataset = null;

		/// <summary>
		/// Copied from the add-on on each Initialize together with the schema path below; the
		/// schema is read before this file.
		/// </summary>
		private static string callaza_i_sMessagesFileXML = "";
		private static string callaza_i_sMessagesFileXSD = "";

		/// <summary>
		/// Messages of the most recently initialized add-on, read by the two-argument lookups.
		/// </summary>
		private static DataSet callaza_i_dsDataSet = null;
		
		/// <summary>
		/// True only after both schema and data of the messages file were read without an
		/// exception; the two-argument lookups and the base lookup return their key while it is
		/// false.
		/// </summary>
		private static bool callaza_i_bIsLoaded = false;

        /// <summary>
        /// Maps add-on code to its messages DataSet for the three-argument lookups; an entry is
        /// added only after a successful load and is never replaced, so the first successful
        /// dataset for a code stays.
        /// </summary>
        private static System.Collections.Hashtable callaza_i_htMainModuleDatasets = new System.Collections.Hashtable();

		public static string CALLAZA_p_MessagesLng
		{
			get
			{
				return callaza_i_sLng;
			}
		}

		/// <summary>
		/// Maps the host UI language to a code: Slovak to SK, Czech to CZ, four English variants to
		/// EN, and any other language falls back to SK. The add-on's standard messages are read
		/// only after the new code has been assigned.
		/// </summary>
		public static void CALLAZA_m_SetLanguageSpec()
		{
			switch( callaza_i_AddOn.CALLAZA_p_SboApplication.Language )
			{
				case SAPbouiCOM.BoLanguages.ln_Slovak_Sk:
					callaza_i_sLng = "SK";
					break;
				case SAPbouiCOM.BoLanguages.ln_Czech_Cz:
					callaza_i_sLng = "CZ";
					break;
				case SAPbouiCOM.BoLanguages.ln_English:
				case SAPbouiCOM.BoLanguages.ln_English_Sg:
				case SAPbouiCOM.BoLanguages.ln_English_Gb:
				case SAPbouiCOM.BoLanguages.ln_English_Cy:
					callaza_i_sLng = "EN";
					break;
				default:
					callaza_i_sLng = "SK";
					break;						
			}

            callaza_i_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_ReadStandardMessages();
		}

		/// <summary>
		/// Prepares lookups for one add-on by taking its file paths and loading its messages; only
		/// a fully successful read sets the loaded flag and registers the dataset.
		/// </summary>
		public static void CALLAZA_m_Initialize( CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_AddOn )
		{
			callaza_i_AddOn = callaza_a_AddOn;

			callaza_i_sMessagesFileXML = callaza_i_AddOn.CALLAZA_p_MessagesFileXML;
			callaza_i_sMessagesFileXSD = callaza_i_AddOn.CALLAZA_p_MessagesFileXSD;

			// A fresh DataSet and a cleared flag mean that a missing or unreadable file leaves the
			// two-argument lookups returning keys instead of text from an earlier add-on.
			callaza_i_dsDataSet = new DataSet();

			callaza_i_bIsLoaded = false;

			// The built-in set depends on no add-on, so it is read once; if the resource is absent
			// it stays null and the read is tried again on the next call.
			if( callaza_i_dsBaseDataset == null )
				callaza_i_dsBaseDataset = CALLAZA_m_GetBaseResourceDataset( callaza_i_sBaseMessagesFileXML );

			// A missing messages file raises no box: the flag stays false and the code is not
			// registered, so every lookup for this add-on returns its key.
			if( !File.Exists( callaza_i_sMessagesFileXML ) )
				return;

			try
			{
				// The schema is read first so that the tables and the relation names used by the
				// lookups, such as form_fmessages, exist when the data is read.
				callaza_i_dsDataSet.ReadXmlSchema( callaza_i_sMessagesFileXSD );
				callaza_i_dsDataSet.ReadXml( callaza_i_sMessagesFileXML );

                // Registration only happens once both reads succeed; a code already present keeps
                // its earlier DataSet while callaza_i_dsDataSet points to the new one.
                if (!callaza_i_htMainModuleDatasets.ContainsKey(callaza_i_AddOn.CALLAZA_p_AddOnCode))
                    callaza_i_htMainModuleDatasets.Add(callaza_i_AddOn.CALLAZA_p_AddOnCode, callaza_i_dsDataSet);

				callaza_i_bIsLoaded = true;
			}
			catch
			{
				// An exception from either read lands here; the box uses the current code, which
				// is still SK unless SetLanguageSpec ran earlier.
				switch( callaza_i_sLng )
				{
					case "SK":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Neplatný súbor " + callaza_i_sMessagesFileXML + " !", 1, "", "", "" );
						break;
					case "CZ":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Neplatný soubor " + callaza_i_sMessagesFileXML + " !", 1, "", "", "" );
						break;
					case "EN":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Invalid file " + callaza_i_sMessagesFileXML + " !", 1, "", "", "" );
						break;
				}
			}
		}

		/// <summary>
		/// Reads the named manifest resource of the executing assembly into a DataSet, with
		/// XmlReadMode.Auto taking the schema from the XML itself. Returns null when no resource
		/// has that name. Read errors are rethrown, and because Initialize calls this outside its
		/// try block they reach Initialize's caller.
		/// </summary>
		private static DataSet CALLAZA_m_GetBaseResourceDataset( string callaza_a_sResourceName )
		{
			DataSet ds = null;
			Stream resStream = null;
			System.Reflection.Assembly asm = null;

			try
			{
				// Get current assembly
				asm = System.Reflection.Assembly.GetExecutingAssembly();

				// Get resource file
				resStream = asm.GetManifestResourceStream( callaza_a_sResourceName );

				// If resource exists
				if( resStream != null )
				{
					ds = new DataSet();
					ds.ReadXml( resStream, XmlReadMode.Auto );
					resStream.Close();
				}
			}
			catch( Exception exc )
			{
				throw exc;
			}
			finally
			{				
				asm = null;
			}

			return ds;
		}

        /// <summary>
        /// Finds message callaza_a_sMsg of form callaza_a_sForm in the dataset registered for
        /// callaza_a_sAddOnCode. For example, with language EN, form F1 and key E01, it checks that
        /// a form row with uid F1 has an fmessages child that itself has an fmsg child. It then
        /// selects fmsg rows where msguid is E01, formuid is F1 and lng is EN, and returns the txt
        /// of the first.
        /// </summary>
        public static string CALLAZA_m_GetErrMsgForm( string callaza_a_sAddOnCode, string callaza_a_sForm, string callaza_a_sMsg )            
		{
            // An unregistered code, including one whose file was missing or unreadable, gives back
            // the key itself so callers still have text to show.
            if (!callaza_i_htMainModuleDatasets.ContainsKey(callaza_a_sAddOnCode))
                return callaza_a_sMsg;

			string l_sTemp = "";

			string l_sFormChildTable = "form";

			string l_sRelation1 = "form_fmessages";

			string l_sRelation2 = "fmessages_fmsg";

			string l_sMessagesChildTable = "fmsg";

			// Set by whichever step of the chain below fails; it leads to a not-found box and an
			// empty result.
			bool callaza_l_bMsgNotFound = false;

			try
			{
                DataSet callaza_l_dsDataSet = (DataSet)callaza_i_htMainModuleDatasets[callaza_a_sAddOnCode];

                // The filter is built by concatenation, so an id containing a single quote ends
                // the literal early and Select throws; a dataset without a form table also throws.
                // Both cases end in the catch below.
                DataRow[] l_dtrFormCollectionSelection = callaza_l_dsDataSet.Tables[l_sFormChildTable].Select("uid='" + callaza_a_sForm + "'");					

				if( l_dtrFormCollectionSelection.Length > 0 )
				{
					DataRow l_dtrForm = l_dtrFormCollectionSelection[0];

					// Only the first form row and the first fmessages row are followed, and these
					// steps only decide whether the final search runs.
					DataRow[] l_dtrFMessagesCollectionSelection = l_dtrForm.GetChildRows(l_sRelation1);

					if( l_dtrFMessagesCollectionSelection.Length > 0 )
					{
						DataRow l_dtrFMessages = l_dtrFMessagesCollectionSelection[0];

						DataRow[] l_dtrFMsgCollectionSelection = l_dtrFMessages.GetChildRows(l_sRelation2);

						if( l_dtrFMsgCollectionSelection.Length > 0 )
						{
							// The text is selected from the whole fmsg table by its own columns,
							// not from the child rows found above.
							DataRow[] l_dtrMessagesCollectionSelection = callaza_l_dsDataSet.Tables[l_sMessagesChildTable].Select("msguid='" + callaza_a_sMsg + "' AND formuid='" + callaza_a_sForm + "' AND lng='" + callaza_i_sLng + "'");
						
							if( l_dtrMessagesCollectionSelection.Length > 0 )
							{
								DataRow l_dtrMessages = l_dtrMessagesCollectionSelection[0];

								// When several rows match, the first in table order wins; a null
								// txt becomes an empty string.
								l_sTemp = l_dtrMessages["txt"].ToString();
							}
							else
								callaza_l_bMsgNotFound = true;
						}
						else
							callaza_l_bMsgNotFound = true;
					}
					else
						callaza_l_bMsgNotFound = true;
				}
				else
					callaza_l_bMsgNotFound = true;

				// Every miss path ends here and shows one box naming form, key and language; the
				// result stays empty, unlike the key returned when nothing was loaded.
				if( callaza_l_bMsgNotFound == true )
				{
					switch( callaza_i_sLng )
					{
						case "SK":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Správa: form/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " sa nenašla !", 1, "", "", "" );
							break;
						case "CZ":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Zpráva: form/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " se nenašla !", 1, "", "", "" );
							break;
						case "EN":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Message: form/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " not found !", 1, "", "", "" );
							break;
					}
				}
			}
			catch
			{
				// Missing tables, relations or columns and invalid filter expressions all end
				// here, and the method returns an empty string.
				switch( callaza_i_sLng )
				{
					case "SK":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Nesprávny formát súboru správ", 1, "", "", "" );
						break;
					case "CZ":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Nesprávný formát souboru zprav", 1, "", "", "" );
						break;
					case "EN":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Messages file format invalid", 1, "", "", "" );
						break;
				}
			}
			
			return l_sTemp;				
		}

        /// <summary>
        /// Same walk as the three-argument form lookup, but over the dataset of the latest
        /// Initialize and guarded by its loaded flag instead of the registry.
        /// </summary>
        public static string CALLAZA_m_GetErrMsgForm(string callaza_a_sForm, string callaza_a_sMsg)
		{
			if( callaza_i_bIsLoaded == false )
				return callaza_a_sMsg;
			
			string l_sTemp = "";

			string l_sFormChildTable = "form";

			string l_sRelation1 = "form_fmessages";

			string l_sRelation2 = "fmessages_fmsg";

			string l_sMessagesChildTable = "fmsg";

			bool callaza_l_bMsgNotFound = false;

			try
			{
				// Reads callaza_i_dsDataSet directly, which after a repeated Initialize with the
				// same code can differ from that code's registry entry.
				DataRow[] l_dtrFormCollectionSelection = callaza_i_dsDataSet.Tables[l_sFormChildTable].Select("uid='" + callaza_a_sForm + "'");					

				if( l_dtrFormCollectionSelection.Length > 0 )
				{
					DataRow l_dtrForm = l_dtrFormCollectionSelection[0];

					DataRow[] l_dtrFMessagesCollectionSelection = l_dtrForm.GetChildRows(l_sRelation1);

					if( l_dtrFMessagesCollectionSelection.Length > 0 )
					{
						DataRow l_dtrFMessages = l_dtrFMessagesCollectionSelection[0];

						DataRow[] l_dtrFMsgCollectionSelection = l_dtrFMessages.GetChildRows(l_sRelation2);

						if( l_dtrFMsgCollectionSelection.Length > 0 )
						{
							DataRow[] l_dtrMessagesCollectionSelection = callaza_i_dsDataSet.Tables[l_sMessagesChildTable].Select("msguid='" + callaza_a_sMsg + "' AND formuid='" + callaza_a_sForm + "' AND lng='" + callaza_i_sLng + "'");
						
							if( l_dtrMessagesCollectionSelection.Length > 0 )
							{
								DataRow l_dtrMessages = l_dtrMessagesCollectionSelection[0];

								l_sTemp = l_dtrMessages["txt"].ToString();
							}
							else
								callaza_l_bMsgNotFound = true;
						}
						else
							callaza_l_bMsgNotFound = true;
					}
					else
						callaza_l_bMsgNotFound = true;
				}
				else
					callaza_l_bMsgNotFound = true;

				// A miss shows the same not-found box as the three-argument overload and returns
				// an empty string.
				if( callaza_l_bMsgNotFound == true )
				{
					switch( callaza_i_sLng )
					{
						case "SK":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Správa: form/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " sa nenašla !", 1, "", "", "" );
							break;
						case "CZ":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Zpráva: form/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " se nenašla !", 1, "", "", "" );
							break;
						case "EN":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Message: form/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " not found !", 1, "", "", "" );
							break;
					}
				}
			}
			catch
			{
				switch( callaza_i_sLng )
				{
					case "SK":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Nesprávny formát súboru správ", 1, "", "", "" );
						break;
					case "CZ":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Nesprávný formát souboru zprav", 1, "", "", "" );
						break;
					case "EN":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Messages file format invalid", 1, "", "", "" );
						break;
				}
			}
			
			return l_sTemp;				
		}

        /// <summary>
        /// Menu lookup for a registered add-on code, with the same steps over the menu,
        /// menu_mmessages, mmessages_mmsg and mmsg names; callaza_a_sForm carries the menu uid.
        /// </summary>
        public static string CALLAZA_m_GetErrMsgMenu(string callaza_a_sAddOnCode, string callaza_a_sForm, string callaza_a_sMsg)
		{
            if (!callaza_i_htMainModuleDatasets.ContainsKey(callaza_a_sAddOnCode))
                return callaza_a_sMsg;

			string l_sTemp = "";

			string l_sMenuChildTable = "menu";

			string l_sRelation1 = "menu_mmessages";

			string l_sRelation2 = "mmessages_mmsg";

			string l_sMessagesChildTable = "mmsg";

			bool callaza_l_bMsgNotFound = false;

			try
			{
                DataSet callaza_l_dsDataSet = (DataSet)callaza_i_htMainModuleDatasets[callaza_a_sAddOnCode];

                // A dataset without a menu table throws here, and the catch reports a format
                // error.
                DataRow[] l_dtrMenuCollectionSelection = callaza_l_dsDataSet.Tables[l_sMenuChildTable].Select("uid='" + callaza_a_sForm + "'");					

				if( l_dtrMenuCollectionSelection.Length > 0 )
				{
					DataRow l_dtrMenu = l_dtrMenuCollectionSelection[0];

					DataRow[] l_dtrMMessagesCollectionSelection = l_dtrMenu.GetChildRows(l_sRelation1);

					if( l_dtrMMessagesCollectionSelection.Length > 0 )
					{
						DataRow l_dtrMMessages = l_dtrMMessagesCollectionSelection[0];

						DataRow[] l_dtrMMsgCollectionSelection = l_dtrMMessages.GetChildRows(l_sRelation2);

						if( l_dtrMMsgCollectionSelection.Length > 0 )
						{
                            // mmsg rows are matched on a column named formuid, compared with the
                            // menu uid passed in.
                            DataRow[] l_dtrMessagesCollectionSelection = callaza_l_dsDataSet.Tables[l_sMessagesChildTable].Select("msguid='" + callaza_a_sMsg + "' AND formuid='" + callaza_a_sForm + "' AND lng='" + callaza_i_sLng + "'");
						
							if( l_dtrMessagesCollectionSelection.Length > 0 )
							{
								DataRow l_dtrMessages = l_dtrMessagesCollectionSelection[0];

								l_sTemp = l_dtrMessages["txt"].ToString();
							}
							else
								callaza_l_bMsgNotFound = true;
						}
						else
							callaza_l_bMsgNotFound = true;
					}
					else
						callaza_l_bMsgNotFound = true;
				}
				else
					callaza_l_bMsgNotFound = true;

				if( callaza_l_bMsgNotFound == true )
				{
					switch( callaza_i_sLng )
					{
						case "SK":
							// The box labels the triple menu/msg/lng, which tells a missing menu
							// entry apart from a missing form entry.
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Správa: menu/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " sa nenašla !", 1, "", "", "" );
							break;
						case "CZ":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Zpráva: menu/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " se nenašla !", 1, "", "", "" );
							break;
						case "EN":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Message: menu/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " not found !", 1, "", "", "" );
							break;
					}
				}
			}
			catch
			{
				switch( callaza_i_sLng )
				{
					case "SK":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Nesprávny formát súboru správ", 1, "", "", "" );
						break;
					case "CZ":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Nesprávný formát souboru zprav", 1, "", "", "" );
						break;
					case "EN":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Messages file format invalid", 1, "", "", "" );
						break;
				}
			}
			
			return l_sTemp;				
		}

        /// <summary>
        /// Menu lookup over the latest initialized dataset, returning the key while its loaded flag
        /// is false.
        /// </summary>
        public static string CALLAZA_m_GetErrMsgMenu(string callaza_a_sForm, string callaza_a_sMsg)
		{
			if( callaza_i_bIsLoaded == false )
				return callaza_a_sMsg;
			
			string l_sTemp = "";

			string l_sMenuChildTable = "menu";

			string l_sRelation1 = "menu_mmessages";

			string l_sRelation2 = "mmessages_mmsg";

			string l_sMessagesChildTable = "mmsg";

			bool callaza_l_bMsgNotFound = false;

			try
			{
				DataRow[] l_dtrMenuCollectionSelection = callaza_i_dsDataSet.Tables[l_sMenuChildTable].Select("uid='" + callaza_a_sForm + "'");					

				if( l_dtrMenuCollectionSelection.Length > 0 )
				{
					DataRow l_dtrMenu = l_dtrMenuCollectionSelection[0];

					DataRow[] l_dtrMMessagesCollectionSelection = l_dtrMenu.GetChildRows(l_sRelation1);

					if( l_dtrMMessagesCollectionSelection.Length > 0 )
					{
						DataRow l_dtrMMessages = l_dtrMMessagesCollectionSelection[0];

						DataRow[] l_dtrMMsgCollectionSelection = l_dtrMMessages.GetChildRows(l_sRelation2);

						if( l_dtrMMsgCollectionSelection.Length > 0 )
						{
							// As in the other menu overload, the final search covers the whole
							// mmsg table and only its first match is used.
							DataRow[] l_dtrMessagesCollectionSelection = callaza_i_dsDataSet.Tables[l_sMessagesChildTable].Select("msguid='" + callaza_a_sMsg + "' AND formuid='" + callaza_a_sForm + "' AND lng='" + callaza_i_sLng + "'");
						
							if( l_dtrMessagesCollectionSelection.Length > 0 )
							{
								DataRow l_dtrMessages = l_dtrMessagesCollectionSelection[0];

								l_sTemp = l_dtrMessages["txt"].ToString();
							}
							else
								callaza_l_bMsgNotFound = true;
						}
						else
							callaza_l_bMsgNotFound = true;
					}
					else
						callaza_l_bMsgNotFound = true;
				}
				else
					callaza_l_bMsgNotFound = true;

				if( callaza_l_bMsgNotFound == true )
				{
					switch( callaza_i_sLng )
					{
						case "SK":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Správa: menu/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " sa nenašla !", 1, "", "", "" );
							break;
						case "CZ":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Zpráva: menu/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " se nenašla !", 1, "", "", "" );
							break;
						case "EN":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Message: menu/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " not found !", 1, "", "", "" );
							break;
					}
				}
			}
			catch
			{
				switch( callaza_i_sLng )
				{
					case "SK":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Nesprávny formát súboru správ", 1, "", "", "" );
						break;
					case "CZ":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Nesprávný formát souboru zprav", 1, "", "", "" );
						break;
					case "EN":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Messages file format invalid", 1, "", "", "" );
						break;
				}
			}
			
			return l_sTemp;				
		}

		/// <summary>
		/// Business lookup for a registered add-on code over the business, business_bmessages,
		/// bmessages_bmsg and bmsg names; callaza_a_sForm carries the business uid.
		/// </summary>
		public static string CALLAZA_m_GetErrMsgBusiness( string callaza_a_sAddOnCode, string callaza_a_sForm, string callaza_a_sMsg )
		{
            if (!callaza_i_htMainModuleDatasets.ContainsKey(callaza_a_sAddOnCode))
                return callaza_a_sMsg;

			string l_sTemp = "";

			string l_sBusinessChildTable = "business";

			string l_sRelation1 = "business_bmessages";

			string l_sRelation2 = "bmessages_bmsg";

			string l_sMessagesChildTable = "bmsg";

			bool callaza_l_bMsgNotFound = false;

			try
			{
                DataSet callaza_l_dsDataSet = (DataSet)callaza_i_htMainModuleDatasets[callaza_a_sAddOnCode];

                DataRow[] l_dtrBusinessCollectionSelection = callaza_l_dsDataSet.Tables[l_sBusinessChildTable].Select("uid='" + callaza_a_sForm + "'");					

				if( l_dtrBusinessCollectionSelection.Length > 0 )
				{
					DataRow l_dtrBusiness = l_dtrBusinessCollectionSelection[0];

					DataRow[] l_dtrBMessagesCollectionSelection = l_dtrBusiness.GetChildRows(l_sRelation1);

					if( l_dtrBMessagesCollectionSelection.Length > 0 )
					{
						DataRow l_dtrBMessages = l_dtrBMessagesCollectionSelection[0];

						DataRow[] l_dtrBMsgCollectionSelection = l_dtrBMessages.GetChildRows(l_sRelation2);

						if( l_dtrBMsgCollectionSelection.Length > 0 )
						{
							// bmsg rows are matched on formuid against the business uid and on lng
							// against the current code.
							DataRow[] l_dtrMessagesCollectionSelection = callaza_l_dsDataSet.Tables[l_sMessagesChildTable].Select("msguid='" + callaza_a_sMsg + "' AND formuid='" + callaza_a_sForm + "' AND lng='" + callaza_i_sLng + "'");
						
							if( l_dtrMessagesCollectionSelection.Length > 0 )
							{
								DataRow l_dtrMessages = l_dtrMessagesCollectionSelection[0];

								l_sTemp = l_dtrMessages["txt"].ToString();
							}
							else
								callaza_l_bMsgNotFound = true;
						}
						else
							callaza_l_bMsgNotFound = true;
					}
					else
						callaza_l_bMsgNotFound = true;
				}
				else
					callaza_l_bMsgNotFound = true;

				if( callaza_l_bMsgNotFound == true )
				{
					switch( callaza_i_sLng )
					{
						case "SK":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Správa: business/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " sa nenašla !", 1, "", "", "" );
							break;
						case "CZ":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Zpráva: business/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " se nenašla !", 1, "", "", "" );
							break;
						case "EN":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Message: business/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " not found !", 1, "", "", "" );
							break;
					}
				}
			}
			catch
			{
				// Errors here return an empty string, not the key.
				switch( callaza_i_sLng )
				{
					case "SK":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Nesprávny formát súboru správ", 1, "", "", "" );
						break;
					case "CZ":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Nesprávný formát souboru zprav", 1, "", "", "" );
						break;
					case "EN":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Messages file format invalid", 1, "", "", "" );
						break;
				}
			}
			
			return l_sTemp;				
		}

        /// <summary>
        /// Business lookup over the latest initialized dataset, returning the key while its loaded
        /// flag is false.
        /// </summary>
        public static string CALLAZA_m_GetErrMsgBusiness(string callaza_a_sForm, string callaza_a_sMsg)
		{
			if( callaza_i_bIsLoaded == false )
				return callaza_a_sMsg;
			
			string l_sTemp = "";

			string l_sBusinessChildTable = "business";

			string l_sRelation1 = "business_bmessages";

			string l_sRelation2 = "bmessages_bmsg";

			string l_sMessagesChildTable = "bmsg";

			bool callaza_l_bMsgNotFound = false;

			try
			{
				DataRow[] l_dtrBusinessCollectionSelection = callaza_i_dsDataSet.Tables[l_sBusinessChildTable].Select("uid='" + callaza_a_sForm + "'");					

				if( l_dtrBusinessCollectionSelection.Length > 0 )
				{
					DataRow l_dtrBusiness = l_dtrBusinessCollectionSelection[0];

					DataRow[] l_dtrBMessagesCollectionSelection = l_dtrBusiness.GetChildRows(l_sRelation1);

					if( l_dtrBMessagesCollectionSelection.Length > 0 )
					{
						DataRow l_dtrBMessages = l_dtrBMessagesCollectionSelection[0];

						DataRow[] l_dtrBMsgCollectionSelection = l_dtrBMessages.GetChildRows(l_sRelation2);

						if( l_dtrBMsgCollectionSelection.Length > 0 )
						{
							// Matches on the same three columns as the registered-code overload,
							// but in callaza_i_dsDataSet.
							DataRow[] l_dtrMessagesCollectionSelection = callaza_i_dsDataSet.Tables[l_sMessagesChildTable].Select("msguid='" + callaza_a_sMsg + "' AND formuid='" + callaza_a_sForm + "' AND lng='" + callaza_i_sLng + "'");
						
							if( l_dtrMessagesCollectionSelection.Length > 0 )
							{
								DataRow l_dtrMessages = l_dtrMessagesCollectionSelection[0];

								l_sTemp = l_dtrMessages["txt"].ToString();
							}
							else
								callaza_l_bMsgNotFound = true;
						}
						else
							callaza_l_bMsgNotFound = true;
					}
					else
						callaza_l_bMsgNotFound = true;
				}
				else
					callaza_l_bMsgNotFound = true;

				if( callaza_l_bMsgNotFound == true )
				{
					switch( callaza_i_sLng )
					{
						case "SK":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Správa: business/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " sa nenašla !", 1, "", "", "" );
							break;
						case "CZ":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Zpráva: business/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " se nenašla !", 1, "", "", "" );
							break;
						case "EN":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Message: business/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " not found !", 1, "", "", "" );
							break;
					}
				}
			}
			catch
			{
				switch( callaza_i_sLng )
				{
					case "SK":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Nesprávny formát súboru správ", 1, "", "", "" );
						break;
					case "CZ":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Nesprávný formát souboru zprav", 1, "", "", "" );
						break;
					case "EN":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Messages file format invalid", 1, "", "", "" );
						break;
				}
			}
			
			return l_sTemp;				
		}

		/// <summary>
		/// Business lookup over the built-in set from the embedded resource, in the current
		/// language, using the same walk and filters as the other business lookups.
		/// </summary>
		public static string CALLAZA_m_GetErrMsgBaseBusiness( string callaza_a_sForm, string callaza_a_sMsg )
		{
			// The guard is the add-on file's flag, not the built-in set, so when the add-on's
			// messages file was missing or failed to load the key is returned even though built-in
			// texts may exist.
			if( callaza_i_bIsLoaded == false )
				return callaza_a_sMsg;
			
			string l_sTemp = "";

			string l_sBusinessChildTable = "business";

			string l_sRelation1 = "business_bmessages";

			string l_sRelation2 = "bmessages_bmsg";

			string l_sMessagesChildTable = "bmsg";

			bool callaza_l_bMsgNotFound = false;

			try
			{
				// When the embedded resource was not found the built-in set is null, so this
				// access throws and the catch shows the format box and returns an empty string.
				DataRow[] l_dtrBusinessCollectionSelection = callaza_i_dsBaseDataset.Tables[l_sBusinessChildTable].Select("uid='" + callaza_a_sForm + "'");					

				if( l_dtrBusinessCollectionSelection.Length > 0 )
				{
					DataRow l_dtrBusiness = l_dtrBusinessCollectionSelection[0];

					DataRow[] l_dtrBMessagesCollectionSelection = l_dtrBusiness.GetChildRows(l_sRelation1);

					if( l_dtrBMessagesCollectionSelection.Length > 0 )
					{
						DataRow l_dtrBMessages = l_dtrBMessagesCollectionSelection[0];

						DataRow[] l_dtrBMsgCollectionSelection = l_dtrBMessages.GetChildRows(l_sRelation2);

						if( l_dtrBMsgCollectionSelection.Length > 0 )
						{
							// The text is searched in the built-in bmsg table, so add-on files
							// cannot supply or change these messages.
							DataRow[] l_dtrMessagesCollectionSelection = callaza_i_dsBaseDataset.Tables[l_sMessagesChildTable].Select("msguid='" + callaza_a_sMsg + "' AND formuid='" + callaza_a_sForm + "' AND lng='" + callaza_i_sLng + "'");
						
							if( l_dtrMessagesCollectionSelection.Length > 0 )
							{
								DataRow l_dtrMessages = l_dtrMessagesCollectionSelection[0];

								l_sTemp = l_dtrMessages["txt"].ToString();
							}
							else
								callaza_l_bMsgNotFound = true;
						}
						else
							callaza_l_bMsgNotFound = true;
					}
					else
						callaza_l_bMsgNotFound = true;
				}
				else
					callaza_l_bMsgNotFound = true;

				// A miss shows the business not-found box, the same text the add-on business
				// lookups use.
				if( callaza_l_bMsgNotFound == true )
				{
					switch( callaza_i_sLng )
					{
						case "SK":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Správa: business/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " sa nenašla !", 1, "", "", "" );
							break;
						case "CZ":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Zpráva: business/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " se nenašla !", 1, "", "", "" );
							break;
						case "EN":
							callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Message: business/msg/lng: " + callaza_a_sForm + "/" + callaza_a_sMsg + "/" + callaza_i_sLng + " not found !", 1, "", "", "" );
							break;
					}
				}
			}
			catch
			{
				switch( callaza_i_sLng )
				{
					case "SK":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Nesprávny formát súboru správ", 1, "", "", "" );
						break;
					case "CZ":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Nesprávný formát souboru zprav", 1, "", "", "" );
						break;
					case "EN":
						callaza_i_AddOn.CALLAZA_m_MessageBox( callaza_i_sBaseFormName, "Messages file format invalid", 1, "", "", "" );
						break;
				}
			}
			
			return l_sTemp;				
		}
	}
}
