namespace AmbusIS
{
    /// <summary>
    /// Progress callback of the communicator: the range is set first, then nextStep is called once
    /// per finished step.
    /// </summary>
    public interface IProgress
    {
        int StartValue { get; set; }
        int EndValue { get; set; }
        int StepValue { get; set; }
        void nextStep();
    }
}
