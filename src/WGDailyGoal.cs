/*
 * Holds one daily goal: a goal type, a required count and a performed count, with GoalText giving
 * a display label for the type.
 */
using UnityEngine;

public class WGDailyGoal
{
    /// <summary>
    /// Leaves type at CRIT, the enum's first value, and both counts at 0.
    /// </summary>
    public WGDailyGoal()
    {
    }

    public WGDailyGoal(GoalType goalType, int numRequired)
    {
        this.type = goalType;
        this.numRequired = numRequired;
    }

    public int numRequired { get; set; }

    /// <summary>
    /// Defaults to 0; nothing in this class updates it or compares it with numRequired.
    /// </summary>
    public int numPerformed { get; set; }

    public GoalType type;

    public enum GoalType
    {
        CRIT,
        BLOCK,
        DEFLECT,
        EVADE,
        AIDED,
        HEAL,
        DUEL,
        ONESHOT,
    }

    public string GoalText()
    {
        // Starts empty, so a GoalType value outside the eight named cases, such as a cast integer,
        // returns an empty label.
        string msg = string.Empty;
        switch (this.type)
        {
            case WGDailyGoal.GoalType.CRIT:
                msg = "Critical Attacks";
                break;
            case WGDailyGoal.GoalType.BLOCK:
                msg = "Blocked Attacks";
                break;
            case WGDailyGoal.GoalType.DEFLECT:
                msg = "Deflected Attacks";
                break;
            case WGDailyGoal.GoalType.EVADE:
                msg = "Evaded Attacks";
                break;
            case WGDailyGoal.GoalType.AIDED:
                msg = "Aided Attacks";
                break;
            case WGDailyGoal.GoalType.HEAL:
                msg = "Heals";
                break;
            case WGDailyGoal.GoalType.DUEL:
                msg = "Duels";
                break;
            case WGDailyGoal.GoalType.ONESHOT:
                msg = "One Shot Kills";
                break;
        }
        return msg;
    }
}
