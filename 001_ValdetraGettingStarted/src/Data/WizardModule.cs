/*
 * Product modules; values 0 to 3 are the listing file's module numbers.
 */
namespace Valdetra.GettingStarted.Data
{
    public enum WizardModule
    {
        RoadEng,
        Optimal,
        Terrain,
        Survey
    }
}
