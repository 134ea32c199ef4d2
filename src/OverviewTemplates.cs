/*
 * Lazily created single registry of OverviewTemplate classes; its private constructor points it at
 * the overview directory name and loads the available classes.
 */
namespace QuantAnalyzer.Stats
{
    public class OverviewTemplates : CustomClasses<OverviewTemplate>
    {
        private static OverviewTemplates instance;

        public static OverviewTemplates getInstance()
        {
            if (instance == null)
            {
                instance = new OverviewTemplates();
            }
            return instance;
        }

        private OverviewTemplates()
        {
            setDirName("QuantAnalyzer.Stats.Overview");
            loadAvailableClasses();
        }
    }
}
