/*
 * Holds a single settable progress percentage, which starts at zero.
 */
namespace Config
{
    public class ProgressReport
    {
        public double Percentage { get; set; } = 0;
    }
}
