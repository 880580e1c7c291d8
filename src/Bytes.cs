/*
 * Turns a serializable object into a byte array with BinaryFormatter and back again. A null object
 * gives a null array.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

public static class Bytes {
    public static byte[] ObjectToByteArray(object o) {
        if(o == null) {
            return null;
        }
    
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, o);

        return ms.ToArray();
    }
    
    public static object ByteArrayToObject(byte[] bytes) {
        var memStream = new MemoryStream();
        var binForm = new BinaryFormatter();
        memStream.Write(bytes, 0, bytes.Length);
        // Writing leaves the stream position at the end, so the stream is rewound before
        // Deserialize reads from the start.
        memStream.Seek(0, SeekOrigin.Begin);
        return binForm.Deserialize(memStream);
    } 
}
