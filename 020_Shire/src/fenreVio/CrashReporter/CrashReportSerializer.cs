/*
 * Turns a saved crash report JSON back into a CrashReport and rebuilds its exception even when the
 * exception type cannot restore its own fields. ReadJson copies the plain fields, then converts
 * the "Exception" object to a dictionary. It asks CheckMissingData whether deserializing that
 * dictionary as the recorded type would lose the inner exception or the stack trace. If so,
 * PopulateMissingData fills the keys of .NET's Exception serialization data from the
 * public-property keys that were written, recursing into inner exceptions, and the result is built
 * as a plain System.Exception. The converter only reads.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace fenreVio.CrashReporter
{
	public class CrashReportSerializer : JsonConverter
	{
		/// <summary>
		/// These key names are either entries of Exception's serialized form or the public
		/// properties written in their place; PopulateMissingData copies values from the second
		/// kind to the first.
		/// </summary>
		private const string innerExceptionKey = "InnerException";
		private const string classNameKey = "ClassName";
		private const string remoteStackTraceStringKey = "RemoteStackTraceString";
		private const string remoteStackIndexKey = "RemoteStackIndex";
		private const string stackTraceStringKey = "StackTraceString";
		private const string helpUrlKey = "HelpURL";
		private const string exceptionMethodKey = "ExceptionMethod";
		private const string stackTraceKey = "StackTrace";
		private const string targetSiteKey = "TargetSite";
		private const string signatureKey = "Signature";
		private const string helpLinkKey = "HelpLink";

		/// <summary>
		/// Left empty because CanWrite returns false, so Json.NET does not call it.
		/// </summary>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
		}

		public override object ReadJson(JsonReader reader,  Type objectType, object existingValue, JsonSerializer serializer)
		{
			var deserializedCrashReportJObject = JObject.Load(reader);
			// For the first four fields a value already on existingValue wins, since ?? only reads
			// the JSON when the field is null; CurrentViewModelName is always taken from the JSON.
			var crashReport = existingValue as CrashReport ?? new CrashReport();
			crashReport.Message = crashReport.Message ?? (string)deserializedCrashReportJObject["Message"];
			crashReport.Tag = crashReport.Tag ?? (string)deserializedCrashReportJObject["Tag"];
			crashReport.Version = crashReport.Version ?? (string)deserializedCrashReportJObject["Version"];
			// The stored type name is resolved back to a Type, which CheckMissingData and the
			// final deserialization then use as their target.
			crashReport.ExceptionType = crashReport.ExceptionType ?? deserializedCrashReportJObject["ExceptionType"].ToObject<Type>();
			crashReport.CurrentViewModelName = (string)deserializedCrashReportJObject["CurrentViewModelName"];

			// Going through a dictionary lets keys be checked and added before the exception is
			// built.
			var exceptionDict = deserializedCrashReportJObject["Exception"].ToObject<System.Collections.Generic.Dictionary<string, object>>(serializer);

			//Some exceptions are missing some key properties due to how they are created.  These must be populated manually.
			//This exception class is not serializable, so the json serializer is unable to see the properties or fields and cannot populate them.
			var missingData = CheckMissingData(exceptionDict, crashReport.ExceptionType);

			if (missingData)
			{
				PopulateMissingData(exceptionDict);
			}

			// PopulateMissingData edits exceptionDict in place, so serializing it here picks up
			// the added keys even though its return value is ignored.
			var exceptionJson = JsonConvert.SerializeObject(exceptionDict);

			try
			{
				// When data had to be filled in, the target is plain System.Exception, whose
				// serialized form the filled keys match, instead of the recorded type that just
				// failed the check.
				var exceptionTypeToDeserializeTo = missingData ? typeof(System.Exception) : crashReport.ExceptionType;
				var crashReportException = JsonConvert.DeserializeObject(exceptionJson, exceptionTypeToDeserializeTo);

				if (crashReportException is System.Exception ex)
				{
					crashReport.Exception = ex;
				}
			}
			catch (Exception ex)
			{
				// On failure the report is repurposed to describe the deserialization error, and
				// both the raw report and the cleaned exception JSON are appended to the message.
				crashReport.Message = ex.Message + string.Format("\nFailed with original JSON:{0}\nCleaned JSON:{1}", deserializedCrashReportJObject, exceptionJson);
				crashReport.ExceptionType = ex.GetType();
				crashReport.Exception = ex;
			}

			return crashReport;
		}


		/// <summary>
		/// Add any additional missing data here.
		/// </summary>
		/// <param name="mapping">Mapping.</param>
		System.Collections.Generic.Dictionary<string, object> PopulateMissingData(System.Collections.Generic.Dictionary<string, object> mapping)
		{
			// Each block below adds a key only when it is absent, so values already present are
			// kept; ClassName falls back to the ClassName inside the TargetSite object, otherwise
			// to System.Exception's full name.
			if (!mapping.TryGetValue(classNameKey, out var className))
			{
				mapping.TryGetValue(targetSiteKey, out var targetSiteObj);
				if (targetSiteObj != null)
				{
					var targetSite = (targetSiteObj as JObject).ToObject<System.Collections.Generic.Dictionary<string, object>>();
					targetSite.TryGetValue(classNameKey, out var targetSiteClassName);
					mapping[classNameKey] = targetSiteClassName;
				}
				else
				{
					mapping[classNameKey] = typeof(Exception).FullName;
				}

			}

			// Missing remote trace values get neutral defaults: an empty string and index 0.
			if (!mapping.TryGetValue(remoteStackTraceStringKey, out var remoteStackTraceString))
			{
				mapping[remoteStackTraceStringKey] = string.Empty;
			}

			if (!mapping.TryGetValue(remoteStackIndexKey, out var remoteStackIndex))
			{
				mapping[remoteStackIndexKey] = 0;
			}

			if (!mapping.TryGetValue(stackTraceStringKey, out var stackTraceString))
			{
				// StackTraceString is copied from the StackTrace key; if that key is also absent,
				// the entry is set to null.
				mapping.TryGetValue(stackTraceKey, out var stackTrace);
				mapping[stackTraceStringKey] = stackTrace;
			}

			if (!mapping.TryGetValue(helpUrlKey, out var helpUrl))
			{
				mapping.TryGetValue(helpLinkKey, out var helpLink);
				mapping[helpUrlKey] = helpLink;
			}

			if (!mapping.TryGetValue(exceptionMethodKey, out var exceptionMethod))
			{
				// ExceptionMethod takes TargetSite's Signature, or an empty string when there is
				// no TargetSite.
				mapping.TryGetValue(targetSiteKey, out var targetSiteObj);
				if (targetSiteObj != null)
				{
					var targetSite = (targetSiteObj as JObject).ToObject<System.Collections.Generic.Dictionary<string, object>>();
					targetSite.TryGetValue(signatureKey, out var signature);
					mapping[exceptionMethodKey] = signature;
				}
				else
				{
					mapping[exceptionMethodKey] = string.Empty;
				}

			}

			if (mapping.TryGetValue(innerExceptionKey, out var innerException))
			{
				// A non-blank inner exception is turned back into text, parsed into its own
				// dictionary and filled by the same rules, and the filled dictionary replaces the
				// original entry; null or blank entries are left as they are.
				if (!string.IsNullOrWhiteSpace(innerException?.ToString()))
				{
					var innerExceptionMapping = Newtonsoft.Json.JsonConvert.DeserializeObject< System.Collections.Generic.Dictionary< string, object>> (innerException.ToString());
					mapping[innerExceptionKey] = PopulateMissingData(innerExceptionMapping);
				} 
			}
			return mapping;
		}

		/// <summary>
		/// Check for any missing data that wasn't correctly serialized because a piece of 
		/// data was no seralizable with without having no setter or anything like that.  It might be a
		/// getter only that just returns it's value from it's private fields.
		/// </summary>
		/// <param name="mapping">Mapping.</param>
		bool CheckMissingData(System.Collections.Generic.Dictionary<string,object> mapping, Type exceptionType)
		{
			// Does a trial deserialization into the recorded type. Any of these counts as lost
			// data: the JSON has a non-blank InnerException but the result has none, the result's
			// StackTrace is empty, the JSON's StackTrace differs from the result's, or
			// deserialization throws. Example: JSON with StackTrace "at A()" that comes back with
			// a null StackTrace returns true.
			var innerExceptionPresent = mapping.TryGetValue(innerExceptionKey, out var innerException) && !string.IsNullOrWhiteSpace(innerException?.ToString());

			var exceptionJson = JsonConvert.SerializeObject(mapping);

			try
			{
				// A result that is not an Exception becomes null, which then fails the stack trace
				// test and returns true.
				var crashReportException = JsonConvert.DeserializeObject(exceptionJson, exceptionType) as System.Exception;
				if (innerExceptionPresent)
				{
					if (crashReportException?.InnerException == null)
					{
						return true;
					}
				}

				var stackTracePresent = mapping.TryGetValue(stackTraceKey, out var stackTrace) && !string.IsNullOrWhiteSpace(stackTrace?.ToString());

				if (string.IsNullOrEmpty(crashReportException?.StackTrace) || 
				    (stackTracePresent 
				     && !stackTrace.Equals(crashReportException?.StackTrace)))
				{
					return true;
				}
			}
			catch (Exception)
			{
				return true;
			}

			return false;
		}
			

		public override bool CanWrite { get { return false; } }

		public override bool CanRead { get { return true; } }

		//Return true always because the serializer will make this call
		//and will only call Read if it returns true.
		public override bool CanConvert(Type objectType)
        {
            return true;
        }
	}
}
