/*
 * Describes one wifi network. Auth, DisplayName, ConnectionStrength and WifiRssiLevel are computed
 * on each read from Security, Ssid and Rssi, with Rssi -1 meaning no reading. Equality and hashing
 * use only DisplayName, the SSID with double quotes removed. Two entries for the same name
 * therefore compare equal whatever their security or signal.
 */
using System;

namespace Shire.Core.Wifi
{
    public class WifiNetworkInfo
    {
        public enum RssiLevel
        {
            None,
            One,
            Two,
            Three,
            Four
        }

        public enum SecurityType
        {
            WpaWpa2,
            WpaEnt,
            Wep,
            None,
            Unsupported
        }

        public enum AuthType
        {
            Pass,
            IdentityPass,
            None,
            Unsupported
        }
        
        public bool IsHidden { get; set; } = true;
        /// <summary>
        /// Ssid must stay non-null, because DisplayName, equality and hashing call methods on it.
        /// </summary>
        public string Ssid { get; set; } = "";
        public int Rssi { get; set; } = -1;
        public SecurityType Security { get; set; } = SecurityType.None;
        public string Password { get; set; }

        // for enterprise
        public string EnterpiseIdentity { get; set; }

        public AuthType Auth => GetAuthType();
        public string DisplayName => Ssid.Replace("\"", "");
        /// <summary>
        /// 2 × (Rssi + 100): -50 gives 100 and -80 gives 40, while the -1 marker gives 0 rather
        /// than 198.
        /// </summary>
        public int ConnectionStrength => Rssi != -1 ? 2 * (Rssi + 100) : 0;
        public RssiLevel WifiRssiLevel => DetermineLevelStrength();

        public WifiNetworkInfo()
        {

        }
        public WifiNetworkInfo(bool hidden, string ssid, SecurityType sec, int rssi, string password = null)
        {
            IsHidden = hidden;
            Ssid = ssid;
            Security = sec;
            Rssi = rssi;
            Password = password;
        }

        public override string ToString()
        {
            return $"[WifiNetworkInfo: IsHidden={IsHidden}, Identity={EnterpiseIdentity}, Rssi={Rssi}, " +
            $"ConnectionStrength={ConnectionStrength}, RssiLevel={WifiRssiLevel}]";
        }

        #region Private Helpers
        RssiLevel DetermineLevelStrength()
        {
            // Thresholds are strict, so -85 is One, -80 is Two, -70 is Three and -55 is Four.
            if (Rssi == -1)
                return RssiLevel.None;
            else if (Rssi < -80)
                return RssiLevel.One;
            else if (Rssi < -70)
                return RssiLevel.Two;
            else if (Rssi < -55)
                return RssiLevel.Three;
            return RssiLevel.Four;
        }

        AuthType GetAuthType()
        {
            // Wpa1, Wpa2, and Wep (deprecated) use the pass auth type
            if (Security == SecurityType.WpaWpa2 || Security == SecurityType.Wep)
            {
                return AuthType.Pass;
            }

            if (Security == SecurityType.WpaEnt)
            {
                return AuthType.IdentityPass;
            }

            if (Security == SecurityType.None)
            {
                return AuthType.None;
            }
            // Only SecurityType.Unsupported or an out-of-range value reaches here.
            return AuthType.Unsupported;
        }
        #endregion

        #region Operators
        public bool Equals(WifiNetworkInfo p)
        {
            // A null argument gives false, because string.Equals(null) is false.
            return this.DisplayName.Equals(p?.DisplayName);
        }

        public static bool operator ==(WifiNetworkInfo p1, WifiNetworkInfo p2)
        {
            // Also covers the case where both sides are null.
            if (ReferenceEquals(p1, p2))
            {
                return true;
            }

            // Casting to object compares references, so this check does not call the operator
            // again.
            if ((object)p1 == null || (object)p2 == null)
            {
                return false;
            }

            return p1.Equals(p2);
        }

        public static bool operator !=(WifiNetworkInfo p1, WifiNetworkInfo p2)
        {
            return !(p1 == p2);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // If parameter is not a WifiNetworkInfo, the comparison returns false.
            var p = obj as WifiNetworkInfo;
            // This is an ordinal, case-sensitive match: "\"Home\"" equals "Home" but not "home".
            return this.DisplayName.Equals(p?.DisplayName);
        }

        public override int GetHashCode()
        {
            // Hashes the same string that Equals compares, so equal entries share a hash code.
            return this.DisplayName.GetHashCode();
        }

        #endregion
    }
}
