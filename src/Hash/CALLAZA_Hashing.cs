using System;
using System.Security.Cryptography;
using System.Text;

namespace CALLAZA.Base.Hash
{
    /// <summary>
    /// Keyed hash of a text: HMAC-SHA256 of the text's bytes in a given encoding, as hex
    /// </summary>
    public class CALLAZA_Hashing
    {
        #region Variable
        // The HMAC key
        private byte[] callaza_i_abKey;
        // The encoding that turns the text into bytes
        private Encoding callaza_i_Encoding;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="callaza_a_abKey">The HMAC key</param>
        /// <param name="callaza_a_Encoding">The encoding of the hashed texts</param>
        public CALLAZA_Hashing(byte[] callaza_a_abKey, Encoding callaza_a_Encoding)
        {
            callaza_i_abKey = callaza_a_abKey;
            callaza_i_Encoding = callaza_a_Encoding;
        }
        #endregion

        #region CALLAZA_m_ComputeHash
        /// <summary>
        /// Computes the keyed hash of a text
        /// </summary>
        /// <param name="callaza_a_sText">The text to hash</param>
        /// <returns>The HMAC-SHA256 as 64 upper-case hex digits</returns>
        public string CALLAZA_m_ComputeHash(string callaza_a_sText)
        {
            using (HMACSHA256 callaza_l_hmac = new HMACSHA256(callaza_i_abKey))
            {
                byte[] callaza_l_abHash = callaza_l_hmac.ComputeHash(callaza_i_Encoding.GetBytes(callaza_a_sText ?? string.Empty));
                StringBuilder callaza_l_sb = new StringBuilder(callaza_l_abHash.Length * 2);
                foreach (byte callaza_l_b in callaza_l_abHash) callaza_l_sb.Append(callaza_l_b.ToString("X2"));
                return callaza_l_sb.ToString();
            }
        }
        #endregion
    }
}
