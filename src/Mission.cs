using System.Collections.Generic;

/// <summary>
/// The steps of a challenge mission, to be met by consecutive matches in this order.
/// </summary>
public class Mission
{
    private readonly List<Step> steps;

    public Mission(List<Step> steps)
    {
        this.steps = steps;
    }

    public List<Step> GetSteps()
    {
        return steps;
    }

    public int Length()
    {
        return steps.Count;
    }

    public Step Step(int index)
    {
        return steps[index];
    }
}
