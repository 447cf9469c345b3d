/// <summary>
/// A manual check scene run as an episode: its steps run one at a time, in order, and the episode
/// finishes after the last of testStepsAmount steps.
/// </summary>
public abstract class TestEpisode : AbstractEpisode
{
    protected int testStepsAmount;
    private int currentStep;

    protected void StartFirstTestStep()
    {
        currentStep = 0;
        RunCurrentStep();
    }

    protected void StartNextTestStep()
    {
        currentStep++;
        RunCurrentStep();
    }

    private void RunCurrentStep()
    {
        System.Action[] steps = { FirstStep, SecondStep, ThirdStep, FourthStep, FifthStep, SixthStep, SeventhStep, EighthStep, NinthStep };
        if (currentStep >= testStepsAmount || currentStep >= steps.Length)
        {
            FinishEpisode();
            return;
        }
        steps[currentStep]();
    }

    protected virtual void FirstStep() { }
    protected virtual void SecondStep() { }
    protected virtual void ThirdStep() { }
    protected virtual void FourthStep() { }
    protected virtual void FifthStep() { }
    protected virtual void SixthStep() { }
    protected virtual void SeventhStep() { }
    protected virtual void EighthStep() { }
    protected virtual void NinthStep() { }
}
