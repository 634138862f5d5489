/*
 * Provides DES encryption and decryption of byte buffers and MD5 hashing to uppercase hex strings.
 * EncodingDES replaces the caller's array with the ciphertext. DecodingDES turns that ciphertext
 * back into plaintext and returns a StreamReader over it. Both methods build their transform from
 * the same two fixed byte arrays, passed in the same argument order, which is what lets one undo
 * the other.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Incoming.Tools
{
    public static class Cryption
    {
        /// <summary>
        /// 用DES 加密方式加密数据
        /// </summary>
        public static void EncodingDES(ref byte[] _allByte, int _removeFinalEnterCount)
        {
            byte[] temptDESKey = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            byte[] temptDESInitVector = ASCIIEncoding.UTF8.GetBytes("DES_KEY_");

            // DES works in 8-byte blocks with padding, so the ciphertext length is the input
            // length rounded up to the next multiple of 8, with a whole extra block when the input
            // is already aligned; for example, 8 input bytes become 16.
            DESCryptoServiceProvider temptDES = new DESCryptoServiceProvider();
            MemoryStream temptMemoryStream = new MemoryStream();

            // Only the first Length minus _removeFinalEnterCount bytes are encrypted, so that
            // count must be between 0 and the array length; for example, a 10-byte buffer with
            // count 2 encrypts 8 bytes. FlushFinalBlock writes the padded last block and must run
            // before ToArray, or the last block is missing. Because the parameter is ref, the
            // caller's variable ends up pointing to the new ciphertext array.
            CryptoStream temptCryptoStream = new CryptoStream(temptMemoryStream, temptDES.CreateEncryptor(temptDESInitVector, temptDESKey), CryptoStreamMode.Write);

            //写入加密数据流
            temptCryptoStream.Write(_allByte, 0, _allByte.Length - _removeFinalEnterCount);
            //内存流copy byte[] 数据
            temptCryptoStream.FlushFinalBlock();
            //宣布出去
            _allByte = temptMemoryStream.ToArray();
            //关闭流
            temptCryptoStream.Close();
            temptMemoryStream.Close();
        }
        /// <summary>
        /// 用DES 解密加密数据,传出StreamReader
        /// </summary>
        public static StreamReader DecodingDES(byte[] inputByteArray)
        {
            byte[] temptDESKey = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            byte[] temptDESInitVector = ASCIIEncoding.UTF8.GetBytes("DES_KEY_");

            MemoryStream temptMemoryStream = new MemoryStream();

            // Writing ciphertext through a decrypting CryptoStream leaves plaintext in the memory
            // stream. FlushFinalBlock removes the padding and throws CryptographicException if the
            // input is not valid ciphertext for this key.
            CryptoStream temptCryptoStream = new CryptoStream(temptMemoryStream, new DESCryptoServiceProvider().CreateDecryptor(temptDESInitVector, temptDESKey), CryptoStreamMode.Write);

            //写入加密数据流
            temptCryptoStream.Write(inputByteArray, 0, inputByteArray.Length);
            //内存流copy byte[] 数据
            temptCryptoStream.FlushFinalBlock();
            //设置为流的开头
            temptMemoryStream.Position = 0;
            //宣布出去
            StreamReader temp = new StreamReader(temptMemoryStream);


            // The caller owns the returned reader, which starts at the first plaintext byte
            // because the position was reset. It decodes as UTF-8 unless a byte order mark says
            // otherwise.
            return temp;
        }
        /// <summary>
        /// 加密字符转
        /// </summary>
        /// <param name="_inputString"></param>
        /// <returns></returns>
        public static string EncodingMD5(string _inputString)
        {
            MD5CryptoServiceProvider temptMD5 = new MD5CryptoServiceProvider();
            // The string is hashed as its UTF-8 bytes, so non-ASCII characters contribute more
            // than one byte each.
            byte[] targetBytes = temptMD5.ComputeHash(ASCIIEncoding.UTF8.GetBytes(_inputString));
            // BitConverter gives pairs such as "0A-1B"; removing the dashes leaves 32 uppercase
            // hex characters for the 16-byte digest.
            return BitConverter.ToString(targetBytes).Replace("-", String.Empty);
        }

        /// <summary>
        /// 加密数据流
        /// </summary>
        /// <param name="_bytes"></param>
        /// <returns></returns>
        public static string EncodingMD5(byte[] _bytes)
        {
            MD5CryptoServiceProvider temptMD5 = new MD5CryptoServiceProvider();
            // Works like the string overload but hashes the given bytes directly.
            byte[] targetBytes = temptMD5.ComputeHash(_bytes);
            return BitConverter.ToString(targetBytes).Replace("-", String.Empty);
        }
    }

}
