/*
 * Static entry points for JSON. The string extensions and the Parse methods forward to
 * JsonNode.Parse or JsonNode.IterativeParse, and Create returns an empty object node from
 * JsonObject.
 */
using UnityEngine ;
using Math ;
using System.Collections.Generic ;
using System.Collections ;
using System.IO ;
using System.Diagnostics;
using Debug = UnityEngine.Debug ;




namespace Util
{
    public static class Json
    {
        /** \brief Parses a json string and returns a JsonNode that represents this string 
            If it takes too long it will fail
        */
        public static JsonNode toJson( this string jsonStr )
        {
            return JsonNode.Parse( jsonStr );
        }

        /** \brief Parses a json string into returnJson
            This method will take an arbitrary amount of time but can only do so 
            much work per frame.
        */
        public static IEnumerator toIterativeJson( this string jsonStr, Reference<JsonNode> returnJson )
        {
            // The result comes back through returnJson rather than as a return value; the caller
            // has to step the returned enumerator.
            return JsonNode.IterativeParse( jsonStr, returnJson );
        }

        /** \brief Parses a json string and returns a JsonNode that represents this string 
            If it takes too long it will fail
        */
        public static JsonNode Parse( string jsonStr )
        {
            // Same as toJson, for calls not written as an extension.
            return JsonNode.Parse( jsonStr );
        }

        /** \brief Parses a json string into returnJson
            This method will take an arbitrary amount of time but can only do so 
            much work per frame.
        */
        public static IEnumerator IterativeParse( string jsonStr, Reference<JsonNode> returnJson )
        {
            return JsonNode.IterativeParse( jsonStr, returnJson );
        }

        /** \brief Creates a dictionary style json json node */
        public static JsonNode Create()
        {
            return JsonObject.Create() ;
        }

        /// <summary>
        /// Passed to PoolMgr.CreatePool when the JsonArray pool is built.
        /// </summary>
        public const int            POOL_SIZE = 50;
    }
}
