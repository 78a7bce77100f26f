using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Drawing;
using Wolf.Core.Controls;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Util;

namespace Wolf.Core.Util
{
    public abstract class BaseUserAvatarImageFactory
    {
        protected static readonly int ImageSize = 120;
        protected static readonly int FontSize = 42;
        protected static readonly Color FontColor = Color.White;

        public IBlobCacheService BlobCacheService { get; set; }

        protected static Color GetBGColorForUser(User user)
        {
            // Used when the user has no initials at all, so a blank name still gets the A-F
            // colour.
            var bgColor = Colors.AvatarAtoF;
            var avatarInitials = GetInitialsForUser(user);

            //Determine which to use from the avatar cutoffs

            if (!string.IsNullOrWhiteSpace(avatarInitials))
            {
                // Initials are upper-cased, so lower-case names fall into the same bands; any
                // character sorting below 'G', digits and punctuation included, lands in A-F.
                var firstInitial = avatarInitials.ToCharArray().First();
                // Ordinal comparison: 'G' to 'L' give the second band, 'M' to 'R' the third, and
                // everything above 'R', including non-ASCII letters, the last.
                if (firstInitial <= 'F')
                {
                    bgColor = Colors.AvatarAtoF;
                }
                else if (firstInitial <= 'L')
                {
                    bgColor = Colors.AvatarGtoL;
                }
                else if (firstInitial <= 'R')
                {
                    bgColor = Colors.AvatarMtoR;
                }
                else
                {
                    bgColor = Colors.AvatarStoZ;
                }
            }
            return bgColor;
        }

        /// <summary>
        /// Returns up to two characters, e.g. "ada" "lovelace" gives "AL"; a missing first or last
        /// name just drops that letter, and both missing gives "".
        /// </summary>
        /// <summary>
        /// The avatar cache's key for a user: the user's id (empty for no user).
        /// </summary>
        protected static string GetKeyForUser(User user) => user?.Id ?? string.Empty;

        protected static string GetInitialsForUser(User user)
        {
            string firstInit = "";
            if (!string.IsNullOrEmpty(user.Firstname))
            {
                firstInit = user.Firstname.ToUpper().Substring(0, 1);
            }

            string lastInit = "";
            if (!string.IsNullOrEmpty(user.Lastname))
            {
                lastInit = user.Lastname.ToUpper().Substring(0, 1);
            }
            return firstInit + lastInit;
        }
    }
}
