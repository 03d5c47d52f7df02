/*
 * Builds Response objects from finished WWW requests and converts strings to and from their raw
 * UTF-16 bytes.
 */
using System;
using UnityEngine;

namespace ZenvoVan
{
    public abstract class NetCom
    {
        public static Response getResponseFrom(WWW www, int success, string idString)
        {
            // The transport error, or null when there is no request, becomes the error message
            // before the success code is checked.
            Response someResponse = new Response(idString, success, www != null ? www.error : null);

            // Only a caller-reported success is checked further; any other code comes back
            // unchanged with no parsed body.
            if (success == 1)
            {
                if (www == null || www.error != null)
                {
                    // A missing request or a transport error downgrades success to 2, the
                    // misformedResponse code.
                    success = 2;
                    someResponse.responseCode = success;
                }
                else
                {
                    // The body is parsed as a JSONObject and stored as an untyped object.
                    someResponse.setResponse(parseWWW(www, idString));
                }
            }
            return someResponse;
        }

        private static object parseWWW(WWW www, string idString)
        {
            if (www == null)
            {
                return null;
            }

            object response = new JSONObject(www.text);
            return response;
        }

        public static byte[] GetBytes(string str)
        {
            // Two bytes per char in the machine's byte order, with no encoding step, so "ab" gives
            // 4 bytes.
            byte[] bytes = new byte[str.Length*sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        public static string GetString(byte[] bytes)
        {
            // Reverses GetBytes, reading two bytes per char.
            char[] chars = new char[bytes.Length/sizeof(char)];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }
    }
}
