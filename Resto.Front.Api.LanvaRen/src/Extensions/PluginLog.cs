using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace Resto.Front.Api.LanvaRen.Extensions
{
  /// <summary>
  /// Simplifies log writing by adding caller function name, line, order etc.
  /// </summary>
  internal static class PluginLog
  {
    /// <summary>
    /// Ignoring reference loops lets entity graphs with back-references serialize instead of
    /// throwing. Enums are written by name, so log output stays readable.
    /// </summary>
    private static readonly JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings()
    {
      ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
      Formatting = Formatting.Indented,
      Converters = new List<JsonConverter>(capacity: 1)
      {
        new Newtonsoft.Json.Converters.StringEnumConverter()
      }
    };

    /// <summary>
    /// Logs the start point of the execution of the method. 
    /// </summary>
    /// <param name="log">
    /// Logging framework
    /// </param>
    /// <param name="functionName">
    /// Don't set - internal
    /// </param>
    /// <param name="lineNumber">
    /// Don't set - internal
    /// </param>
    /// <param name="filename">
    /// Don't set - internal
    /// </param>
    public static void StartMethod(
      this ILog log,
      [CallerMemberName] string functionName = "",
      [CallerLineNumber] long lineNumber = 0,
      [CallerFilePath] string filename = "")
    {
      // The caller info is passed on explicitly. Otherwise DebugInfo would fill it with this
      // method's own name, line and file.
      DebugInfo(log, "Start", functionName: functionName, lineNumber: lineNumber, filename: filename);
    }

    /// <summary>
    /// Logs the finish point of the execution of the method.
    /// </summary>
    /// <param name="log">
    /// Logging framework
    /// </param>
    /// <param name="functionName">
    /// Don't set - internal
    /// </param>
    /// <param name="lineNumber">
    /// Don't set - internal
    /// </param>
    /// <param name="filename">
    /// Don't set - internal
    /// </param>
    public static void FinishMethod(
      this ILog log,
      [CallerMemberName] string functionName = "",
      [CallerLineNumber] long lineNumber = 0,
      [CallerFilePath] string filename = "")
    {
      // The caller info is forwarded for the same reason as in StartMethod, so the log names the
      // real caller.
      DebugInfo(log, "Finish", functionName: functionName, lineNumber: lineNumber, filename: filename);
    }

    /// <summary>
    /// Outputs a debug-level message.
    /// </summary>
    /// <param name="log">
    /// Logging framework
    /// </param>
    /// <param name="text">
    /// Message describing the current action (status).
    /// </param>
    /// <param name="data">
    /// Object with useful data (parameters, results, etc.).
    /// </param>
    /// <param name="functionName">
    /// Don't set - internal
    /// </param>
    /// <param name="lineNumber">
    /// Don't set - internal
    /// </param>
    /// <param name="filename">
    /// Don't set - internal
    /// </param>
    public static void DebugInfo(
      this ILog log, string text = "",
      object data = null,
      [CallerMemberName] string functionName = "",
      [CallerLineNumber] long lineNumber = 0,
      [CallerFilePath] string filename = "")
    {
      // Despite the "Debug" name, this writes at Info level. With null data the message ends in a
      // bare colon.
      LogMessage(BaseMessage(functionName, lineNumber, filename), $"{text}:{Serialize(data)}", log.Info);
    }
    
    /// <summary>
    /// Outputs a debug-level message.
    /// </summary>
    /// <param name="log">
    /// Logging framework
    /// </param>
    /// <param name="text">
    /// Message describing the current action (status).
    /// </param>
    /// <param name="data">
    /// Object with useful data (parameters, results, etc.).
    /// </param>
    /// <param name="functionName">
    /// Don't set - internal
    /// </param>
    /// <param name="lineNumber">
    /// Don't set - internal
    /// </param>
    /// <param name="filename">
    /// Don't set - internal
    /// </param>
    public static void DebugWarn(
      this ILog log, string text = "",
      object data = null,
      [CallerMemberName] string functionName = "",
      [CallerLineNumber] long lineNumber = 0,
      [CallerFilePath] string filename = "")
    {
      // This writes at Warn level. The format is the same as DebugInfo, "text:" followed by the
      // serialized data on a new line.
      LogMessage(BaseMessage(functionName, lineNumber, filename), $"{text}:{Serialize(data)}", log.Warn);
    }

    /// <summary>
    /// Logs critical errors that happen during action execution
    /// </summary>
    /// <param name="log">
    /// Logging framework
    /// </param>
    /// <param name="text">
    /// Message describing the current action (status).
    /// </param>
    /// <param name="ex">
    /// Full exception
    /// </param>
    /// <param name="functionName">
    /// Don't set - internal
    /// </param>
    /// <param name="lineNumber">
    /// Don't set - internal
    /// </param>
    /// <param name="filename">
    /// Don't set - internal
    /// </param>
    public static void DebugError(
      this ILog log,
      string text,
      Exception ex,
      [CallerMemberName] string functionName = "",
      [CallerLineNumber] long lineNumber = 0,
      [CallerFilePath] string filename = "")
    {
      // ex is dereferenced for Message before the null-conditional on StackTrace, so a null
      // exception throws here. An exception without an inner one leaves an empty line.
      LogMessage(BaseMessage(functionName, lineNumber, filename),
        $"{text}: ERROR: {ex.Message}{Environment.NewLine}{ex.InnerException?.Message}{Environment.NewLine} StackTrace: {ex?.StackTrace}",
        log.Error);
    }

    /// <summary>
    /// Logs critical errors that happen during action execution
    /// </summary>
    /// <param name="log">
    /// Logging framework
    /// </param>
    /// <param name="errorText">
    /// Error description 
    /// </param>
    /// <param name="data">
    /// Object with useful data
    /// </param>
    /// <param name="functionName">
    /// Don't set - internal
    /// </param>
    /// <param name="lineNumber">
    /// Don't set - internal
    /// </param>
    /// <param name="filename">
    /// Don't set - internal
    /// </param>
    public static void DebugError(
      this ILog log,
      string errorText = "",
      object data = null,
      [CallerMemberName] string functionName = "",
      [CallerLineNumber] long lineNumber = 0,
      [CallerFilePath] string filename = "")
    {
      // The compiler picks this overload over the Exception one only when the second argument is
      // not an Exception, or is passed by the name "data".
      LogMessage(BaseMessage(functionName, lineNumber, filename), $"ERROR: {errorText}:{Serialize(data)}", log.Error);
    }

    /// <summary>
    /// Converts the specified object to json string
    /// </summary>
    /// <param name="data">
    /// Eny C# object
    /// </param>
    private static string Serialize(object data)
    {
      // A null payload adds nothing, so the message simply ends after the colon.
      if (data == null)
      {
        return string.Empty;
      }

      // The leading newline puts the indented JSON below the header line rather than after the
      // colon.
      return "\n" + JsonConvert.SerializeObject(data, _jsonSerializerSettings);
    }

    /// <summary>
    /// Handling the specified log writer with the specified text and file info
    /// </summary>
    /// <param name="baseMessage">
    /// Info about the caller function 
    /// </param>
    /// <param name="content">
    /// The content of the writable text
    /// </param>
    /// <param name="logMethod">
    /// Current method log writer
    /// </param>
    private static void LogMessage(string baseMessage, string content, Action<string> logMethod)
    {
      // A null writer silently drops the message.
      logMethod?.Invoke(baseMessage + " :: " + content);
    }

    /// <summary>
    /// Parses file info 
    /// </summary>
    /// <param name="functionName">
    /// CallerMemberName
    /// </param>
    /// <param name="lineNumber">
    /// CallerLineNumber
    /// </param>
    /// <param name="filename">
    /// CallerFilePath
    /// </param>
    private static string BaseMessage(string functionName, long lineNumber, string filename)
    {
      // Only the file name is kept, because CallerFilePath holds the full path from the build
      // machine. Example: "(File: Storage.cs, line: 42), Function :: SaveOrUpdate".
      return $"(File: {Path.GetFileName(filename)}, line: {lineNumber}), Function :: {functionName}";
    }
  }
}
