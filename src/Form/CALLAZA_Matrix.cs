using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

using SAPbouiCOM;

namespace CALLAZA.Base.Form
{
	/// <summary>
	/// Wraps one grid item of a form. Its columns are read and written by loading a row into the
	/// bound columns (GetLineData), changing them and writing them back (SetLineData). Column 0 is
	/// used throughout as the 1-based row number.
	/// </summary>
	public class CALLAZA_Matrix
	{
        private CALLAZA_Matrixes callaza_i_clsMatrixes = null;
		private CALLAZA_ColumnsMtx callaza_i_clsColumnsMtx = null;

		private string callaza_i_sMatrixUID = "";
		private BoFormItemTypes callaza_i_sboBoFormItemTypes;       
		private Matrix callaza_i_sboMatrix = null;
		private Item callaza_i_sboItem = null;

		/// <summary>
		/// Only the UID and parent are stored. CALLAZA_p_SboItem must be assigned before any method
		/// that touches the grid.
		/// </summary>
		public CALLAZA_Matrix(string callaza_a_sMatrixUID, CALLAZA_Matrixes callaza_a_clsMatrixes)
		{
			callaza_i_sMatrixUID = callaza_a_sMatrixUID;
			callaza_i_clsMatrixes = callaza_a_clsMatrixes;

			callaza_i_clsColumnsMtx = new CALLAZA_ColumnsMtx(this);
		}

        #region Properties

        public CALLAZA_Matrixes CALLAZA_p_ParentCollection
        {
            get { return callaza_i_clsMatrixes; }
        }

        public CALLAZA_ColumnsMtx CALLAZA_p_ColumnsMtx
		{
			get { return callaza_i_clsColumnsMtx; }
		}

        /// <summary>
        /// Obtiene todas las columnas que han sido cambiadas
        /// </summary>
        public CALLAZA_ColumnsMtx CALLAZA_p_ColumnsChanged
        {
            // Read through the column collection, so it reflects that collection's current state,
            // not a copy.
            get { return callaza_i_clsColumnsMtx.CALLAZA_p_ColumnsChanged; }
        }

        public string CALLAZA_p_MatrixUID
		{
			get { return callaza_i_sMatrixUID; }
		}

		public Matrix CALLAZA_p_SboMatrix
		{
			get
			{				
				return callaza_i_sboMatrix;
			}
		}

		public Item CALLAZA_p_SboItem
		{
			get
			{				
				return callaza_i_sboItem;
			}
			// Assigning the item also caches its type and casts Specific to Matrix. The cast
			// throws when the item is not a matrix grid.
			set
			{
				callaza_i_sboItem = value;
                callaza_i_sboBoFormItemTypes = callaza_i_sboItem.Type;
                callaza_i_sboMatrix = (Matrix)callaza_i_sboItem.Specific;
			}
		}

		public BoFormItemTypes CALLAZA_p_SboBoFormItemTypes
		{
			get
			{				
				return callaza_i_sboBoFormItemTypes;
			}
		}

        #endregion

        ///<summary>
        /// Busca y devuelve una lista con las lineas que contienen el valor indicado en la columna especificada
        ///</summary>
        public ArrayList CALLAZA_m_GetRowsEqualValue(object callaza_a_oColumnIndex, string callaza_a_sValue)
        {
            // Returns the 1-based row numbers in ascending order; the list is empty when the grid
            // has no rows or no row matches.
            ArrayList callaza_l_alRowsEqualValue = new ArrayList();
            CALLAZA_ColumnMtx callaza_l_clsColumn = null;

            try
            {
                // Only Int32 (position) and String (UID) select a column. Any other type leaves
                // the column null, so the first comparison throws and the error is rethrown with
                // the grid UID.
                switch (callaza_a_oColumnIndex.GetType().FullName)
                {
                    case "System.Int32":
                        callaza_l_clsColumn = callaza_i_clsColumnsMtx[(int)callaza_a_oColumnIndex];
                        break;
                    case "System.String":
                        callaza_l_clsColumn = callaza_i_clsColumnsMtx[(string)callaza_a_oColumnIndex];
                        break;
                }

                int callaza_l_iRowCount = callaza_i_sboMatrix.RowCount;

                for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_l_iRowCount; callaza_l_iRow++)
                {

                    // Loads row values into the bound columns. CALLAZA_p_Value below reads
                    // whatever row was loaded last, so the load has to come before the comparison.
                    callaza_i_sboMatrix.GetLineData(callaza_l_iRow);

                    // Exact, case-sensitive string comparison against the loaded cell value.
                    if (callaza_a_sValue == callaza_l_clsColumn.CALLAZA_p_Value)
                        callaza_l_alRowsEqualValue.Add(callaza_l_iRow);

                }
            }
            catch (Exception e)
            {
                // Errors are rethrown as a plain Exception whose message is prefixed with the grid
                // UID, so the original exception type is lost.
                throw new Exception("CALLAZA_Matrix :: {" + callaza_i_sMatrixUID + "} " + e.Message);
            }

