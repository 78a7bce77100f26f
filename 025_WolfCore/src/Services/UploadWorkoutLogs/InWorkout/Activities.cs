/*
 * Keeps a fixed catalogue of workout activities. Each one pairs a lowercase key, a display name
 * and a calorie rate, and is exposed both as its own static property and through the ordered list
 * Current. Static initialisers run in textual order, so every activity property is assigned before
 * Current is built. The list therefore holds the very objects those properties held at that
 * moment.
 */
using System.Collections.Generic;

namespace Wolf.Core.Services.UploadWorkoutLogs.InWorkout
{
    /// <summary>
    /// Works only as a holder: it has no instance members, and all its data lives in static
    /// properties that exist once per process.
    /// </summary>
    public class Activities
    {
        /// <summary>
        /// A plain data holder. All three properties have public setters, so an Activity can be
        /// changed after construction. Because Current holds the same instances, such a change
        /// shows through both the named static property and the list.
        /// </summary>
        public class Activity
        {
            public string Name { get; set; }
            public string Key { get; set; }
            public double CalorieRate { get; set; }

            /// <summary>
            /// The argument order is key, name, rate, which differs from the property order above.
            /// Key and name are both strings, so swapping them still compiles and silently puts the
            /// display text into Key.
            /// </summary>
            public Activity(string key, string name, double calorieRate)
            {
                Name = name;
                Key = key;
                CalorieRate = calorieRate;
            }
        }

        /// <summary>
        /// Keys are lowercase with no spaces and are sometimes shortened, such as "ccski" and
        /// "iceskate". A key cannot be derived from the property or display name, so matching by
        /// key must use these exact literals.
        /// </summary>
        public static Activity Aerobics { get; set; } = new Activity("aerobics", "Aerobics", 0.045);
        public static Activity Backpacking { get; set; } = new Activity("backpacking", "Backpacking", 0.045);
        public static Activity Badminton { get; set; } = new Activity("badminton", "Badminton", 0.071);
        public static Activity Ballet { get; set; } = new Activity("ballet", "Ballet", 0.038);
        public static Activity BallroomDance { get; set; } = new Activity("ballroomdance", "Ballroom dance", 0.034);
        public static Activity Baseball { get; set; } = new Activity("baseball", "Baseball", 0.039);
        public static Activity Basketball { get; set; } = new Activity("basketball", "Basketball", 0.045);
        public static Activity BeachVolleyball { get; set; } = new Activity("beachvolleyball", "Beach volleyball", 0.064);
        /// <summary>
        /// Bicycling and the later Cycle entry have different keys but the same rate, so a key
        /// lookup tells them apart and a rate alone does not.
        /// </summary>
        public static Activity Bicycling { get; set; } = new Activity("bicycling", "Bicycling", 0.049);
        public static Activity Canoeing { get; set; } = new Activity("canoeing", "Canoeing", 0.045);
        public static Activity CrossCountrySkiing { get; set; } = new Activity("ccski", "Cross country skiing", 0.061);
        public static Activity Cycle { get; set; } = new Activity("cycle", "Cycle", 0.049);
        public static Activity Dancing { get; set; } = new Activity("dancing", "Dancing", 0.038);
        public static Activity DownhillSkiing { get; set; } = new Activity("downhillski", "Downhill skiing", 0.049);
        public static Activity Football { get; set; } = new Activity("football", "Football", 0.061);
        public static Activity Frisbee { get; set; } = new Activity("frisbee", "Frisbee", 0.024);
        public static Activity Fusion { get; set; } = new Activity("fusion", "Fusion", 0.042);
        public static Activity Gardening { get; set; } = new Activity("gardening", "Gardening", 0.036);
        public static Activity Golf { get; set; } = new Activity("golf", "Golf", 0.029);
        public static Activity Handball { get; set; } = new Activity("handball", "Handball", 0.078);
        public static Activity Hiking { get; set; } = new Activity("hiking", "Hiking", 0.046);
        public static Activity HorsebackRiding { get; set; } = new Activity("horseback", "Horseback riding", 0.032);
        public static Activity IceHockey { get; set; } = new Activity("icehockey", "Ice hockey", 0.052);
        public static Activity IceSkating { get; set; } = new Activity("iceskate", "Ice skating", 0.046);
        public static Activity Karate { get; set; } = new Activity("karate", "Karate", 0.049);
        public static Activity Lacrosse { get; set; } = new Activity("lacrosse", "Lacrosse", 0.052);
        public static Activity PingPong { get; set; } = new Activity("pingpong", "Ping pong", 0.03);
        public static Activity Racquetball { get; set; } = new Activity("racquetball", "Racquetball", 0.049);
        public static Activity Rafting { get; set; } = new Activity("rafting", "Rafting", 0.04);
        public static Activity Repelling { get; set; } = new Activity("repelling", "Repelling", 0.061);
        public static Activity Rollerblading { get; set; } = new Activity("rollerblade", "Rollerblading", 0.053);
        /// <summary>
        /// Row and Rowing are likewise separate entries with distinct keys and equal rates. Both
        /// appear in Current.
        /// </summary>
        public static Activity Row { get; set; } = new Activity("row", "Row", 0.080);
        public static Activity Rowing { get; set; } = new Activity("rowing", "Rowing", 0.080);
        public static Activity Rugby { get; set; } = new Activity("rugby", "Rugby", 0.076);
        public static Activity Run { get; set; } = new Activity("run", "Run", 0.052);
        public static Activity Shoveling { get; set; } = new Activity("shoveling", "Shoveling", 0.045);
        /// <summary>
        /// Sleep is the only entry whose rate is zero. Every other rate lies between 0.023
        /// (Strength, Surfing, Volleyball, Weightlifting) and 0.080 (Row, Rowing, Waterpolo).
        /// </summary>
        public static Activity Sleep { get; set; } = new Activity("sleep", "Sleep", 0.000);

