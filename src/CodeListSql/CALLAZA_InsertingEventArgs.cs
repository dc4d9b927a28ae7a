using System;

namespace CALLAZA.Base.CodeListSql
{
    /// <summary>
    /// Data of the event raised before each insertion: the estimated total, the units already
    /// done, the item being processed and the status text
    /// </summary>
    public class CALLAZA_InsertingEventArgs : EventArgs
    {
        #region Variable
        private long callaza_i_lMaxCounter;
        private long callaza_i_lIncrementCount;
        private string callaza_i_sCurrentItemCode;
        private string callaza_i_sMessageText;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="callaza_a_lMaxCounter">Estimated number of units</param>
        /// <param name="callaza_a_lIncrementCount">Number of units already done</param>
        /// <param name="callaza_a_sCurrentItemCode">The item being processed</param>
        /// <param name="callaza_a_sMessageText">The status text</param>
        public CALLAZA_InsertingEventArgs(long callaza_a_lMaxCounter, long callaza_a_lIncrementCount, string callaza_a_sCurrentItemCode, string callaza_a_sMessageText)
        {
            callaza_i_lMaxCounter = callaza_a_lMaxCounter;
            callaza_i_lIncrementCount = callaza_a_lIncrementCount;
            callaza_i_sCurrentItemCode = callaza_a_sCurrentItemCode;
            callaza_i_sMessageText = callaza_a_sMessageText;
        }
        #endregion

        #region Property
        /// <summary>
        /// Property to return the estimated number of units
        /// </summary>
        public long CALLAZA_p_MaxCounter
        {
            get { return callaza_i_lMaxCounter; }
        }

        /// <summary>
        /// Property to return the number of units already done
        /// </summary>
        public long CALLAZA_p_IncrementCount
        {
            get { return callaza_i_lIncrementCount; }
        }

        /// <summary>
        /// Property to return the item being processed
        /// </summary>
        public string CALLAZA_p_CurrentItemCode
        {
            get { return callaza_i_sCurrentItemCode; }
        }

        /// <summary>
        /// Property to return the status text
        /// </summary>
        public string CALLAZA_p_MessageText
        {
            get { return callaza_i_sMessageText; }
        }
        #endregion
    }
}
