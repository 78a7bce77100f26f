/*
 * The places a workout can be started from. StartedWorkout posts the member's name, so renaming a
 * member changes what is recorded.
 */
namespace Wolf.Core.Analytics
{
    public enum WorkoutSource
    {
        Dashboard,
        Calendar,
        Favorites,
        Library,
        DrawMap,
        Summary,
        Category,
        EquipmentRegister,
        Recovery,
        NA,
        Live,
        Program,
        NavDrawer,
        LibraryAthenaeum,
        DeepLink,
        TestHR
    }
}
