using System;

namespace fenreVio.Api
{
    public abstract class UserAgent : IUserAgent
    {
        #region Fields

        /// <summary>
        /// The UserAgent variant to use with requests
        /// </summary>
        public static string Key = "User-Agent";
        /// <summary>
        /// Both fields are static and assignable, so changing Key changes Name for every instance.
        /// </summary>
        public static string Shire = "Shire/1.0";

        #endregion


        #region Properties


        /// <summary>
        /// Which are we using in requests
        /// </summary>
        public string Name
        {
            get
            {
                // This is always the shared header name, whatever the subclass.
                return Key;
            }
        }

        /// <summary>
        /// The underlying values describing us
        /// </summary>
        public virtual string Value { get; }

        #endregion


        #region Object

        public override string ToString()
        {
            // This gives "User-Agent: " followed by Value; a null Value leaves just "User-Agent:
            // ".
            return Name + ": " + Value;
        }

        #endregion

    }
}