            return callaza_l_alRowsEqualValue;
        }

        ///<summary>
        /// Busca la linea que contiene un valor parcial en la columna especificada, si no encuentra devuelve 0
        ///</summary>
        public int CALLAZA_m_GetRowContainValue(object callaza_a_oColumnIndex, string callaza_a_sValue)
        {
            int callaza_l_iRowContainValue = 0;
            int callaza_l_iLength = 0;
            CALLAZA_ColumnMtx callaza_l_clsColumn = null;

            try
            {
                switch (callaza_a_oColumnIndex.GetType().FullName)
                {
                    case "System.Int32":
                        callaza_l_clsColumn = callaza_i_clsColumnsMtx[(int)callaza_a_oColumnIndex];
                        break;
                    case "System.String":
                        callaza_l_clsColumn = callaza_i_clsColumnsMtx[(string)callaza_a_oColumnIndex];
                        break;
                }

                int callaza_l_iRowCount = callaza_i_sboMatrix.RowCount;

                for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_l_iRowCount; callaza_l_iRow++)
                {

                    callaza_i_sboMatrix.GetLineData(callaza_l_iRow);

                    if( callaza_l_clsColumn.CALLAZA_p_Value.Length > callaza_a_sValue.Length)
                        callaza_l_iLength = callaza_a_sValue.Length;
                    else
                        callaza_l_iLength = callaza_l_clsColumn.CALLAZA_p_Value.Length;

                    // The whole cell is searched, so cell "ABCDEF" holds both "abc" and "CD".
                    // Both sides are upper-cased, so "abc" and "ABC" match. An empty search value
                    // never matches (IndexOf would find it at 0 in every row).
                    if (callaza_a_sValue != "" && callaza_l_clsColumn.CALLAZA_p_Value.ToUpper().IndexOf(callaza_a_sValue.ToUpper()) > -1)
                    {
                        callaza_l_iRowContainValue = callaza_l_iRow;
                        break;
                    }

                }
            }
            catch (Exception e)
            {
                throw new Exception("CALLAZA_Matrix :: {" + callaza_i_sMatrixUID + "} " + e.Message);
            }

