using System;
using System.Security.Cryptography;
using System.Text;

namespace CALLAZA.Base.Bussiness
{
    /// <summary>
    /// Encrypts and decrypts short texts (such as the stored licence record) with AES.
    /// The mode letter picks the key; the result is Base64 text holding the IV and the cipher.
    /// </summary>
    public class CALLAZA_GlobalCrypting
    {
        #region Variable
        // Fixed framework text from which the key of mode "A" is derived
        private const string callaza_i_sKeyTextA = "CALLAZA.Base.Bussiness.CALLAZA_GlobalCrypting/A";
        // Size of the AES initialisation vector in bytes
        private const int callaza_i_iIVSize = 16;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public CALLAZA_GlobalCrypting()
        {
        }
        #endregion

        #region CALLAZA_m_EncryptDataG
        /// <summary>
        /// Encrypts a text with the key of the given mode
        /// </summary>
        /// <param name="callaza_a_sMode">The key mode ("A")</param>
        /// <param name="callaza_a_sPlain">The text to encrypt</param>
        /// <returns>Base64 text: a random IV followed by the AES-CBC cipher of the UTF-8 text</returns>
        public string CALLAZA_m_EncryptDataG(string callaza_a_sMode, string callaza_a_sPlain)
        {
            byte[] callaza_l_abPlain = Encoding.UTF8.GetBytes(callaza_a_sPlain ?? string.Empty);
            using (Aes callaza_l_aes = Aes.Create())
            {
                callaza_l_aes.Key = CALLAZA_m_GetKey(callaza_a_sMode);
                callaza_l_aes.GenerateIV();
                using (ICryptoTransform callaza_l_encryptor = callaza_l_aes.CreateEncryptor())
                {
                    byte[] callaza_l_abCipher = callaza_l_encryptor.TransformFinalBlock(callaza_l_abPlain, 0, callaza_l_abPlain.Length);
                    byte[] callaza_l_abOut = new byte[callaza_i_iIVSize + callaza_l_abCipher.Length];
                    Buffer.BlockCopy(callaza_l_aes.IV, 0, callaza_l_abOut, 0, callaza_i_iIVSize);
                    Buffer.BlockCopy(callaza_l_abCipher, 0, callaza_l_abOut, callaza_i_iIVSize, callaza_l_abCipher.Length);
                    return Convert.ToBase64String(callaza_l_abOut);
                }
            }
        }
        #endregion

        #region CALLAZA_m_DecryptDataG
        /// <summary>
        /// Decrypts a text made by CALLAZA_m_EncryptDataG with the same mode
        /// </summary>
        /// <param name="callaza_a_sMode">The key mode ("A")</param>
        /// <param name="callaza_a_sCipher">The Base64 text</param>
        /// <returns>The plain text; throws when the text is not a valid cipher of that key</returns>
        public string CALLAZA_m_DecryptDataG(string callaza_a_sMode, string callaza_a_sCipher)
        {
            byte[] callaza_l_abIn = Convert.FromBase64String(callaza_a_sCipher);
            if (callaza_l_abIn.Length < callaza_i_iIVSize) throw new CryptographicException("Invalid cipher text");
            byte[] callaza_l_abIV = new byte[callaza_i_iIVSize];
            Buffer.BlockCopy(callaza_l_abIn, 0, callaza_l_abIV, 0, callaza_i_iIVSize);
            using (Aes callaza_l_aes = Aes.Create())
            {
                callaza_l_aes.Key = CALLAZA_m_GetKey(callaza_a_sMode);
                callaza_l_aes.IV = callaza_l_abIV;
                using (ICryptoTransform callaza_l_decryptor = callaza_l_aes.CreateDecryptor())
                {
                    byte[] callaza_l_abPlain = callaza_l_decryptor.TransformFinalBlock(callaza_l_abIn, callaza_i_iIVSize, callaza_l_abIn.Length - callaza_i_iIVSize);
                    return Encoding.UTF8.GetString(callaza_l_abPlain);
                }
            }
        }
        #endregion

        #region CALLAZA_m_GetKey
        /// <summary>
        /// Returns the 256-bit key of a mode: the SHA-256 of the mode's fixed framework text
        /// </summary>
        private static byte[] CALLAZA_m_GetKey(string callaza_a_sMode)
        {
            string callaza_l_sKeyText;
            switch (callaza_a_sMode)
            {
                case "A":
                    callaza_l_sKeyText = callaza_i_sKeyTextA;
                    break;
                default:
                    throw new ArgumentException("Unknown crypting mode {" + callaza_a_sMode + "}");
            }
            using (SHA256 callaza_l_sha = SHA256.Create())
            {
                return callaza_l_sha.ComputeHash(Encoding.UTF8.GetBytes(callaza_l_sKeyText));
            }
        }
        #endregion
    }
}
