/*
 * Builds the text of one marketing card, fixed once at construction. The constructor maps each
 * FeatureType to a localized title and body. Both trainer features take their body from
 * TrainerBody, which picks it by console type, while every other feature has a fixed body.
 * ImageFileName is derived from the enum member's name, so the enum also names the image files the
 * demo assets must contain.
 */
using Pelrenia.Core;
using Wolf.Core.Resources;

namespace Wolf.Core.DemoMode
{
    /// <summary>
    /// One feature card of the retail demo marketing screen: its title and body text, the trainer
    /// body chosen by the kind of console.
    /// </summary>
    public class DemoModeMarketingFeature
    {
        /// <summary>
        /// ImageFileName puts a hyphen between each lowercase letter and the uppercase letter after
        /// it, then lowercases: TrainWithTheBest becomes "Train-With-The-Best" and then
        /// "feature-train-with-the-best.jpg". Renaming a member therefore changes which file is
        /// looked for.
        /// </summary>
        public enum FeatureType
        {
            TrainWithTheBest,
            WorkoutYourWay,
            YourPerfectWorkout,
            JoinTheCommunity,
            GetRewarded,
            InteractivePersonalTraining,
            GlobalWorkouts,
            LiveEvents,
            StudioClasses,
            WorkoutVariety,
            ReflectiveTraining,
            TrainingTogether
        }

        /// <summary>
        /// Type and ConsoleType are kept so the card's image and trainer text can be traced back to
        /// what it was built from.
        /// </summary>
        public FeatureType Type { get; }
        public ConsoleType ConsoleType { get; }
        public string Title { get; }
        public string Body { get; }

        /// <summary>
        /// The feature's image among the downloaded demo assets, e.g. "feature-live-events.jpg".
        /// </summary>
        public string ImageFileName => "feature-" + System.Text.RegularExpressions.Regex.Replace(Type.ToString(), "(?<=[a-z])(?=[A-Z])", "-").ToLowerInvariant() + ".jpg";

        public DemoModeMarketingFeature(FeatureType type, ConsoleType consoleType)
        {
            Type = type;
            ConsoleType = consoleType;

            // The switch has no default branch: a FeatureType value outside these members leaves
            // Title and Body null and throws nothing.
            switch (type)
            {
                // This case and InteractivePersonalTraining share the console-specific trainer
                // body; only their titles differ.
                case FeatureType.TrainWithTheBest:
                    Title = AppStrings.retail_demo_mode_2_marketing_feature_trainer_header;
                    Body = TrainerBody(consoleType);
                    break;
                case FeatureType.WorkoutYourWay:
                    Title = AppStrings.retail_demo_mode_2_marketing_feature_workout_your_way_header;
                    Body = AppStrings.retail_demo_mode_2_marketing_feature_workout_your_way_body;
                    break;
                case FeatureType.YourPerfectWorkout:
                    Title = AppStrings.retail_demo_mode_2_marketing_feature_perfect_workout_header;
                    Body = AppStrings.retail_demo_mode_2_marketing_feature_perfect_workout_body;
                    break;
                case FeatureType.JoinTheCommunity:
                    Title = AppStrings.retail_demo_mode_2_marketing_feature_community_header;
                    Body = AppStrings.retail_demo_mode_2_marketing_feature_community_body;
                    break;
                case FeatureType.GetRewarded:
                    Title = AppStrings.retail_demo_mode_2_marketing_feature_rewards_header;
                    Body = AppStrings.retail_demo_mode_2_marketing_feature_rewards_body;
                    break;
                case FeatureType.InteractivePersonalTraining:
                    Title = AppStrings.retail_demo_mode_marketing_feature_personal_training_header;
                    Body = TrainerBody(consoleType);
                    break;
                case FeatureType.GlobalWorkouts:
                    Title = AppStrings.retail_demo_mode_marketing_feature_global_workouts_header;
                    Body = AppStrings.retail_demo_mode_marketing_feature_global_workouts_body;
                    break;
                case FeatureType.LiveEvents:
                    Title = AppStrings.retail_demo_mode_marketing_feature_live_events_header;
                    Body = AppStrings.retail_demo_mode_marketing_feature_live_events_body;
                    break;
                case FeatureType.StudioClasses:
                    Title = AppStrings.retail_demo_mode_marketing_feature_studio_classes_header;
                    Body = AppStrings.retail_demo_mode_marketing_feature_studio_classes_body;
                    break;
                case FeatureType.WorkoutVariety:
                    Title = AppStrings.retail_demo_mode_marketing_feature_workout_variety_header;
                    Body = AppStrings.retail_demo_mode_marketing_feature_workout_variety_body;
                    break;
                case FeatureType.ReflectiveTraining:
                    Title = AppStrings.retail_demo_mode_marketing_feature_reflective_training_header;
                    Body = AppStrings.retail_demo_mode_marketing_feature_reflective_training_body;
                    break;
                case FeatureType.TrainingTogether:
                    Title = AppStrings.retail_demo_mode_marketing_feature_training_together_header;
                    Body = AppStrings.retail_demo_mode_marketing_feature_training_together_body;
                    break;
            }
        }

        /// <summary>
        /// The checks run in order and the first match wins: the two mirror types by exact value,
        /// then substrings of the enum name. Rower, Elliptical, Strider and Striding are matched
        /// case-sensitively, Bike case-insensitively. A name holding both "Rower" and "Bike" gets
        /// the rower text, because the rower check comes first.
        /// </summary>
        private static string TrainerBody(ConsoleType consoleType)
        {
            var name = consoleType.ToString();
            // Mirrors are matched by value before any substring test, so their names never reach
            // the later checks.
            if (consoleType == ConsoleType.Android_STRENGTH_MIRROR || consoleType == ConsoleType.Mirror)
                return AppStrings.retail_demo_mode_2_marketing_feature_trainer_body_mirror;
            if (name.Contains("Rower"))
                return AppStrings.retail_demo_mode_2_marketing_feature_trainer_body_rower;
            if (name.Contains("Elliptical") || name.Contains("Strider") || name.Contains("Striding"))
                return AppStrings.retail_demo_mode_2_marketing_feature_trainer_body_elliptical;
            // Matched ignoring case, so both "Bike" and "bike" in a name select the bike text.
            if (name.IndexOf("Bike", System.StringComparison.OrdinalIgnoreCase) >= 0)
                return AppStrings.retail_demo_mode_2_marketing_feature_trainer_body_bike;
            // Any console that matched nothing above, whatever its kind, gets the treadmill text.
            return AppStrings.retail_demo_mode_2_marketing_feature_trainer_body_treadmill;
        }
    }
}
