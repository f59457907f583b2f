/*
 * Converts a password to a byte array and back using a key string, through a byte-by-byte stream
 * cipher whose state is seeded from the key. The static EncodePassword and DecodePassword each
 * build a fresh instance and call Init before the private pair. This is needed because the state
 * changes with every byte and must restart from the key for each message. Encoding puts a random
 * byte before each password character and may append one more, so the same password encodes
 * differently each time; decoding keeps every second character.
 */
using System;

namespace Integral.RViewPasswordHelpers
{
    public class clsPassword
    {
        private System.UInt32 m_uKeyCode;
        private System.UInt32 m_uDataCode;
        private System.UInt32 m_lastc;
        private Random mRand = new Random();
        public clsPassword()
        {
        }
     
        /// <summary>
        /// A null or empty key leaves both codes zero. Otherwise each character is XORed into the
        /// key code, which is then shifted left three bits with bits 28 to 30 also copied into the
        /// low three bits.
        /// </summary>
        private void Init(String pszKey)
        {
            m_uKeyCode = 0;
            m_uDataCode = 0;
            m_lastc = 0;

            if ((pszKey != null) && pszKey.Length > 0)
            {
                UInt32 tmp;
                m_uDataCode = 0x8847;
                m_uKeyCode = 0x4372;
                for (UInt32 i = 0; i < pszKey.Length; i++)
                {
                    UInt32 ch = Convert.ToUInt32(pszKey[(int)(i)]);
                    m_uKeyCode ^= ch;
                    tmp = m_uKeyCode & 0x7fffffff;
                    tmp = tmp << 3;
                    tmp = tmp | (m_uKeyCode >> 28) & 0x7;
                    m_uKeyCode = Convert.ToUInt32(tmp);
                }
                m_lastc = (m_uKeyCode ^ m_uDataCode) & 0x7F;
            }
        }
     
        /// <summary> 
        /// Encodes a given cleartext password.
        /// </summary>
        /// <param name="Cipher">Array storing output.</param>
        static public bool EncodePassword(String pszKey, String pszPassword, out Byte[] Cipher)
        {

            clsPassword pPass = new clsPassword();
            pPass.Init(pszKey);
            return pPass.EncodePassword(pszPassword, out Cipher);
        }
     
        static public bool DecodePassword(String pszKey, Byte[] Cipher, out String pszPassword)
        {
            clsPassword pPass = new clsPassword();
            pPass.Init(pszKey);
            return pPass.DecodePassword(Cipher, out pszPassword);
        }
     
        private bool EncodePassword(String pszPassword, out Byte[] Cipher)
        {
            // Allocated with room to spare; the used k bytes are copied into baNew afterwards.
            // Example: "ab" gives 4 or 5 bytes.
            Byte[] baTmp = new Byte[pszPassword.Length * 3];
            int i, j;
            int k = 0;
            for (i = 0; i < pszPassword.Length; i++)
            {
                // Padding bytes fall between 33 and 108, which is 0x21 plus 0 to 75.
                j = mRand.Next() % 0x4C; // 0x4C == 76.
                j += 0x21;
                baTmp[k++] = (byte)j;
                // Characters are cast to byte. Only byte values from 32 to 159 come back
                // unchanged, because Crypt works on seven bits above an offset of 32.
                baTmp[k++] = (byte)pszPassword[i];
            }
            // Half the time a trailing padding byte makes the length odd. DecodePassword ignores
            // it because it reads only odd indexes.
            if ((mRand.Next() %
             2) != 0) baTmp[k++] = (byte)(0x21 +
             mRand.Next() % 0x4C);
            Byte[] baNew = new Byte[k];
            for (int x = 0; x < baNew.Length; x++) baNew[x] = baTmp[x];
            return this.Encode(baNew, out Cipher);
        }
     
        private bool DecodePassword(Byte[] Cipher, out String pszPassword)
        {
            pszPassword = "";
            String pszPlainText;
            if (!this.Decode(Cipher, out pszPlainText)) return false;
            // Takes indexes 1, 3, 5 and so on. Example: the decoded text r1 a r2 b r3 yields ab.
            for (int i = 1; i < pszPlainText.Length; i += 2) pszPassword += (pszPlainText[i]).ToString();
            return true;
        }

        private bool Encode(Byte[] baIn, out Byte[] Cipher)
        {
            Cipher = new Byte[baIn.Length];
            this.Crypt(baIn, out Cipher, false);
            return (true);
        }

        private bool Decode(Byte[] Cipher, out String pszPlainText)
        {
            Byte[] baRet = new Byte[Cipher.Length];
            this.Crypt(Cipher, out baRet, true);
            pszPlainText = "";
            for (int i = 0; i < baRet.Length; i++)
            {
                pszPlainText += (Char)baRet[i];
            }
            return (true);
        }

        /// <summary>
        /// Subtracts 32 from each byte, XORs it with both codes and keeps seven bits, then adds 32
        /// back, so the output lies from 32 to 159. After each byte the key code rotates left one
        /// bit. The data code takes in the plaintext value, which is the input when encoding and
        /// the output when decoding, so both directions stay in step. It is then shifted right
        /// three bits, with its low three bits moved to bits 28 to 30.
        /// </summary>
        private void Crypt(Byte[] baIn, out Byte[] baOut, Boolean bDecode)
        {
            baOut = new Byte[baIn.Length];
            UInt32 inVal;
            UInt32 outVal;
            UInt32 tmp;
            for (UInt32 i = 0; i < baIn.Length; i++)
            {
                // A byte below 32 wraps around as an unsigned value; the mask on the next line
                // keeps only seven bits.
                inVal = Convert.ToUInt32(baIn[(int)(i)]) - 32;
                outVal = (inVal ^ m_uKeyCode ^ m_uDataCode) & 0x7f;
                baOut[i] = (byte)(((Byte)(outVal)) + 32);
                tmp = (m_uKeyCode & 0x7fffffff) << 1;
                tmp = tmp | ((m_uKeyCode & 0x80000000) == 0 ? 0u : 1u);
                m_uKeyCode = Convert.ToUInt32(tmp);
                m_uDataCode ^= (bDecode) ? outVal : inVal;
                tmp = (m_uDataCode & 0x7fffffff) >> 3;
                tmp = tmp | ((m_uDataCode & 0x7)) << 28;
                m_uDataCode = Convert.ToUInt32(tmp);
            }
        }
        
    }
}
