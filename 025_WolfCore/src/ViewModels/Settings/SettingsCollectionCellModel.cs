/*
 * Describes one row of a settings list: the constructor fills the title, icon, selection command,
 * separator and highlight flags.
 */
using System.Windows.Input;
using MvvmCross.FieldBinding;

namespace Wolf.Core.ViewModels.Settings {
    public class SettingsCollectionCellModel {
        public readonly INC<string> Title = new NC<string>();

        public readonly INC<string> IconSource = new NC<string>();

        public readonly INC<bool> IsSeparatorLineVisible = new NC<bool>();

        public readonly INC<ICommand> ItemSelectedCommand = new NC<ICommand>();

        public readonly INC<bool> ChangeHighlightColor = new NC<bool>();

        /// <summary>The tag shown beside a row still in beta (hidden unless IsBeta).</summary>
        public readonly INC<string> BetaText = new NC<string>();

        /// <summary>
        /// BetaText and IsBeta are not set by the constructor, so a new row starts with no beta
        /// text and IsBeta false until a caller sets them.
        /// </summary>
        public readonly INC<bool> IsBeta = new NC<bool>();

        /// <summary>
        /// The optional flags default to false, so a row shows no separator line and no highlight
        /// change unless asked.
        /// </summary>
        public SettingsCollectionCellModel(string title, string iconSource, ICommand itemSelectedCommand, bool separatorLineVisiblity = false, bool changeHighlightColor = false)
        {
            this.Title.Value = title;
            this.IconSource.Value = iconSource;
            this.ItemSelectedCommand.Value = itemSelectedCommand;
            this.IsSeparatorLineVisible.Value = separatorLineVisiblity;
            this.ChangeHighlightColor.Value = changeHighlightColor;
        }
    }
}