            return callaza_l_iRowContainValue;
        }

        ///<summary>
        /// Selecciona todas las lineas
        ///</summary>
        public void CALLAZA_m_SelectAllRows()
        {
            // Row numbers are collected first and selected afterwards, so SelectRow calls never
            // interleave with reading RowCount.
            ArrayList callaza_l_alRowsToSelect = new ArrayList();

            try
            {
                int callaza_l_iRowsCount = callaza_i_sboMatrix.RowCount;

                for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_l_iRowsCount; callaza_l_iRow++)
                {
                    callaza_l_alRowsToSelect.Add(callaza_l_iRow);
                }

                foreach (int callaza_l_iRow in callaza_l_alRowsToSelect)
                    callaza_i_sboMatrix.SelectRow(callaza_l_iRow, true , true);
            }
            catch (Exception e)
            {
                throw new Exception("CALLAZA_Matrix :: {" + callaza_i_sMatrixUID + "} " + e.Message);
            }
        }

        ///<summary>
        /// Selecciona una lista de lineas
        ///</summary>
        public void CALLAZA_m_SelectRows( ArrayList callaza_a_alRowsToSelect )
		{
			try
			{
				foreach (int callaza_l_iRow in callaza_a_alRowsToSelect)
                    callaza_i_sboMatrix.SelectRow(callaza_l_iRow, true, true);
			}
			catch (Exception e)
			{
				throw new Exception("CALLAZA_Matrix :: {" + callaza_i_sMatrixUID + "} " + e.Message);
			}
		}

		///<summary>
		/// Selecciona las lineas cuya columna especificada tiene el valor indicado
		///</summary>
		public void CALLAZA_m_SelectRowsEqualValue(object callaza_a_oColumnIndex, string callaza_a_sValue)
		{
			try
			{
                ArrayList callaza_l_alRowsToSelect = CALLAZA_m_GetRowsEqualValue(callaza_a_oColumnIndex, callaza_a_sValue);

                this.CALLAZA_m_SelectRows(callaza_l_alRowsToSelect);
			}
			catch (Exception e)
			{
				throw new Exception("CALLAZA_Matrix :: {" + callaza_i_sMatrixUID + "} " + e.Message);
			}
		}

		///<summary>
		/// Selecciona la primera linea cuya columna especificada contiene el valor indicado
		///</summary>
		public void CALLAZA_m_SelectRowContainValue(object callaza_a_oColumnIndex, string callaza_a_sValue)
		{
			try
			{
                // The selection is cleared before searching, so at most one row is selected
                // afterwards, and none when there is no match.
                callaza_i_sboMatrix.ClearSelections();

                int callaza_l_iRow = this.CALLAZA_m_GetRowContainValue(callaza_a_oColumnIndex, callaza_a_sValue);

                if (callaza_l_iRow > 0)
                {
                    ArrayList callaza_l_alRows = new ArrayList();

                    callaza_l_alRows.Add(callaza_l_iRow);

                    this.CALLAZA_m_SelectRows(callaza_l_alRows);
                }

                
            }
			catch (Exception e)
			{
				throw new Exception("CALLAZA_Matrix :: {" + callaza_i_sMatrixUID + "} " + e.Message);
			}
		}

		///<summary>
		///Obtiene una lista de las lineas seleccionadas
		///</summary>
		public ArrayList CALLAZA_m_GetSelectedRows()
		{
			ArrayList callaza_l_alSelectedRows = new ArrayList();

			try
			{
				int callaza_l_iRowCount = callaza_i_sboMatrix.RowCount;

                // There is no increment in the loop header. Each pass restarts the search from the
                // last selected row found, and the loop ends when GetNextSelectedRow returns -1 or
                // the position reaches RowCount.
                for (int callaza_l_iRow = 0; callaza_l_iRow < callaza_l_iRowCount; )
                {
                    // Starting at 0 lets the first call return the first selected row at or after
                    // the top of the grid.
                    int callaza_l_iNextSelectedRow = callaza_i_sboMatrix.GetNextSelectedRow(callaza_l_iRow, BoOrderType.ot_RowOrder);

                    if (callaza_l_iNextSelectedRow == -1)
                    {
                        break;
                    }
                    else
                    {
                        callaza_l_iRow = callaza_l_iNextSelectedRow;
                        callaza_l_alSelectedRows.Add(callaza_l_iNextSelectedRow);
                    }

                }


			}
			catch (Exception e)
			{
				throw new Exception("CALLAZA_Matrix :: {" + callaza_i_sMatrixUID + "} " + e.Message);
			}

			return callaza_l_alSelectedRows;
        }

        #region GetRecord

        ///<summary>
        /// Devuelve un DataTable con la info. de todas las lineas de la matriz
        ///</summary>
        public DataTable CALLAZA_m_GetRecords()
        {
            DataTable callaza_l_dtRecords = null;
            ArrayList callaza_l_alAllRows = new ArrayList();
            // Read outside the try block, so an unset grid surfaces here without the grid UID in
            // the message.
            int callaza_l_iRowCount = callaza_i_sboMatrix.RowCount;

            if (callaza_l_iRowCount > 0)
            {
                for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_l_iRowCount; callaza_l_iRow++)
                    callaza_l_alAllRows.Add(callaza_l_iRow);

                callaza_l_dtRecords = CALLAZA_m_GetRecords(callaza_l_alAllRows);
            }

            return callaza_l_dtRecords;
        }

        ///<summary>
        /// Devuelve un DataTable con la info. de las lineas que se pasan por parámetro
        ///</summary>
        public DataTable CALLAZA_m_GetRecords(ArrayList callaza_a_alSelectedRows)
        {
            DataTable callaza_l_dtRecords = new DataTable();

            try
            {
                foreach (CALLAZA_ColumnMtx callaza_l_clsColumnMtx in callaza_i_clsColumnsMtx)
                {
                    DataColumn callaza_l_dcColumn = callaza_l_dtRecords.Columns.Add(callaza_l_clsColumnMtx.CALLAZA_p_ColumnUID);
                    callaza_l_dcColumn.Caption = callaza_l_clsColumnMtx.CALLAZA_p_ColumnAlias;
                }

                foreach (int callaza_l_iRow in callaza_a_alSelectedRows)
                {
                    // Each row is loaded into the bound columns before its values are copied;
                    // without this every DataRow would repeat the previously loaded row.
                    callaza_i_sboMatrix.GetLineData(callaza_l_iRow);

                    DataRow callaza_l_drRow = callaza_l_dtRecords.NewRow();
                    // The row is added to the table before it is filled. Each value is then
                    // written straight into a row that already belongs to the table.
                    callaza_l_dtRecords.Rows.Add(callaza_l_drRow);

                    foreach (CALLAZA_ColumnMtx callaza_l_clsColumnMtx in callaza_i_clsColumnsMtx)
                        callaza_l_drRow[callaza_l_clsColumnMtx.CALLAZA_p_ColumnUID] = callaza_i_clsColumnsMtx[callaza_l_clsColumnMtx].CALLAZA_p_Value;

                }
            }
            catch (Exception e)
            {
                throw new Exception("CALLAZA_Matrix :: {" + callaza_i_sMatrixUID + "} " + e.Message);
            }

            return callaza_l_dtRecords;
        }

        ///<summary>
        /// Devuelve un DataTable con la info. de la línea que se pasa por parámetro
        ///</summary>
        public DataTable CALLAZA_m_GetRecord(int callaza_a_iRow)
        {
            DataTable callaza_l_dtRecords = new DataTable();

            try
            {
                
                foreach (CALLAZA_ColumnMtx callaza_l_clsColumnMtx in callaza_i_clsColumnsMtx)
                {
                    DataColumn callaza_l_dcColumn = callaza_l_dtRecords.Columns.Add(callaza_l_clsColumnMtx.CALLAZA_p_ColumnUID);
                    callaza_l_dcColumn.Caption = callaza_l_clsColumnMtx.CALLAZA_p_ColumnAlias;
                }
                

                // Loading the row comes after the columns are built. The result always holds
                // exactly one row.
                callaza_i_sboMatrix.GetLineData(callaza_a_iRow);

                DataRow callaza_l_drRow = callaza_l_dtRecords.NewRow();
                callaza_l_dtRecords.Rows.Add(callaza_l_drRow);

                foreach (CALLAZA_ColumnMtx callaza_l_clsColumnMtx in callaza_i_clsColumnsMtx)
                    callaza_l_drRow[callaza_l_clsColumnMtx.CALLAZA_p_ColumnUID] = callaza_i_clsColumnsMtx[callaza_l_clsColumnMtx].CALLAZA_p_Value;
                
            }
            catch (Exception e)
            {
                throw new Exception("CALLAZA_Matrix :: {" + callaza_i_sMatrixUID + "} " + e.Message);
            }

            return callaza_l_dtRecords;
        }

        ///<summary>
        /// Devuelve un ArrayList con la info. de la línea que se pasa por parámetro
        ///</summary>
        public ArrayList CALLAZA_m_GetRecordValues(int callaza_a_iRow)
        {
            ArrayList callaza_l_alValues = new ArrayList();

            try
            {
                callaza_i_sboMatrix.GetLineData(callaza_a_iRow);
                //Rellenando una lista de Values
                foreach (CALLAZA_ColumnMtx callaza_l_clsColumnMtx in callaza_i_clsColumnsMtx)
                {
                    callaza_l_alValues.Add(callaza_i_clsColumnsMtx[callaza_l_clsColumnMtx].CALLAZA_p_Value);
                }
            }
            catch (Exception e)
            {
                throw new Exception("CALLAZA_Matrix :: {" + callaza_i_sMatrixUID + "} " + e.Message);
            }

            return callaza_l_alValues;
        }

        /// <summary>
        /// Obtiene los valores de las celdas indicadas como parámetro en la línea que se pasa por parámetro.
        /// </summary>
        /// <param name="callaza_a_alColumnIndexes">Lista de Indexes de columnas</param>
        public ArrayList CALLAZA_m_GetCellsValues(ArrayList callaza_a_alColumnIndexes, int callaza_a_iRow)
        {
            ArrayList callaza_l_alValues = new ArrayList();

            try
            {
                callaza_i_sboMatrix.GetLineData(callaza_a_iRow);
                //Rellenando una lista de Values
                foreach (object callaza_l_oIndex in callaza_a_alColumnIndexes)
                {
                    string callaza_l_sValue = "";
                    // Indexes that are neither Int32 nor String add an empty string instead of
                    // throwing, so the output still has one entry per requested index.
                    switch (callaza_l_oIndex.GetType().FullName)
                    {
                        case "System.Int32":
                            callaza_l_sValue = callaza_i_clsColumnsMtx[(int)callaza_l_oIndex].CALLAZA_p_Value;
                            break;
                        case "System.String":
                            callaza_l_sValue = callaza_i_clsColumnsMtx[(string)callaza_l_oIndex].CALLAZA_p_Value;
                            break;
                    }
                    callaza_l_alValues.Add(callaza_l_sValue);
                }
            }
            catch (Exception e)
            {
                throw new Exception("CALLAZA_Matrix :: {" + callaza_i_sMatrixUID + "} " + e.Message);
            }

            return callaza_l_alValues;
        }

        #endregion

        ///<summary>
        /// Carga en las columnas los datos de la línea indicada de la matriz
        ///</summary>
        public void CALLAZA_m_GetLineData(int callaza_a_iRow)
		{
			try
			{
				callaza_i_sboMatrix.GetLineData(callaza_a_iRow);
			}
			catch (Exception e)
			{
				throw new Exception("CALLAZA_Matrix :: {" + callaza_i_sMatrixUID + "} " + e.Message);
			}
		}

		///<summary>
		// Obtiene el valor del la celda de la columna indicada en la línea indicada
		///</summary>
		public string CALLAZA_m_GetCellValue(object callaza_a_oColumnIndex, int callaza_a_iRow)
		{
			string callaza_l_sValue = "";

			try
			{
                callaza_i_sboMatrix.GetLineData(callaza_a_iRow);

				// An index of any type other than Int32 or String returns an empty string without
				// an error.
				switch(callaza_a_oColumnIndex.GetType().FullName)
				{
					case "System.Int32":
						callaza_l_sValue = callaza_i_clsColumnsMtx[(int)callaza_a_oColumnIndex].CALLAZA_p_Value;
						break;
					case "System.String":
						callaza_l_sValue = callaza_i_clsColumnsMtx[(string)callaza_a_oColumnIndex].CALLAZA_p_Value;
						break;
				}

			}
			catch (Exception e)
			{
				throw new Exception("CALLAZA_Matrix :: {" + callaza_i_sMatrixUID + "} " + e.Message);
			}

			return callaza_l_sValue;
        }
        ///<summary>
        // Obtiene el valor convertido de la celda de la columna indicada en la línea indicada
        ///</summary>
        public string CALLAZA_m_GetCellValueConverted(object callaza_a_oColumnIndex, int callaza_a_iRow)
        {
            string callaza_l_sValueConverted = "";

            try
            {
                callaza_i_sboMatrix.GetLineData(callaza_a_iRow);

                switch (callaza_a_oColumnIndex.GetType().FullName)
                {
                    case "System.Int32":
                        callaza_l_sValueConverted = callaza_i_clsColumnsMtx[(int)callaza_a_oColumnIndex].CALLAZA_p_ValueConverted;
                        break;
                    case "System.String":
                        callaza_l_sValueConverted = callaza_i_clsColumnsMtx[(string)callaza_a_oColumnIndex].CALLAZA_p_ValueConverted;
                        break;
                }

            }
            catch (Exception e)
            {
                throw new Exception("CALLAZA_Matrix :: {" + callaza_i_sMatrixUID + "} " + e.Message);
            }

            return callaza_l_sValueConverted;
        }

        ///<summary>
        /// Inserta en la matriz lo que hay en las columnas
        ///</summary>
        public void CALLAZA_m_SetLineData(int callaza_a_iRow)
		{
			try
			{
				callaza_i_sboMatrix.SetLineData(callaza_a_iRow);
			}
			catch (Exception e)
			{
				throw new Exception("CALLAZA_Matrix :: {" + callaza_i_sMatrixUID + "} " + e.Message);
			}
		}

		///<summary>
		// Establece el valor en la celda de la columna indicada en la línea indicada
		///</summary>
		public void CALLAZA_m_SetCellValue(object callaza_a_oColumnIndex, int callaza_a_iRow, string callaza_a_sValue)
		{
			try
			{
                // The row is loaded first so that SetLineData writes back the row's other cells
                // unchanged. Without the load, those cells would be overwritten by whatever row
                // was loaded last.
                callaza_i_sboMatrix.GetLineData(callaza_a_iRow);

				switch(callaza_a_oColumnIndex.GetType().FullName)
				{
					case "System.Int32":
						callaza_i_clsColumnsMtx[(int)callaza_a_oColumnIndex].CALLAZA_p_Value = callaza_a_sValue;
						break;
					case "System.String":
						callaza_i_clsColumnsMtx[(string)callaza_a_oColumnIndex].CALLAZA_p_Value = callaza_a_sValue;
						break;
				}

                // Without this write-back the new value stays only in the column and never reaches
                // the grid.
                callaza_i_sboMatrix.SetLineData(callaza_a_iRow);
			}
			catch (Exception e)
			{
				throw new Exception("CALLAZA_Matrix :: {" + callaza_i_sMatrixUID + "} " + e.Message);
			}
		}

		/// <summary>
		/// Método que rellena la matriz con los datos de una select que se pasa por parámetro
		/// </summary>
		/// <param name="callaza_a_sSelect">Select cuyos datos se cargan en la matriz.</param>
		public void CALLAZA_m_SetMatrixFromDataSupply(string callaza_a_sSelect)
		{
            CALLAZA.Base.DataSupply.CALLAZA_DataSupply callaza_l_DataSupply = null;

            try
            {
                // The US culture is set before the query is run, so values are read with US number
                // and date formats.
                callaza_i_clsMatrixes.CALLAZA_p_ParentForm.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                
                callaza_l_DataSupply = new CALLAZA.Base.DataSupply.CALLAZA_DataSupply(this.callaza_i_clsMatrixes.CALLAZA_p_ParentForm.CALLAZA_p_AddOn.CALLAZA_p_SboCompany, callaza_a_sSelect);
                
                this.CALLAZA_m_SetMatrixFromDataSupply(callaza_l_DataSupply);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // The DataSupply is disposed whether filling succeeds or throws. The overload
                // called above must not keep it.
                if(callaza_l_DataSupply != null)
                    callaza_l_DataSupply.Dispose();
            }
            
        }

        /// <summary>
        /// Método que rellena la matriz con los datos de un DataSupply que se pasa por parámetro
        /// </summary>
        /// <param name="callaza_a_clsDataSupply">Referencia a un objeto DataSupply que contiene la select.</param>
        public void CALLAZA_m_SetMatrixFromDataSupply(CALLAZA.Base.DataSupply.CALLAZA_DataSupply callaza_a_clsDataSupply)
        {
            // Rows are appended after any existing rows. The grid is not cleared here.
            try
            {
                // An empty result adds no rows and leaves the grid unchanged.
                if (callaza_a_clsDataSupply.CALLAZA_p_Rows.Count > 0)
                {
                    int callaza_l_iRow = 0;
                    // The flag is never reset between rows. Once one source column matches a grid
                    // column, every later row is appended. The loop stops early only when the
                    // first row matches none.
                    bool callaza_l_bDato = false;
                    CALLAZA_ColumnMtx callaza_l_clsColumnMtx = null;
                    //Resultado por cada fila obtenida a partir de ejecutar la select
                    foreach (CALLAZA.Base.DataSupply.CALLAZA_Row callaza_l_drRow in callaza_a_clsDataSupply.CALLAZA_p_Rows)
                    {
                        callaza_l_iRow += 1;
                        //Resultado por cada columna que tenga la select
                        foreach (CALLAZA.Base.DataSupply.CALLAZA_Column callaza_l_dcColumn in callaza_l_drRow.CALLAZA_p_Columns)
                        {
                            //Si en la matriz hay alguna columna coincidente con la procedente de la select
                            if (this.callaza_i_clsColumnsMtx.CALLAZA_m_Contains(callaza_l_dcColumn.CALLAZA_p_Name, out callaza_l_clsColumnMtx))
                            {
                                string callaza_l_sValue = callaza_l_drRow.CALLAZA_p_Columns[callaza_l_dcColumn].CALLAZA_p_Value;
                                // Values are set through ValueConverted, so source values go
                                // through the column's conversion rather than being stored raw.
                                this.callaza_i_clsColumnsMtx[callaza_l_clsColumnMtx].CALLAZA_p_ValueConverted = callaza_l_sValue;
                                callaza_l_bDato = true;
                            }
                        }

                        if (callaza_l_bDato)
                        {
                            //Si en la matriz hay una columna P1 la rellena con el Index correspondiente.
                            this.callaza_i_clsColumnsMtx[0].CALLAZA_p_Value = callaza_l_iRow.ToString();

                            // The row is appended only after every column value is staged.
                            // AddRow(1, -1) appends one row at the end.
                            this.callaza_i_sboMatrix.AddRow(1, -1);
                        }
                        else
                        {
                            break;
                        }

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Método que rellena la matriz con los datos de un DataTable que se pasa por parámetro
        /// </summary>
        /// <param name="callaza_a_dtDataTable">Referencia a un objeto DataTable que contiene los datos.</param>
        public void CALLAZA_m_SetMatrixFromDataTable(DataTable callaza_a_dtDataTable, bool callaza_a_bNumerate)
        {
            try
            {
                if (callaza_a_dtDataTable.Rows.Count > 0)
                {
                    int callaza_l_iRow = 0;
                    bool callaza_l_bDato = false;
                    CALLAZA_ColumnMtx callaza_l_clsColumnMtx = null;
                    //Resultado por cada fila obtenida a partir de ejecutar la select
                    foreach (DataRow callaza_l_drRow in callaza_a_dtDataTable.Rows)
                    {
                        callaza_l_iRow += 1;
                        //Resultado por cada columna que tenga la select
                        foreach (DataColumn callaza_l_dcColumn in callaza_a_dtDataTable.Columns)
                        {
                            //Si en la matriz hay alguna columna coincidente con la procedente de la select
                            if (this.callaza_i_clsColumnsMtx.CALLAZA_m_Contains(callaza_l_dcColumn.ColumnName, out callaza_l_clsColumnMtx))
                            {
                                // A DBNull field converts to an empty string through ToString.
                                string callaza_l_sValue = callaza_l_drRow[callaza_l_dcColumn.ColumnName].ToString();
                                this.callaza_i_clsColumnsMtx[callaza_l_clsColumnMtx].CALLAZA_p_ValueConverted = callaza_l_sValue;
                                callaza_l_bDato = true;
                            }
                        }

                        if (callaza_l_bDato)
                        {
                            // This writes the raw Value, unlike the DataRows overload, which
                            // writes ValueConverted for the row number.
                            if (callaza_a_bNumerate)//Si en la matriz hay una columna P1 la rellena con el Index correspondiente.
                                this.callaza_i_clsColumnsMtx[0].CALLAZA_p_Value = callaza_l_iRow.ToString();

                            this.callaza_i_sboMatrix.AddRow(1, -1);
                        }
                        else
                        {
                            break;
                        }

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Método que rellena la matriz con los datos de un array de DataRow que se pasa por parámetro
        /// </summary>
        /// <param name="callaza_a_drsDataRows">Array de DataRow que contiene los datos.</param>
        public void CALLAZA_m_SetMatrixFromDataRows(DataRow[] callaza_a_drsDataRows, bool callaza_a_bNumerate)
        {
            try
            {
                if (callaza_a_drsDataRows.Length > 0)
                {
                    int callaza_l_iRow = 0;
                    bool callaza_l_bDato = false;
                    CALLAZA_ColumnMtx callaza_l_clsColumnMtx = null;
                    string callaza_l_sValue = "";
                    //Resultado por cada fila obtenida a partir de ejecutar la select
                    foreach (DataRow callaza_l_drRow in callaza_a_drsDataRows)
                    {
                        callaza_l_iRow += 1;
                        //Resultado por cada columna que tenga la select
                        foreach (DataColumn callaza_l_dcColumn in callaza_l_drRow.Table.Columns)
                        {
                            //Si en la matriz hay alguna columna coincidente con la procedente de la select
                            if (this.callaza_i_clsColumnsMtx.CALLAZA_m_Contains(callaza_l_dcColumn.ColumnName, out callaza_l_clsColumnMtx))
                            {
                                callaza_l_sValue = callaza_l_drRow[callaza_l_dcColumn.ColumnName].ToString();
                                this.callaza_i_clsColumnsMtx[callaza_l_clsColumnMtx].CALLAZA_p_ValueConverted = callaza_l_sValue;
                                callaza_l_bDato = true;
                            }
                        }

                        if (callaza_l_bDato)
                        {
                            //Si en la matriz hay una columna P1 la rellena con el Index correspondiente.
                            if (callaza_a_bNumerate)
                                this.callaza_i_clsColumnsMtx[0].CALLAZA_p_ValueConverted = callaza_l_iRow.ToString();

                            this.callaza_i_sboMatrix.AddRow(1, -1);
                        }
                        else
                        {
                            break;
                        }

                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        ///<summary>
        /// Elimina todas las lineas
        ///</summary>
        public void CALLAZA_m_Clear()
		{
			callaza_i_sboMatrix.Clear();
		}

		///<summary>
		/// Actualiza (cambios en base de datos hacia abajo..)
		///</summary>
		public void CALLAZA_m_Update()
		{
            // Throws when CALLAZA_p_SboItem has not been set.
            CALLAZA_p_SboItem.Update();
		}

		///<summary>
		/// Refresca (cambios en la base de datos hacia arriba...)
		///</summary>
		public void CALLAZA_m_Refresh()
		{
            CALLAZA_p_SboItem.Refresh();
		}
			
		///<summary>
		/// Número de lineas que tiene
		///</summary>
		public int CALLAZA_m_RowsCount()
		{
			return callaza_i_sboMatrix.RowCount;
		}

		///<summary>
		/// Añade una linea a la matriz
		///</summary>
		public void CALLAZA_m_AddRow()
		{
			// The new row gets the number RowCount + 1. For example, with 4 rows it becomes 5,
			// which keeps column 0 consecutive.
			int callaza_l_iNewRow = callaza_i_sboMatrix.RowCount + 1;

            // Every column is cleared first so the appended row does not inherit the last loaded
            // or staged row's values.
            foreach (CALLAZA_ColumnMtx callaza_l_clsColumnMtx in this.CALLAZA_p_ColumnsMtx)
                callaza_l_clsColumnMtx.CALLAZA_p_Value = "";

			callaza_i_clsColumnsMtx[0].CALLAZA_p_Value = callaza_l_iNewRow.ToString();

            // AddRow(1, -1) appends one row at the end of the grid.
            callaza_i_sboMatrix.AddRow(1, -1);
		}

        /// <summary>
        /// Elimina la linea indicada
        /// </summary>
        public void CALLAZA_m_DeleteRow(int callaza_a_iRow)
        {
            // The count is taken before deleting. It decides whether to renumber the remaining
            // rows or to add a blank row.
            int callaza_l_iRowCount = callaza_i_sboMatrix.RowCount;

            //Elimina la linea indicada
            callaza_i_sboMatrix.DeleteRow(callaza_a_iRow);

            //Si no quedan lineas en la matriz, se añade una vacía
            if (callaza_l_iRowCount > 1)
            {
                callaza_l_iRowCount = callaza_l_iRowCount - 1;

                for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_l_iRowCount; callaza_l_iRow++)
                {
                    this.CALLAZA_m_GetLineData(callaza_l_iRow);

                    callaza_i_clsColumnsMtx[0].CALLAZA_p_Value = callaza_l_iRow.ToString();

                    this.CALLAZA_m_SetLineData(callaza_l_iRow);
                }
            }
            else if (callaza_l_iRowCount == 1)
                this.CALLAZA_m_AddRow();
        }

        /// <summary>
        /// Elimina las lineas indicadas en una lista pasada por parámetros
        /// </summary>
        public void CALLAZA_m_DeleteRows(ArrayList callaza_a_alSelectedRows)
        {
            int callaza_l_iRowCount = callaza_i_sboMatrix.RowCount;
            int callaza_l_iSelectedRowsCount = callaza_a_alSelectedRows.Count;

            // The expected remaining count drives the renumbering loop and the blank-row rule
            // below.
            int callaza_l_iRowCountRest = callaza_l_iRowCount - callaza_l_iSelectedRowsCount ;
            
            int callaza_l_iIncrement = -1;

            //Elimina todas las lineas que estén seleccionadas
            foreach (int callaza_l_iSelectedRow in callaza_a_alSelectedRows)
            {
                callaza_l_iIncrement = callaza_l_iIncrement + 1;
                // Subtracting the number of rows already deleted follows the upward shift. For
                // example, selected rows 2, 5 and 7 become deletions of rows 2, 4 and 5.
                callaza_i_sboMatrix.DeleteRow(callaza_l_iSelectedRow - callaza_l_iIncrement);
            }

            //Si no quedan lineas en la matriz, entonces se añade una vacía por defaut
            
            if (callaza_l_iRowCountRest > 0)
            {
                callaza_l_iRowCount = callaza_l_iRowCountRest;

                for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_l_iRowCount; callaza_l_iRow++)
                {
                    this.CALLAZA_m_GetLineData(callaza_l_iRow);

                    callaza_i_clsColumnsMtx[0].CALLAZA_p_Value = callaza_l_iRow.ToString();

                    this.CALLAZA_m_SetLineData(callaza_l_iRow);
                }
            }
            else if (callaza_l_iRowCountRest == 0)
                CALLAZA_m_AddRow();
        }

        ///<summary>
        /// Cambia el modo de selección de la matriz a automático
        ///</summary>
        public void CALLAZA_m_SelectionModeAuto()
		{
			callaza_i_sboMatrix.SelectionMode = BoMatrixSelect.ms_Auto;
		}

		///<summary>
		/// Cambia el modo de selección de la matriz a ninguno
		///</summary>
		public void CALLAZA_m_SelectionModeNone()
		{
			callaza_i_sboMatrix.SelectionMode = BoMatrixSelect.ms_None;
		}
		///<summary>
		/// Cambia el modo de selección de la matriz a single
		///</summary>
		public void CALLAZA_m_SelectionModeSingle()
		{
			callaza_i_sboMatrix.SelectionMode = BoMatrixSelect.ms_Single;
		}
					
	}
}
