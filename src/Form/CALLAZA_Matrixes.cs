using System;
using System.Collections;

namespace CALLAZA.Base.Form
{
	/// <summary>
	/// Grids are stored in CollectionBase's list with a parallel list of UIDs. Both lists must keep
	/// the same order, because a UID's position is used as the list position.
	/// </summary>
	public class CALLAZA_Matrixes : System.Collections.CollectionBase
	{
		/// <summary>
		/// Parallel to base.List. Entry i is the UID of the grid at position i.
		/// </summary>
		private ArrayList callaza_i_alNames;

		private CALLAZA_Form callaza_i_clsForm;

		/// <summary>
		/// Key used to look up localized error messages for this collection.
		/// </summary>
		private string callaza_i_sBaseFormName = "CALLAZA_Matrixes";
	
		public CALLAZA_Matrixes(CALLAZA_Form callaza_a_clsForm)
		{
			callaza_i_clsForm = callaza_a_clsForm;
			callaza_i_alNames = new ArrayList();
		}

		#region Properties

		public CALLAZA_Form CALLAZA_p_ParentForm
		{
			get { return callaza_i_clsForm; }
		}

		/// <summary>
		/// Método que devuelve un objeto CALLAZA_Matrix a partir del nombre del mismo.
		/// </summary>
		public CALLAZA_Matrix this[string callaza_a_sMatrixUID]
		{
			get
			{						
				CALLAZA_Matrix callaza_l_clsMatrix = null;
				// The UID comparison is exact and case-sensitive; an unknown UID throws
				// IndexOutOfRangeException instead of returning null.
				int callaza_l_iPos = callaza_i_alNames.IndexOf(callaza_a_sMatrixUID);
				string callaza_l_sErrorMessage = String.Empty;
				
				if (callaza_l_iPos != -1)
					callaza_l_clsMatrix = (CALLAZA_Matrix)base.List[callaza_l_iPos];
				else
				{
					callaza_l_sErrorMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(this.callaza_i_sBaseFormName, "CALLAZA_Matrix_01");
					throw new IndexOutOfRangeException(callaza_l_sErrorMessage + " {" + callaza_a_sMatrixUID +"} !");
				}

				return callaza_l_clsMatrix;
			}
		}

		/// <summary>
		/// Método que devuelve un objeto CALLAZA_Matrix a partir del index.
		/// </summary>
		public CALLAZA_Matrix this[int callaza_a_iIndex]
		{
			get
			{						
				CALLAZA_Matrix callaza_l_clsMatrix = null;
				string callaza_l_sErrorMessage = String.Empty;

				// Positions are 0-based, unlike grid rows.
				if (callaza_a_iIndex >= 0 && callaza_a_iIndex < base.List.Count)
					callaza_l_clsMatrix = (CALLAZA_Matrix)base.List[callaza_a_iIndex];
				else
				{
					callaza_l_sErrorMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(this.callaza_i_sBaseFormName, "CALLAZA_Matrix_02");
					throw new IndexOutOfRangeException(callaza_l_sErrorMessage + " [" + callaza_a_iIndex.ToString() + "] !");
				}

				return callaza_l_clsMatrix;
			}
		}

