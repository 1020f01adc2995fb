using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace Valnelin.SpreadsheetWEB.Framework.Helpers
{
    public static class MD5Helper
    {
        // hex MD5 of the object's serialized content: equal content gives an equal key
        public static string GetObjectHash(object obj)
        {
            using (MemoryStream stream = new MemoryStream())
            using (MD5 md5 = MD5.Create())
            {
                new DataContractSerializer(obj.GetType()).WriteObject(stream, obj);
                return BitConverter.ToString(md5.ComputeHash(stream.ToArray())).Replace("-", "");
            }
        }
    }
}