        public static Activity Sledding { get; set; } = new Activity("sledding", "Sledding", 0.053);
        public static Activity Soccer { get; set; } = new Activity("soccer", "Soccer", 0.052);
        public static Activity Spinning { get; set; } = new Activity("spinning", "Spinning", 0.053);
        public static Activity Stacking { get; set; } = new Activity("stacking", "Stacking", 0.046);
        public static Activity StairClimbing { get; set; } = new Activity("stairclimbing", "Stair climbing", 0.068);
        public static Activity Strength { get; set; } = new Activity("strength", "Strength", 0.023);
        public static Activity Surfing { get; set; } = new Activity("surfing", "Surfing", 0.023);
        public static Activity Swimming { get; set; } = new Activity("swimming", "Swimming", 0.032);
        public static Activity SwingDancing { get; set; } = new Activity("swingdancing", "Swing dancing", 0.030);
        public static Activity Taekwondo { get; set; } = new Activity("taekwondo", "Taekwondo", 0.038);
        public static Activity TaiChi { get; set; } = new Activity("taichi", "Tai chi", 0.03);
        public static Activity Tennis { get; set; } = new Activity("tennis", "Tennis", 0.061);
        public static Activity Volleyball { get; set; } = new Activity("volleyball", "Volleyball", 0.023);
        public static Activity Walk { get; set; } = new Activity("walk", "Walk", 0.033);
        public static Activity WaterAerobics { get; set; } = new Activity("wateraerobics", "Water aerobics", 0.032);
        public static Activity Waterpolo { get; set; } = new Activity("waterpolo", "Waterpolo", 0.080);
        public static Activity Waterskiing { get; set; } = new Activity("waterskiing", "Waterskiing", 0.048);
        public static Activity Weightlifting { get; set; } = new Activity("weightlifting", "Weightlifting", 0.023);
        public static Activity WorkingOut { get; set; } = new Activity("workingout", "Working out", 0.042);
        public static Activity Yoga { get; set; } = new Activity("yoga", "Yoga", 0.03);

        /// <summary>
        /// Holds 57 entries, one per static property above, in declaration order. The private
        /// setter stops outside code from replacing the list, but the List itself is mutable, so
        /// any caller can add, remove or reorder entries for every other user. If a property such
        /// as Run is reassigned later, only that property changes; the list keeps the original
        /// object.
        /// </summary>
        public static List<Activity> Current { get; private set; } = new List<Activity> {
            Aerobics,
            Backpacking,
            Badminton,
            Ballet,
            BallroomDance,
            Baseball,
            Basketball,
            BeachVolleyball,
            Bicycling,
            Canoeing,
            CrossCountrySkiing,
            Cycle,
            Dancing,
            DownhillSkiing,
            Football,
            Frisbee,
            Fusion,
            Gardening,
            Golf,
            Handball,
            Hiking,
            HorsebackRiding,
            IceHockey,
            IceSkating,
            Karate,
            Lacrosse,
            PingPong,
            Racquetball,
            Rafting,
            Repelling,
            Rollerblading,
            Row,
            Rowing,
            Rugby,
            Run,
            Shoveling,
            Sleep,
            Sledding,
            Soccer,
            Spinning,
            Stacking,
            StairClimbing,
            Strength,
            Surfing,
            Swimming,
            SwingDancing,
            Taekwondo,
            TaiChi,
            Tennis,
            Volleyball,
            Walk,
            WaterAerobics,
            Waterpolo,
            Waterskiing,
            Weightlifting,
            WorkingOut,
            Yoga        
        };
    }
}