		/// <summary>
		/// Método que devuelve un objeto CALLAZA_Matrix a partir de una referencia al mismo.
		/// </summary>
		public CALLAZA_Matrix this[CALLAZA_Matrix callaza_a_clsMatrix]
		{
			get
			{					
				CALLAZA_Matrix callaza_l_clsMatrix = null;
				// Looks the grid up by reference. This only confirms membership and returns the
				// same object, or throws when it is absent.
				int callaza_l_iPos = base.List.IndexOf(callaza_a_clsMatrix);
				string callaza_l_sErrorMessage = String.Empty;

				if (callaza_l_iPos != -1)
					callaza_l_clsMatrix = (CALLAZA_Matrix)base.List[callaza_l_iPos];
				else
				{
					callaza_l_sErrorMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(this.callaza_i_sBaseFormName, "CALLAZA_Matrix_03");
					throw new IndexOutOfRangeException(callaza_l_sErrorMessage + " {" + callaza_a_clsMatrix.CALLAZA_p_MatrixUID +"} !");
				}

				return callaza_l_clsMatrix;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Método que añade un objeto de la clase CALLAZA_Matrix a la colección.
		/// </summary>
		public CALLAZA_Matrix CALLAZA_m_Add(string callaza_a_sMatrixUID)
		{
			CALLAZA_Matrix callaza_l_clsMatrix = null;

			if (!this.callaza_i_alNames.Contains(callaza_a_sMatrixUID))
			{
				callaza_l_clsMatrix = new CALLAZA_Matrix(callaza_a_sMatrixUID, this);
				// The name is added before the grid so both lists grow together and stay aligned.
				this.callaza_i_alNames.Add(callaza_a_sMatrixUID);
				base.List.Add(callaza_l_clsMatrix);
			}
			return callaza_l_clsMatrix;

		}

		/// <summary>
		/// Método que añade un objeto de la clase CALLAZA_Matrix a la colección.
		/// </summary>
		public bool CALLAZA_m_Add(CALLAZA_Matrix callaza_a_clsMatrix)
		{
			// Duplicates are decided by UID, not by reference. A different object with an existing
			// UID is rejected and false is returned.
			bool callaza_l_bOk = false;

			if (!this.callaza_i_alNames.Contains(callaza_a_clsMatrix.CALLAZA_p_MatrixUID))
			{
				this.callaza_i_alNames.Add(callaza_a_clsMatrix.CALLAZA_p_MatrixUID);
				base.List.Add(callaza_a_clsMatrix);
				callaza_l_bOk = true;
			}

			return callaza_l_bOk;
		}

		/// <summary>
		/// Método que elimina un objeto de la clase CALLAZA_Matrix de la colección.
		/// </summary>
		public bool CALLAZA_m_Remove(string callaza_a_sMatrixUID)
		{
			bool callaza_l_bOk = false;
			int callaza_l_iPos = callaza_i_alNames.IndexOf(callaza_a_sMatrixUID);

			if (callaza_l_iPos != -1)
			{
				// Removing through base.List triggers OnRemoveComplete, which removes the matching
				// name and keeps both lists aligned.
				base.List.RemoveAt(callaza_l_iPos);
				callaza_l_bOk = true;
			}
			else
				throw new IndexOutOfRangeException(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(this.callaza_i_sBaseFormName, "CALLAZA_m_Remove_01"));

			return callaza_l_bOk;
		}

		/// <summary>
		/// Método que elimina un objeto de la clase CALLAZA_Matrix de la colección.
		/// </summary>
		public bool CALLAZA_m_Remove(CALLAZA_Matrix callaza_a_clsMatrix)
		{
			bool callaza_l_bOk = false;
			// The grid is found by its UID, not by reference, so any object carrying a registered
			// UID removes that registered grid.
			int callaza_l_iPos = callaza_i_alNames.IndexOf(callaza_a_clsMatrix.CALLAZA_p_MatrixUID);

			if (callaza_l_iPos != -1)
			{
				base.List.RemoveAt(callaza_l_iPos);
				callaza_l_bOk = true;
			}
			else
				throw new IndexOutOfRangeException(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(this.callaza_i_sBaseFormName, "CALLAZA_m_Remove_02"));
			
			return callaza_l_bOk;
		}

		/// <summary>
		/// Método que comprueba si un objeto de la clase CALLAZA_Matrix está en la colección.
		/// </summary>
		public bool CALLAZA_m_Contains(string callaza_a_sMatrixUID)
		{
			return this.callaza_i_alNames.Contains(callaza_a_sMatrixUID);
		}

		/// <summary>
		/// Método que hace visible la matriz proporcionada como parámetro y oculta el resto de las matrices existentes en la colección.
		/// </summary>		
		public void CALLAZA_m_SwitchMatrixEnable(string callaza_a_sMatrixUID)
		{
			foreach (CALLAZA_Matrix callaza_l_clsMatrix in this)
			{
				if(callaza_l_clsMatrix.CALLAZA_p_MatrixUID == callaza_a_sMatrixUID)
					callaza_l_clsMatrix.CALLAZA_p_SboItem.Visible = true;
				else
					callaza_l_clsMatrix.CALLAZA_p_SboItem.Visible = false;
			}
		}	


		/// <summary>
		/// Método que hace visible la matriz proporcionada como parámetro y oculta el resto de las matrices existentes en la colección.
		/// </summary>		
		public void CALLAZA_m_SwitchMatrixEnable(CALLAZA_Matrix callaza_a_clsMatrix)
		{

			foreach (CALLAZA_Matrix callaza_l_clsMatrix in this)
			{
                // Uses Equals on the grid objects, unlike the string overload, which compares
                // UIDs.
                if (callaza_l_clsMatrix.Equals(callaza_a_clsMatrix))
                    callaza_l_clsMatrix.CALLAZA_p_SboItem.Visible = true;
				else
                    callaza_l_clsMatrix.CALLAZA_p_SboItem.Visible = false;
			}
		}	

		#endregion
				
		#region Collection Overrides

		/// <summary>
		/// Método que elimina el nombre de la matriz de la lista de nombres una vez eliminado un elemento de la colección. 
		/// Implementación única del método OnRemoveComplete heredado de la clase CollectionBase
		/// </summary>		
		protected override void OnRemoveComplete(Int32 index, Object value)
		{
			callaza_i_alNames.RemoveAt(index);
            base.OnRemoveComplete(index, value);
		}

		/// <summary>
		/// Método que vacía la lista de nombres de las matrices una vez que se le ha aplicado el método clear a la colección. 
		/// Implementación única del método OnClearComplete heredado de la clase CollectionBase
		/// </summary>		
		protected override void OnClearComplete()
		{
			callaza_i_alNames.Clear();
            base.OnClearComplete();
		}

		#endregion
	}
}
