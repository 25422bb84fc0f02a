namespace AquaReader
{
    /// <summary>
    /// Progress of a telegram sequence: the range is set first, then nextStep is called once per
    /// finished step.
    /// </summary>
    public interface IProgressBar
    {
        int StartValue { set; }
        int EndValue { set; }
        int StepValue { set; }
        void resetProgress();
        void nextStep();
    }

    /// <summary>
    /// The progress form of 030 Progress with one bar, seen through IProgressBar.
    /// </summary>
    public class CalculatedProgress : Progress.CalculatedProgress, IProgressBar
    {
        public CalculatedProgress() : base(false)
        {
        }

        public int StartValue
        {
            set { SubProgressStartValue = value; }
        }

        public int EndValue
        {
            set { SubProgressEndValue = value; }
        }

        public int StepValue
        {
            set { SubProgressStepValue = value; }
        }

        public void resetProgress()
        {
            resetSubProgress();
        }

        public void nextStep()
        {
            SubProgressNextStep();
        }
    }
}
