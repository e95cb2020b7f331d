/*
 * Converts objects to and from protobuf-net byte arrays, logging errors and returning a fallback
 * value instead of throwing.
 */
using ProtoBuf;
using System.IO;
using UnityEngine;

/// <summary>
/// Description: proto数据与object相互转换
/// </summary>
public class ProtobufHelper
{
    /// <summary>
    /// On error it returns an empty array, which is the same result as an object with no fields
    /// set.
    /// </summary>
    public static byte[] Serialize(object obj)
    {
        using (var memStream = new MemoryStream())
        {
            try {
                Serializer.Serialize(memStream, obj);
                return memStream.ToArray();
            } catch (System.Exception e) {
                Debug.LogError("Serialize:" + e.Message);
                return new byte[0];
            }
        }
    }

    /// <summary>
    /// A failed parse returns def, which is null unless given. A null array throws from the
    /// MemoryStream constructor, which sits outside the try.
    /// </summary>
    public static T Deserialize<T>(byte[] bytes, T def = null) where T : class
    {
        using (var memStream = new MemoryStream(bytes))
        {
            try {
                return Serializer.Deserialize<T>(memStream);
            } catch (System.Exception e) {
                Debug.LogError("Deserialize:" + e.Message);
                return def;
            }
        }
    }
}
