using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using MvvmCross.Core.Platform;
using MvvmCross.Platform;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Wolf.Core.Util;
using Pelrenia.Core;

namespace Wolf.Core.Services.WebView
{
    public class WebViewReflectionDataProvider : BaseWebViewDataProvider
    {
        private readonly IModalityChangeService modalityChangeService;
        private readonly ICurrentConsoleService currentConsoleService;
        private readonly IDeviceInformation deviceInformation;
        public const string SchemeString = "core";
        private const string KeyNotSupportedExceptionMessage = "Reflection data provider didn't recognize key";
        /// <summary>
        /// These substrings are matched against each assembly's lowercased full name when the
        /// constructor builds coreAssemblies.
        /// </summary>
        private readonly List<string> assembliesToInclude = new List<string> {"fenrevio", "shire", "wolf"};
        private const string NoFieldsMessage = "At least one field is required to be passed";
        private const string TypeNotExistMessage = "Requested type does not exist";
        private readonly List<Assembly> coreAssemblies;

        public override string Scheme => SchemeString;

        public WebViewReflectionDataProvider(IModalityChangeService modalityChangeService, ICurrentConsoleService currentConsoleService, IDeviceInformation deviceInformation)
        {
            this.modalityChangeService = modalityChangeService;
            this.currentConsoleService = currentConsoleService;
            this.deviceInformation = deviceInformation;
            
            // The assembly list is taken once here, so assemblies loaded after construction are
            // never searched for types.
            coreAssemblies = AppDomain.CurrentDomain.GetAssemblies()
                .Where(x => assembliesToInclude.Any(y => x.FullName.ToLower().Contains(y)))
                .ToList();
        }
        
        public override async Task<string> GetData(Uri uri)
        {
            // Contains matches this text anywhere in the path and query, so this check takes
            // precedence over whatever type the host names. The device's software number goes
            // through the override lookup before being returned.
            if (uri.PathAndQuery.Contains("/SoftwareNumber"))
            {
                var overrideSoftwareNumber = await modalityChangeService.GetOverrideSoftwareNumber(deviceInformation?.SoftwareNumber.ToString());

                return overrideSoftwareNumber;
            }
            
            // The same precedence rule applies here, for the last known console type.
            if (uri.PathAndQuery.Contains("/LastKnownConsoleType"))
            {
                return modalityChangeService.GetOverrideConsoleType(currentConsoleService?.LastKnownConsoleType.ToString());
            }
            
            string typeName = uri.Host;
            // Segments are reversed before being pushed so that Pop returns them in path order:
            // "/a/b" yields a first, then b.
            Stack<string> stringStack = new Stack<string>(
                    uri.PathAndQuery.TrimStart('/').Split('/').AsEnumerable()
                        .Reverse());

            if (stringStack.Count == 0)
            {
                throw new KeyNotSupportedException(NoFieldsMessage);
            }
            
            // The first match wins, so if two included assemblies define types with the same name,
            // only the earlier one is reachable. GetTypes runs over every included assembly on
            // each request.
            var type = coreAssemblies
                .SelectMany(x => x.GetTypes())
                .FirstOrDefault(x => x.Name?.ToLower() == typeName);
            
            // A type that exists but cannot be resolved from the container gets the same message
            // as a type that does not exist.
            if (type != null && Mvx.TryResolve(type, out var obj))
            {
                return GetData(obj, type, stringStack);
            }

            throw new KeyNotSupportedException(TypeNotExistMessage);
        }

        /// <summary>
        /// Consumes one segment per call and recurses until it reaches a list or scalar property.
        /// Any segments left over at that point are ignored.
        /// </summary>
        private string GetData(object obj, Type objType, Stack<string> fieldNames)
        {
            if (fieldNames.Count == 0)
            {
                throw new KeyNotSupportedException(KeyNotSupportedExceptionMessage);
            }

            var fieldName = fieldNames.Pop();

            var props = objType.GetProperties();
            // Names are compared in lowercase on both sides, so "/Name" and "/name" find the same
            // property.
            var prop = props
                .FirstOrDefault(x => x.Name.ToLower() == fieldName.ToLower());
            
            if (prop == null || prop.PropertyType.IsArray)
            {
                throw new KeyNotSupportedException($"Reflection data provider didn't recognize key {fieldName}");
            }

            // This is the underlying type of a Nullable<T> property, or null for any other type.
            // It lets int? or a nullable enum be treated like int or the enum.
            var type = Nullable.GetUnderlyingType(prop.PropertyType);
            if (
                (prop.PropertyType.IsGenericType && prop.PropertyType.GetGenericTypeDefinition() == typeof(List<>)) ||
                   (type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))) 
            {
                // A list property is returned whole as System.Text.Json output, which ends the
                // walk even if more segments follow.
                return JsonSerializer.Serialize(prop.GetValue(obj));
            }
            
            if (prop.PropertyType.IsEnum || prop.PropertyType.IsPrimitive || 
                prop.PropertyType == typeof(Guid) ||
                prop.PropertyType == typeof(string) ||
                type == typeof(Guid) ||
                type == typeof(string) ||
                (type != null && type.IsEnum) ||
                type?.IsPrimitive == true)
            {
                var result = obj.GetPropertyValueAsString(prop);
                // This compares against the raw segment, case-sensitively, so the hex conversion
                // applies only when the URI spells the property exactly this way.
                if (fieldName == "BrainboardSerialNumber")
                {
                    result = result.ToAsciiHexString();
                }
                return result;
            }

            object innerObj = prop.GetValue(obj);

            if (innerObj == null)
            {
                throw new KeyNotSupportedException(KeyNotSupportedExceptionMessage);
            }

            // Descends using the property's declared type, so properties that exist only on the
            // value's runtime subtype cannot be reached.
            return GetData(innerObj, prop.PropertyType, fieldNames);
        }

        public override string[] GetAllSupportedKeys()
        {
            return new[]
            {
                ""
            };
        }
    }    
}
