/*
 * Saves an object to a file with BinaryFormatter and reads it back from a file or from a
 * TextAsset's bytes. The type must be serializable by BinaryFormatter, and the reading call must
 * name the type that was saved. Any failure, including a missing file or a cast to the wrong T, is
 * rethrown as a plain Exception with a fixed message and no inner exception.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;


namespace Incoming.Tools
{
    public static class Serialization
    {
        /// <summary>
        /// 序列化
        /// </summary>
        public static void Serialize<T>(T _toSerialization, string _filePath)
        {
            try
            {
                // FileMode.Create overwrites an existing file or creates a new one, and the using
                // block closes it even when serialization throws.
                using (FileStream temp = new FileStream(_filePath, FileMode.Create))
                {
                    BinaryFormatter temptBinaryFormatter = new BinaryFormatter();
                    temptBinaryFormatter.Serialize(temp, _toSerialization);

                    temp.Flush();
                    temp.Close();
                }
            }
            catch
            {
                throw new Exception("Serialization Failed");
            }

        }
        /// <summary>
        /// 反序列化,通过文件
        /// </summary>
        public static T Deserialize<T>(string _filePath)
        {
            try
            {
                T temp = default(T);
                // FileMode.Open requires the file to exist already.
                using (FileStream _fileStream = new FileStream(_filePath, FileMode.Open))
                {
                    BinaryFormatter temp1 = new BinaryFormatter();

                    // The cast to T throws InvalidCastException when the stored object has another
                    // type, and the catch turns that into the generic failure.
                    temp = (T)(temp1.Deserialize(_fileStream));

                    _fileStream.Close();
                }
                return temp;
            }
            catch
            {
                throw new Exception("Deserialization Failed");
            }   
        }

        /// <summary>
        /// 反序列化,通过TextTextAsset
        /// </summary>
        public static T Deserialize<T>(TextAsset _textAssets)
        {
            try
            {
                T temp = default(T);
                // The asset's raw bytes are read, so the TextAsset must hold BinaryFormatter
                // output rather than text.
                using (MemoryStream _fileStream = new MemoryStream(_textAssets.bytes))
                {
                    BinaryFormatter temp1 = new BinaryFormatter();

                    temp = (T)(temp1.Deserialize(_fileStream));

                    _fileStream.Close();
                }
                return temp;
            }
            catch
            {
                throw new Exception("Deserialization Failed");
            }   
        }
    }
}
