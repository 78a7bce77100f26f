namespace Shire.Android.Util
{
    /// <summary>
    /// The obfuscated S3 credentials of the log bucket that the app hands to fenreVio.Aws.Core.S3. Their obfuscated
    /// values were not shipped; they stay empty (the S3 stand-in neither keeps nor decodes them).
    /// </summary>
    public static class Automation
    {
        public static readonly string S3KeyObfuscated = string.Empty;
        public static readonly string S3SecretObfuscated = string.Empty;
    }
}
