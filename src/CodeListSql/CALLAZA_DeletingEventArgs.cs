namespace CALLAZA.Base.CodeListSql
{
    /// <summary>
    /// Data of the event raised before each code-list deletion: the estimated total, the units
    /// already done, the item being processed and the status text
    /// </summary>
    public class CALLAZA_DeletingEventArgs : CALLAZA.Base.DBGenerSql.CALLAZA_InsertingEventArgs
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public CALLAZA_DeletingEventArgs(long callaza_a_lMaxCounter, long callaza_a_lIncrementCount, string callaza_a_sCurrentItemCode, string callaza_a_sMessageText)
            : base(callaza_a_lMaxCounter, callaza_a_lIncrementCount, callaza_a_sCurrentItemCode, callaza_a_sMessageText)
        {
        }
        #endregion
    }
}
