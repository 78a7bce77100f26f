namespace Shire.Android.Util
{
    /// <summary>
    /// The automation account's S3 credentials, as the app holds them (obfuscated). None is kept here: the log
    /// bucket the app uploads to here takes no key.
    /// </summary>
    public static class Automation
    {
        public static string S3KeyObfuscated => string.Empty;

        public static string S3SecretObfuscated => string.Empty;
    }
}
