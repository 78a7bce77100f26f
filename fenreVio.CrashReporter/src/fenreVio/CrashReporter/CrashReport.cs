/*
 * Defines the stored crash report and its JSON round trip for files kept on disk. ToJson writes it
 * with Json.NET's default serialization, because the converter declares CanWrite false, and
 * PreserveReferencesHandling.Objects adds reference ids. Reading goes through
 * CrashReportSerializer, which fills the plain fields and then rebuilds the exception as the
 * recorded ExceptionType after patching its InnerException chain.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using fenreVio.Logger;

namespace fenreVio.CrashReporter
{
    [JsonConverter(typeof(CrashReportSerializer))]
    public class CrashReport
    {
        public string Message { get; set; }
        public string Tag { get; set; }
        public string Version { get; set; }
        public string CurrentViewModelName { get; set; }

        public Type ExceptionType { get; set; }

        public Exception Exception { get; set; }
    }

    public static class CrashReportExtensions
    {
		static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
		{
			PreserveReferencesHandling = PreserveReferencesHandling.Objects
		};

		/// <summary>
		/// Returns null after logging when serialization throws.
		/// </summary>
		public static string ToJson(this CrashReport report)
        {
            try
            {
                return JsonConvert.SerializeObject(report, jsonSettings);
            }
            catch (Exception e)
            {
                Log.Error("CrashReporter", "Error serializing crash report", e);
            }
            return null;
        }
    }

    public class CrashReportSerializer : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {

        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject item = JObject.Load(reader);

            // Fields already set on an existing report keep their values over the JSON, except
            // CurrentViewModelName, which is always overwritten.
            CrashReport report = existingValue as CrashReport ?? new CrashReport();
            report.Message = report.Message ?? (string)item["Message"];
            report.Tag = report.Tag ?? (string)item["Tag"];
            report.Version = report.Version ?? (string)item["Version"];
            report.CurrentViewModelName = (string)item["CurrentViewModelName"];
            report.ExceptionType = report.ExceptionType ?? item["ExceptionType"].ToObject<Type>();

            var exceptionMapping = item["Exception"].ToObject<Dictionary<string, object>>();
            PopulateMissingData(exceptionMapping);
            // The patched mapping is turned back into JSON and read as the recorded type; if the
            // result is not an Exception, the report's Exception keeps its earlier value.
            if (JsonConvert.DeserializeObject(JsonConvert.SerializeObject(exceptionMapping), report.ExceptionType) is Exception exceptionObj)
            {
                report.Exception = exceptionObj;
            }

            return report;
        }

        /// <summary>
        /// Walks the InnerException chain. Each non-blank nested entry is parsed into a dictionary,
        /// given System.Exception as ClassName if it has none, and then recursed into, and the
        /// chain ends in a new Exception object. For example, an InnerException of null becomes new
        /// Exception(), and an inner entry with Message a and a null InnerException gets ClassName
        /// System.Exception and a new Exception as its own InnerException.
        /// </summary>
        Dictionary<string, object> PopulateMissingData(Dictionary<string, object> mapping)
        {
            if (mapping.TryGetValue("InnerException", out object innerExceptionObj))
            {
                var innerExceptionStr = innerExceptionObj?.ToString();
                if (!string.IsNullOrWhiteSpace(innerExceptionStr))
                {
                    var innerExceptionMapping = JsonConvert.DeserializeObject<Dictionary<string, object>>(innerExceptionStr);
                    if (!innerExceptionMapping.TryGetValue("ClassName", out object _))
                    {
                        innerExceptionMapping["ClassName"] = typeof(Exception).FullName;
                    }
                    if (innerExceptionMapping.TryGetValue("InnerException", out object baseException) && baseException == null)
                    {
                        innerExceptionMapping["InnerException"] = new Exception();
                        mapping["InnerException"] = innerExceptionMapping;
                        return mapping;
                    }
                    mapping["InnerException"] = PopulateMissingData(innerExceptionMapping);
                    return mapping;
                }
            }
            mapping["InnerException"] = new Exception();
            return mapping;
        }

        public override bool CanWrite => false;
        public override bool CanRead => true;

        /// <summary>
        /// Accepts any type; it is attached to CrashReport through the attribute on that class.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return true;
        }
    }
}
