using System;
using Newtonsoft.Json;
using Resto.Front.Api.LanvaRen.PaymentService.Models;

namespace Resto.Front.Api.LanvaRen.Extensions
{
  /// <summary>
  /// Extensions for string
  /// </summary>
  internal static class StringExtensions
  {
    /// <summary>
    /// Deserializes the JSON string into an object of the given type. If parsing fails, the error is logged and the exception is rethrown.
    /// </summary>
    /// <param name="jsonString">Raw JSON string</param>
    /// <returns>Deserialized object</returns>
    internal static TResponse TryDeserialize<TResponse>(this string jsonString) where TResponse : class
    {
      // Malformed JSON is logged with its stack trace and then rethrown unchanged. Null input or
      // the literal "null" returns null rather than throwing.
      try
      {
        return JsonConvert.DeserializeObject<TResponse>(jsonString);
      }
      catch (Exception e)
      {
        PluginContext.Log.DebugError(text: $"{nameof(TryDeserialize)} :: " + e.Message, ex: e);
        // A bare throw keeps the original stack trace.
        throw;
      }
    }
  }
}
