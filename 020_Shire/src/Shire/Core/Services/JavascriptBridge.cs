using fenreVio.Api;
using fenreVio.Logger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Shire.Core.Services
{
  /// <summary>
  /// Provides cross-platform way to pass messages between Javascript and C#, inspired by iOS's javascript bridge library.
  /// 
  /// This class is mostly useful for managing the marshal of calls between different languages sharing the same context,
  /// and dispatching messages and methods between those service languages.
  /// </summary>
  public class JavascriptBridge : IJavascriptBridge
  {
    private const string keyMethodName = "methodName";

    public static string MethodToSetConfigs = "MethodToSetConfigs";

    // weak; this class doesn't need to have a dependency on WebView specifically.
    public Action<string> CallJavascript
    {
      private get; set;
    }

    // Name = value dictionary of string parameters to pass into js function call
    public void Call(string methodName, IDictionary<string, string> parameters)
    {
      if (disposed)
        return;
      var javascriptCode = GenerateJavascript(methodName, parameters);
      // CallJavascript must be assigned before Call is used, because it is invoked without a null
      // check.
      CallJavascript(javascriptCode);
    }

    public void Call(string methodName)
    {
      if (disposed)
        return;
      var javascriptCode = GenerateJavascript(methodName, new Dictionary<string, string>());
      CallJavascript(javascriptCode);
    }

    public void Expose(string methodName, Action<IDictionary<string, string>> methodBody)
    {
      methodsWithArguments[methodName] = methodBody;
    }

    public void ExposeTask(string methodName, Func<IDictionary<string, string>, Task> methodBody)
    {
      // The returned Task is not awaited, so the message handler returns before async work
      // finishes; its exceptions are logged when the task faults.
      Expose(methodName, obj =>
      {
        methodBody(obj).ContinueWith(t => Log.Error(LogTag, $"{t.Exception}"), TaskContinuationOptions.OnlyOnFaulted);
      });
    }

    public void Expose(string methodName, Action methodBody)
    {
      methodsWithoutArguments[methodName] = methodBody;
    }

    /// <summary>
    /// The page's parameters are turned into a T (its properties by name) before the body runs.
    /// </summary>
    public void Expose<T>(string methodName, Action<T> methodBody) where T : class, new()
    {
      Expose(methodName, (IDictionary<string, string> parameters) =>
      {
        var json = JsonConvert.SerializeObject(parameters);
        methodBody(JsonConvert.DeserializeObject<T>(json) ?? new T());
      });
    }

    /// <summary>
    /// The calls the page made before anything was exposed under their names (the view model that
    /// answers them was not shown yet), oldest first; the view model replays what it needs and
    /// clears the list.
    /// </summary>
    public List<DelayedMethodCall> NativeMessagesReceivedBeforeViewModelShown { get; } = new List<DelayedMethodCall>();

    /// <summary>
    /// Drops every exposed method, so the page's later calls reach nothing, and later calls into
    /// the page are not sent.
    /// </summary>
    public void Dispose()
    {
      disposed = true;
      methodsWithArguments.Clear();
      methodsWithoutArguments.Clear();
    }

    bool disposed;

    const int MaxMessagesKept = 50;

    public void HandleMessage(string message)
    {
      IDictionary<string, string> parsed;
      string methodName;

      try
      {
        // Any parse failure or a missing methodName key makes the message be logged and dropped.
        parsed = JsonConvert.DeserializeObject<Dictionary<string, string>>(message);
        methodName = parsed[keyMethodName];
      }
      catch (Exception ex)
      {
        Log.Error(LogTag, $"ERROR Parsing message from javascript: {message}.\n" +
            $"Ensure it's a valid JSON string with a '{keyMethodName}' value.");
        Log.Error(LogTag, $"{ex}");
        return;
      }

      // methodName is removed so that handlers receive only their own parameters.
      parsed.Remove(keyMethodName);
      // Methods that take arguments are looked up first, so a name registered both ways always
      // goes to the argument version.
      if (methodsWithArguments.ContainsKey(methodName))
      {
        methodsWithArguments[methodName](parsed);
      }
      else if (methodsWithoutArguments.ContainsKey(methodName))
      {
        methodsWithoutArguments[methodName]();
      }
      else
      {
        Log.Error(LogTag, $"JavascriptBridge received unknown message with {keyMethodName}: {methodName}");
        lock (NativeMessagesReceivedBeforeViewModelShown)
        {
          // Only the latest calls are kept, so a page that no view model answers does not grow the list without end.
          if (NativeMessagesReceivedBeforeViewModelShown.Count >= MaxMessagesKept)
            NativeMessagesReceivedBeforeViewModelShown.RemoveAt(0);
          NativeMessagesReceivedBeforeViewModelShown.Add(new DelayedMethodCall(methodName, parsed.ToDictionary(p => p.Key, p => (object)p.Value)));
        }
      }
    }

    /// <summary>
    /// Produces callJavaScript('{"methodName" : "x", "k" : "v"}'). The JSON sits inside a
    /// single-quoted JS string, which is why quotes in values are escaped.
    /// </summary>
    protected string GenerateJavascript(string methodName, IDictionary<string, string> parameters = null)
    {
      StringBuilder builder = new StringBuilder();
      builder.Append($"callJavaScript(");
      builder.Append($"'{{");

      builder.Append($"\"{keyMethodName}\" : \"{methodName}\"");

      if (parameters != null)
      {
        foreach (var key in parameters.Keys)
        {
          var safeParamValue = parameters[key];
          if (!string.IsNullOrEmpty(safeParamValue))
          {
            safeParamValue = safeParamValue.Replace(@"\", @"\\\\");
            safeParamValue = safeParamValue.Replace($"'", $"\\'");
            safeParamValue = safeParamValue.Replace("\"", @"\\""");
            safeParamValue = safeParamValue.Replace("\n", @"\\n");
            safeParamValue = safeParamValue.Replace("\r", @"\\r");
          }

          builder.Append($", ");
          builder.Append($"\"{key}\" : \"{safeParamValue}\"");
        }
      }

      builder.Append($"}}'");
      builder.Append($")");

      return builder.ToString();
    }

    protected readonly Dictionary<string, Action> methodsWithoutArguments = new Dictionary<string, Action>();
    protected readonly Dictionary<string, Action<IDictionary<string, string>>> methodsWithArguments = new Dictionary<string, Action<IDictionary<string, string>>>();

    public string LogTag { get; set; }
  }
}
